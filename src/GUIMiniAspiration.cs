/*
 * Opens the big aspiration window for this panel's position when clicked.
 */
using UnityEngine;

public class GUIMiniAspiration : MonoBehaviour
{
	public int index;
	
	public int aspID;
	void OnClick()
	{
		GameMain.Instance.aspirationsMgr.ShowBigAspirationPanel(index);
	}
}
