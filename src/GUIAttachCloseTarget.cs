/*
 * Carries the panel a close button should close, set when wiring.
 */
using UnityEngine;

public class GUIAttachCloseTarget : MonoBehaviour
{
	public UIPanel closePanel;
	public UIPanelX closeXPanel;
}
