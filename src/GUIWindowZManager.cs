using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stack of popup dialogs, top at index 0. PositionWindows decides which ones are visible and where
/// they sit.
/// </summary>
public class GUIWindowZManager : MonoBehaviour
{
	public List<UIPanel> panels;			// List of windows (you don't typically need to touch this)
	
	void Start()
	{
		panels = new List<UIPanel>();		// Create a new list
	}
	
	// Positions the windows in the stack and shows only the top one - used when a new window is added
	public void PositionWindows()
	{
		int eventCount = 0;
		if (panels.Count > 0){
			for (int i = 0; i < panels.Count; i++)
        	{
				if (panels[i] != null){
					
					// For the pile-up of event invitations
					if (panels[i].name == "EventInvitationWindow"){
						// Event invitations are all shown at once and piled downward 240 units
						// apart, each 5 deeper in z. For example, the second one sits at y -30, z
						// 10.
						panels[i].transform.localPosition = new Vector3(256, 210 - (240 * eventCount), (5 + eventCount*5));
						eventCount++;
					}else if (panels[i].name == "FriendsOfWindow" || panels[i].name == "InviteWindow"){
						// The z value works out to 6i - 25, so index 0 is at -25 and index 1 at
						// -19.
						panels[i].transform.localPosition = new Vector3(256, 70, (i + (5 - i)*-5));
						if (i == 0){
							NGUITools.SetActive(panels[i].gameObject, true);
						}else{
							NGUITools.SetActive(panels[i].gameObject, false);
						}
						
					}else if(i == 0 && NGUITools.GetActive(GameMain.Instance.guiController.mainPanel.gameObject)){		// Only visible if it's the bottom one in the stack
						panels[i].transform.localPosition = new Vector3(0, 0, (i + (5 - i)*-5));
						NGUITools.SetActive(panels[i].gameObject, true);
						
						// If there's vO queued up against this one - play it!
						if(GameMain.Instance.VOMgr.isVOQueued && GameMain.Instance.VOMgr.VOQueue.ContainsKey(panels[i])){
							// Every queued voice-over is stopped first so that only this panel's
							// clip plays.
							foreach(KeyValuePair<UIPanel, AudioSource> ent in GameMain.Instance.VOMgr.VOQueue){
								ent.Value.Stop();
							}
							GameMain.Instance.VOMgr.StopAllVO();
							GameMain.Instance.VOMgr.VOQueue[panels[i]].Play();
							// The queued flag is cleared only when at most one entry is left. The
							// entry itself stays in VOQueue until the panel is closed.
							if (GameMain.Instance.VOMgr.VOQueue.Count <= 1){
								GameMain.Instance.VOMgr.isVOQueued = false;
							}
						}
						
					}else{
						if (panels[i].name != "WorkPopup"){
							NGUITools.SetActive(panels[i].gameObject, false);
						}
					}
				}
			}
		}
		
		GameMain.Instance.SetAvatarPose();
	}
	
	// Adds a panel to the top of the list and positions it (called from GUIWindowsPanels.cs)
	public void AddPanel(UIPanel panel)
	{
		panels.Insert(0, panel);
		PositionWindows();
	}
	
	// Adds a panel to the bottom of the list (called when we want to queue up a window) and positions it  (called from GUIWindowsPanels.cs)
	public void AddPanel(UIPanel panel, bool queue)
	{
		panels.Add(panel);
		PositionWindows();
	}
	
	// Closes all the event invitations 
	public void ClosePanelInvites()
	{
		Debug.Log("Closing panel invites...");
		for (int i = 0; i < panels.Count; i++)
        {
			if (panels[i] != null){
				if (panels[i].name == "EventInvitationWindow") 
				{
					UIPanel panel = panels[i];
					if (panels.Remove(panel))
					{
						Destroy(panel.gameObject);
						// Steps the index back because Remove shifts the later items down one
						// place.
						i--;
					}
				}
			}
		}
		PositionWindows();
	}
	
	// Removes the top panel and positions the rest
	public void ClosePanel()
	{
		if(panels.Count > 0) 
		{
			// Index 0 is the top of the stack, whatever the inline comment says.
			UIPanel panel = panels[0];									// Get bottom panel
			if (panels.Remove(panel))									// Find and remove it from the list
			{
				if (panel != null) {
					Destroy(panel.gameObject);								// Destroy corresponding game object
				}
			}
		}
		PositionWindows();
	}
	
	public UIPanel TopPanel(){
		if (panels.Count > 0){
			return panels[0];
		}else{
			return null;
		}
	}
	
	// Removes a specified panel
	public void ClosePanel(UIPanel panel)
	{
		GameMain.Instance.VOMgr.VOQueue.Remove(panel);
		panels.Remove(panel);
		Destroy(panel.gameObject); 
		PositionWindows();
	}
	
	// Replaces the current panel with a new one
	public void UpdatePanel(UIPanel panel)
	{
		if (panels.Count > 0){
			// This removes the entry at the end of the list, the bottom of the stack, without
			// destroying its game object.
			panels.RemoveAt(panels.Count - 1);
		}
		AddPanel(panel);
		PositionWindows();
	}
	
	public void UpdatePanel(UIPanel panel, bool destroy)
	{
		// This throws if the list is empty. It destroys the bottom panel before the new one is
		// pushed on top.
		UIPanel panelOutdated = panels[panels.Count - 1];
		panels.Remove(panelOutdated);
		Destroy(panelOutdated.gameObject);
		
		AddPanel(panel);
		PositionWindows();
	}
	
	// Closes all the currently open dialog windows
	public void ClearList()
	{
		List<UIPanel> panelCopy = new List<UIPanel>(panels);
		for (int i = 0; i < panelCopy.Count; i++)
		{
			if (panelCopy[i] != null){
				if (panelCopy[i].gameObject.name != "Spacebook Panel")
				{
					Destroy(panelCopy[i].gameObject);
					GameMain.Instance.VOMgr.VOQueue.Remove(panelCopy[i]);
					panels.Remove(panelCopy[i]);
				}else{
					// The Spacebook panel is kept in place. The message is only logged.
					Debug.Log("ERROR: Trying to close a tutorial prompt, failing.");
				}
			}
		}
		PositionWindows();
	}
}
