/*
 * Builds the Spacebook friends page in the GUISpacebook list: a header with the player's friend
 * count, then one listing per friend with name, picture and top interests. Each listing carries a
 * button that toggles a window of that NPC's friends, split into friends shared with the player
 * and the rest. A second click on any such button closes an open window instead of opening
 * another. Player friendships are requested with ID 0 throughout. DisplayFriendsList clears the
 * previous page first and, unless rebuilding after a back press, adds the friends page to history.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIFriends : MonoBehaviour 
{
	private GUISpacebook sb;
	
	void Awake()
	{
		sb = GetComponent<GUISpacebook>();	
	}


	/// <summary>
	/// Shows the friends.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void ShowFriends(GameObject go)
	{
		DisplayFriendsList(false);
	}
	
	public void DisplayFriendsList(bool pressedBack)
	{
		// This is shown once per flag: only while contextual tutorials are on and openedFriends is
		// still false.
		if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial == true && GameMain.Instance.playerTutorialProgress.openedFriends == false)
		{
			GameMain.Instance.tutorialController.ShowStep_openedFriends();
		}
		//remove previous content
		sb.CloseSpacebookPages();
		// set current page to friends
		sb.showFriends = true;

		//add to page list so we can push the back button
		if(pressedBack == false)
		{
			sb.pressedBackCount = 0;
			sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.FriendsPage, 0);
		}
		
		GameObject prefab = (GameObject)Resources.Load("Spacebook/FriendsPage");
		GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, prefab);
		newGUI.name = "top";
		// The header is centred horizontally at x 0, keeping its y.
		newGUI.transform.localPosition = new Vector3(0, newGUI.transform.localPosition.y, 0);
		
		
		UILabel[] label = newGUI.GetComponentsInChildren<UILabel>();

		List<int> allFriends = GameMain.Instance.relationships.GetSpacebookFriendIDsFor(0);


		for(int i = 0; i < label.Length; i++)
		{
			if(label[i].name == "FriendsNumber")
			{
				// With three friend IDs, this reads "YOU HAVE 3 SPACEBOOK FRIENDS.".
				label[i].text = "YOU HAVE " + allFriends.Count + " SPACEBOOK FRIENDS.";
			}			
		}

		foreach(int id in allFriends)
		{
			AddFriendItem(GameMain.Instance.npcs.GetNPC(id));
		}
		
		
		sb.list.Reposition();
	}
	
	private void AddFriendItem(NPC npc)
	{
		GameObject prefab = (GameObject)Resources.Load("Spacebook/FriendsPageListing");
		GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, prefab);
		newGUI.name = npc.ID.ToString();
		//is used to show character info when clicked
		newGUI.GetComponent<GUIProfileManager>().ID = npc.ID;
		
		UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
		
		for(int i = 0; i < labels.Length; i++)
		{
			if(labels[i].name == "CreatorName")
			{
				labels[i].text = npc.GetFullName().ToUpper();
			}
			else if(labels[i].name == "InterestsLabel")
			{
				labels[i].text = string.Empty;
				// Each top interest name gets a colour tag: one tag for interests that are also
				// among the player's top interests, another for the rest. ", " goes between names
				// but not after the last. For example, two interests where the player shares only
				// the second give "[000000]A[000000], [008000]B".
				List<CharacterInterest> myBestInterests = npc.GetTopInterests();
			
				
				for(int j = 0; j < myBestInterests.Count; j++)
				{
					if(GameMain.Instance.thePlayer.IsTopInterest(myBestInterests[j].InterestID) == true)
					{
						labels[i].text+= "[008000]" + GameMain.Instance.interests.getInterest(myBestInterests[j].InterestID).Name.ToUpper();
					}
					else
					{
						labels[i].text+= "[000000]" + GameMain.Instance.interests.getInterest(myBestInterests[j].InterestID).Name.ToUpper();
					}
					
					if(j < myBestInterests.Count-1)
					{
						labels[i].text+= "[000000], ";
					}
				}
				
				
				
			}
			else if(labels[i].name == "FriendsOfLabel")
			{
				labels[i].text = "SEE " + npc.FirstName.ToUpper() + "'S FRIENDS";
			}
		}
		
		// get and show profilepicture
		GUIProfilePicture pp = newGUI.GetComponentInChildren<GUIProfilePicture>();
		
		pp.character = npc;
		pp.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
		
		UIButton button = newGUI.GetComponentInChildren<UIButton>();
		// The NPC ID is attached to the button so ShowFriendsOf can look the NPC up; clicks
		// without it do nothing there.
		button.gameObject.AddComponent<GUIAttachID>().ID = npc.ID;
		UIEventListener.Get(button.gameObject).onClick = ShowFriendsOf;
		// Only z is reset to 0; the x and y set by AddChild are kept.
		newGUI.transform.localPosition = new Vector3(newGUI.transform.localPosition.x, newGUI.transform.localPosition.y, 0);
	}

	/// <summary>
	/// Shows the friends of the selected NPC in a window
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void ShowFriendsOf(GameObject go)
	{
		// This acts as a toggle: an open FriendsOfWindow is found by name and closed through
		// windowZMgr, and no new window opens on this click, whichever NPC was clicked.
		if(GameObject.Find("FriendsOfWindow") != null)
		{
			GameObject closeMe = GameObject.Find("FriendsOfWindow");
			GameMain.Instance.windowZMgr.ClosePanel(closeMe.GetComponent<UIPanel>());
			GameMain.Instance.windowXMgr.CloseAllXPanels();
		}
		else
		{
			// X panels are closed before opening, the same as on closing.
			GameMain.Instance.windowXMgr.CloseAllXPanels();
			
			// get NPC based on ID attached to button's game object
			if(go.GetComponent<GUIAttachID>() != null)
			{
				if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial == true && GameMain.Instance.playerTutorialProgress.openedMutualFriendsWindow == false)
				{
					GameMain.Instance.tutorialController.ShowStep_openedMutualFriendsWindow();
				}		
			
				NPC aNPC = GameMain.Instance.npcs.GetNPC(go.GetComponent<GUIAttachID>().ID);
				
				GameObject prefab = (GameObject)Resources.Load("Spacebook/FriendsOfWindow");
				prefab = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, prefab);
				// The fixed name lets the next click find and close this window. The window is
				// registered with windowZMgr, which also closes it.
				prefab.name = "FriendsOfWindow";
				GameMain.Instance.windowZMgr.AddPanel(prefab.GetComponent<UIPanel>());
				
				GUIProfilePicture gpp = prefab.GetComponentInChildren<GUIProfilePicture>();
				gpp.character = aNPC;
				
				gpp.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true); 
				
				// add mutual friends
				UIGrid[] grids = prefab.GetComponentsInChildren<UIGrid>();
				
				UILabel[] labels = prefab.GetComponentsInChildren<UILabel>();
				
				for(int i = 0; i < grids.Length; i++)
				{
					if(grids[i].name == "MutualFriendsGrid")
					{
						// Both grids are filled relative to the player (ID 0): mutual friends
						// here, and that NPC's non-mutual friends in the other grid.
						List<Character> mutualFriends = GameMain.Instance.relationships.GetMutualSpacebookFriendsFor(aNPC.ID,0);
						for(int j = 0; j < mutualFriends.Count; j++)
						{
							GameObject profilePrefab = (GameObject)Resources.Load("Panels/Components/SpacebookUserPrefab");
							profilePrefab = NGUITools.AddChild(grids[i].gameObject, profilePrefab);
							GUIProfilePicture matt = profilePrefab.GetComponent<GUIProfilePicture>();
							matt.character = mutualFriends[j];
							matt.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed,true);
						}
					}
					
					else if(grids[i].name == "AllFriendsGrid")
					{
						List<Character> allFriends = GameMain.Instance.relationships.GetSpacebookFriendsBesidesMutualFor(aNPC.ID, 0);
						for(int j = 0; j < allFriends.Count; j++)
						{
							GameObject profilePrefab = (GameObject)Resources.Load("Panels/Components/SpacebookUserPrefab");
							profilePrefab = NGUITools.AddChild(grids[i].gameObject, profilePrefab);
							GUIProfilePicture matt = profilePrefab.GetComponent<GUIProfilePicture>();
							matt.character = allFriends[j];
							matt.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
						}	
					}
				}
				
				// add name to start, be sure that ALLCAPS
				for(int i = 0; i < labels.Length; i++)
				{
					if(labels[i].name == "FirstName")
					{
						labels[i].text = aNPC.FirstName.ToUpper();
					}
				}
				
				//close button
				UIButton exit = prefab.GetComponentInChildren<UIButton>();
				// The close button is the first UIButton found in the window.
				UIEventListener.Get(exit.gameObject).onClick = CloseFriendsOf;
			}
			
		}
		
	}
	
	private void CloseFriendsOf(GameObject go)
	{
		// The panel is found by searching upward from the clicked close button, so the button must
		// sit inside the window's UIPanel.
		GameMain.Instance.windowZMgr.ClosePanel(NGUITools.FindInParents<UIPanel>(go));
	}
	
	
	
}
