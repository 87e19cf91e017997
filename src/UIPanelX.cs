/*
 * NGUI panel subclass that adds one public leftwindow flag, which defaults to true.
 */
using UnityEngine;

public class UIPanelX : UIPanel {
    public bool leftwindow = true;
}
