/*
 * Opens the Spacebook profile page for the stored character ID when clicked, unless disableClick
 * is set, and switches between the hover and default cursors.
 */
using UnityEngine;

public class GUIProfileManager : MonoBehaviour {
	
	public int ID;
	public bool disableClick;
	
	void ClickProfile()
	{
		if (disableClick) {return;}
		
		// Closes the top window first, except when it is one of the three named windows, which
		// stay open underneath.
		if(GameMain.Instance.windowZMgr.TopPanel() != null && GameMain.Instance.windowZMgr.TopPanel().name != "FriendsOfWindow" && GameMain.Instance.windowZMgr.TopPanel().name != "InviteWindow" && GameMain.Instance.windowZMgr.TopPanel().name != "EventInvitationWindow"){
			GameMain.Instance.guiController.windows.CloseTopWindow();
		}
		
		GameMain.Instance.guiController.OpenSpacebookWindow(gameObject);
		GameMain.Instance.theSpacebookGUI.ShowProfilePage(ID);
	}
	
	void CursorHand()
	{
		CursorManager.SetHoverCursor();
	}
	
	void CursorNormal()
	{
		CursorManager.SetDefaultCursor();
	}
	
	
}
