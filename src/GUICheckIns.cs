/*
 * Builds the Spacebook check-ins page inside the list of the GUISpacebook on the same object: a
 * header prefab, then one item per location that has NPCs checked in. Each item shows the
 * location's name, description and icon, one random activity there as a button that opens that
 * activity, and up to six checked-in NPCs with their remaining actions. Entering through the
 * GameObject overload also records the page in the back history. ShowPanelDisplay clears the
 * previous page before adding anything, and it relies on Awake having cached sb.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICheckIns : MonoBehaviour
{
	private GUISpacebook sb;
	
	void Awake()
	{
		sb = GetComponent<GUISpacebook>();	
	}

	/// <summary>
	/// Shows the check ins.
	/// </summary>
	public void ShowCheckIns()
	{
		ShowPanelDisplay();
	}
	
	public void ShowCheckIns(GameObject go)
	{
		//add to page list so we can push the back button
		sb.pressedBackCount = 0;
		// The check-ins page goes into history with id 0; the parameterless overload builds the
		// same page without touching history.
		sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.CheckIns, 0);
		
		ShowPanelDisplay();
	}

	/// <summary>
	/// Shows panel display
	/// </summary>
	public void ShowPanelDisplay()
	{
		// The tutorial step fires only while contextual tutorials are on and this step's flag is
		// still false.
		if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial == true && GameMain.Instance.playerTutorialProgress.openedCheckIns == false)
		{
			GameMain.Instance.tutorialController.ShowStep_openedCheckIns();
		}
		
		//remove previous content
		sb.CloseSpacebookPages();
		// set current page to check ins
		sb.showCheckIns = true;

		//navigation
		GameObject nav = (GameObject)Resources.Load("Spacebook/CheckinPage");
		GameObject checkinsList = NGUITools.AddChild(sb.list.gameObject, nav);
		checkinsList.name = "top";
		checkinsList.transform.localPosition = new Vector3(0, checkinsList.transform.localPosition.y, 0);
		
		//all locations
		List<Location> allLocations =  GameMain.Instance.locations.Locations;
		foreach (Location loc in allLocations)
		{
			if(loc.CheckedInHereNPCOnly().Count > 0)
			{
				AddLocationItem(loc);
			}
		}
		
		sb.list.Reposition();
	}
	
	private void AddLocationItem(Location loc)
	{
		Activity act = loc.GetRandomActivityHere();
		
		GameObject prefab = (GameObject)Resources.Load("Spacebook/CheckinItem");
		prefab = NGUITools.AddChild(sb.list.gameObject, prefab);
		// Item names drop as IDs rise: LocationID 3 gives "97", and LocationID 10 gives "90".
		prefab.name = (100-loc.LocationID).ToString();

		UILabel[] labels = prefab.GetComponentsInChildren<UILabel>();
		UISprite[] sprites = prefab.GetComponentsInChildren<UISprite>();
		
		//set location name and desc
		foreach(UILabel lbl in labels)
		{
			if(lbl.name == "NameLabel")
			{
				lbl.text = loc.Name.ToUpper();
			}
			else if(lbl.name == "DescriptionLabel")
			{
				lbl.text = loc.Description.ToUpper();
			}
			else if(lbl.name == "ExampleActivityLabel")
			{
				lbl.text = string.Empty;
				lbl.text+=  act.GetActivityName();
			}
		}
		UIButton[] buttons = prefab.GetComponentsInChildren<UIButton>();
		foreach(UIButton button in buttons)
		{
			if(button.name == "ExampleActivityButton")
			{
				//ID's for the activity that they can get details on when pressed
				button.gameObject.GetComponent<GUIAttachActivityInfo>().ActivityID = act.ID;
				button.gameObject.GetComponent<GUIAttachActivityInfo>().ActivityType = act.Type;
				// ShowActivity receives this button and can read the ID and type stored on it just
				// above.
				UIEventListener.Get(button.gameObject).onClick = GameMain.Instance.theSpacebookGUI.ShowActivity;
			}
		}
		//set location icon
		for(int i = 0; i < sprites.Length; i++)
		{
			if(sprites[i].name == "Icon")
			{
				// Without an icon, the prefab's own sprite name is kept.
				if(loc.Icon != null)
				{
					sprites[i].spriteName = loc.Icon;
				}
			}
		}
		
		//go through who is checked in, show their profiles
		UIGrid checkins = prefab.GetComponentInChildren<UIGrid>();
		List<int> checkedInAct = loc.CheckedInHereNPCOnly();
		int max = checkedInAct.Count;
		// Only the first six checked-in NPCs are shown, so nine checked in still gives max 6. Each
		// NPC fills an existing grid child by index, so the prefab's grid must hold at least max
		// children.
		if(max > 6)
			max = 6;
		for(int i = 0; i < max; i++)
		{
			
			NPC aNPC = GameMain.Instance.npcs.GetNPC(checkedInAct[i]);
			GameObject item = checkins.transform.GetChild(i).gameObject;
			GUIProfilePicture pp = item.GetComponent<GUIProfilePicture>();
			pp.character = aNPC;
			pp.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, false);
			UILabel[] lblArray = item.GetComponentsInChildren<UILabel>();
			foreach(UILabel lbl in lblArray)
			{
				if(lbl.name == "LabelName")
				{
					lbl.text = aNPC.GetFullName().ToUpper();
				}
				else if(lbl.name == "LabelTurns")
				{
					if(aNPC.waitingForEventToEnd)
					{
						// The text starts with an NGUI colour tag. An NPC still waiting shows its
						// ticks till the event ends, so 4 gives "4 ACTIONS"; otherwise it shows
						// "HAS LEFT".
						lbl.text = "[43bd1e]"+aNPC.ticksTillEventEnd.ToString() + " ACTIONS";
					}
					else
					{
						lbl.text = "[ffffff]HAS LEFT";
					}
				}
			}
			checkins.Reposition();
		}
	}
	

}
