using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the side X-panels, newest at index 0. Only one of them is shown at a time, because adding
/// a panel closes whatever was on top.
/// </summary>
public class GUIWindowXManager : MonoBehaviour
{
	public List<UIPanelX> panels;			// List of windows (you don't typically need to touch this)
	
	void Start()
	{
		panels = new List<UIPanelX>();		// Create a new list
	}
	
	// Adds a panel to the top of the list and closes the previous one (called from GUIWindowsPanels.cs)
	public void AddPanel(UIPanelX panel)
	{
		if (panel.leftwindow == true){
			GetComponent<GUIController>().ClearLeftShowingFlags();
		}
		if (panels.Count > 0)
		{
			// The previous top panel is destroyed, not hidden, so adding a panel always leaves at
			// most one open.
			ClosePanel(panels[0]);
		}
		panels.Insert(0, panel);
	}
	
	// Removes x from the list and destroys the corresponding gameObject
	public void ClosePanel(UIPanelX panel)
	{
		panels.Remove(panel);
		Destroy(panel.gameObject);
	}
	
	// Removes the top x-panel
	public bool ClosePanel()
	{
		if(panels.Count > 0) 
		{
			UIPanelX panel = panels[0];
			// The Spacebook panel is never closed this way, so with only that panel left the
			// method returns false and nothing changes.
			if (panel.name != "Spacebook Panel"){
				if (panels.Remove(panel)){
					if (panel != null) 
					{
						Destroy(panel.gameObject);
						// After a successful close the Spacebook window is reopened so the area
						// under the panel is not left empty.
						GetComponent<GUIController>().OpenSpacebookWindow(null);
						return true;
					}else{
						return false;
					}
				}else{
					return false;
				}
			}else{
				return false;
			}
		}
		return false;
	}
	
	// Destroys and removes all left X-panels except the spacebook panel
	public void CloseLeftPanels()
	{
		// This works on a copy because panels are removed from the live list inside the loop.
		List<UIPanelX> panelCopy = new List<UIPanelX>(panels);
		GameMain.Instance.guiController.ClearLeftShowingFlags();
		for (int i = 0; i < panelCopy.Count; i++)
		{
			if (panelCopy[i].leftwindow == true && panelCopy[i].gameObject.name != "Spacebook Panel")
			{
				Destroy(panelCopy[i].gameObject);
				panels.Remove(panelCopy[i]);
			}
		}
	}
	
	// Destroys and removes ALL x-panels except the spacebook panel, then shows the spacebook
	public void CloseAllXPanels()
	{
		List<UIPanelX> panelCopy = new List<UIPanelX>(panels);
		GameMain.Instance.guiController.ClearLeftShowingFlags();
		for (int i = 0; i < panelCopy.Count; i++)
		{
			if (panelCopy[i].gameObject.name != "Spacebook Panel")
			{
				Destroy(panelCopy[i].gameObject);
				panels.Remove(panelCopy[i]);
			}
		}
		GameMain.Instance.theSpacebookGUI.ShowSpacebookWindow(true);
	}
	
	// Checks the list to see if a window of the specified name exists
	public bool Contains(string name)
	{
		foreach (UIPanelX x in panels)
		{
			if (x.gameObject.name == name) return true;
		}
		return false;
	}
}
