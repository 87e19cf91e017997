/*
 * Builds the Spacebook page for one social event in the GUISpacebook list. It shows the event
 * name, date, location and whether the event is over, a location button, the host, and one row per
 * other attendee with their attending state and profile picture. The GameObject overload takes the
 * event ID from a GUIAttachID on the clicked object and then shows a tutorial step. The int
 * overload does the building and, unless called for a back press, records the page in history.
 */
using UnityEngine;

public class GUIEventPage : MonoBehaviour
{
	private GUISpacebook sb;
	
	void Awake()
	{
		sb = GetComponent<GUISpacebook>();	
	}

	public void ShowEventPage(GameObject go)
	{
		// Clicks from objects without a GUIAttachID are ignored.
		if(go.GetComponent<GUIAttachID>() != null)
		{
			int id = go.GetComponent<GUIAttachID>().ID;
			ShowEventPage(id, false);
			if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial == true && GameMain.Instance.playerTutorialProgress.openedEventPage == false)
			{
				GameMain.Instance.tutorialController.ShowStep_openedEventPage();
			}
		}
	}
	
	public void ShowEventPage(int ID, bool pressedBack)
	{
		//remove previous content
		sb.CloseSpacebookPages();
		// set current page to events
		sb.showEventPage = true;
		
		//add to page list so we can push the back button
		if(pressedBack == false)
		{
			sb.pressedBackCount = 0;
			sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.EventPastPage, ID);
		}
		
		// get event and location
		SocialEvent evt = GameMain.Instance.events.getEvent(ID);
		Activity act = evt.getActivity();
		Location loc = GameMain.Instance.locations.getLocation(evt.LocationID);

		GameObject prefab = (GameObject)Resources.Load("Spacebook/EventPages/EventPage");
		GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, prefab);
		newGUI.name = "EventPage";
		
		//added display of event name/date/location
		UILabel[] label = newGUI.GetComponentsInChildren<UILabel>();
		UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();
		UISprite[] sprite = newGUI.GetComponentsInChildren<UISprite>();
		foreach(UILabel lbl in label)
		{
			if(lbl.name == "EventName")
			{
				lbl.text = act.GetActivityName().ToUpper();
			}
			else if(lbl.name == "DateName")
			{
				lbl.text = evt.scheduledDateTime.ToLongDateString().ToUpper();
			}
			else if(lbl.name == "LocationName")
			{
				lbl.text = loc.Name.ToUpper();
			}
			else if(lbl.name == "UpcomingFinishedLabel")
			{
				lbl.text = evt.Finished == true ? "THIS EVENT IS OVER." : "THIS EVENT IS IN PROGRESS.";
			}
		}
		foreach(UIButton btn in buttons)
		{
			if(btn.name == "LocationButton")
			{
				btn.gameObject.AddComponent<GUIAttachID>().ID = loc.LocationID;
				// The location button opens the check-ins page, which records itself in history.
				UIEventListener.Get(btn.gameObject).onClick = GetComponent<GUICheckIns>().ShowCheckIns;
			}
		}

		//attendees
		int hostID = evt.HostedBy;
		Character host = GameMain.Instance.GetCharacter(hostID);
		GameObject attendeeItem = (GameObject)Resources.Load("Spacebook/EventPages/EventAttendeeItem");
		
		// The host row is placed under the object named HostSpace instead of directly in sb.list
		// like the attendee rows.
		GameObject hostSpace = GameObject.Find("HostSpace");
		
		
		GameObject hostGO = NGUITools.AddChild(hostSpace, attendeeItem);
		GUIProfileManager pm = hostGO.AddComponent<GUIProfileManager>();
		pm.ID = hostID;
		UILabel[] hostLabels = hostGO.GetComponentsInChildren<UILabel>();
		foreach(UILabel attLabel in hostLabels)
		{
			if(attLabel.name == "Attending")
			{
				// When there is no event record for this ID, the label stays empty; otherwise
				// Accepted picks ATTENDING or NOT ATTENDING.
				if(host.GetCharacterEvent(ID) != null)
				{
					attLabel.text = host.GetCharacterEvent(ID).Accepted == true ? "ATTENDING" : "NOT ATTENDING";
				}
				else
				{
					attLabel.text = string.Empty;
				}
			}
			else if(attLabel.name =="Name")
				attLabel.text = host.GetFullName().ToUpper();

		}
		//display profile pic
		GUIProfilePicture hostTex = hostGO.GetComponentsInChildren<GUIProfilePicture>(true)[0];
		hostTex.character = host;
		hostTex.DrawProfilePicture(GUIProfilePicture.picSizes.Small, true);
		
		//otherAttendees
		for(int i = 0; i < evt.otherAttendees.Count; i++)
		{
			Character att;
			// Attendee ID 0 maps to the player, who is not looked up among the NPCs.
			if(evt.otherAttendees[i] == 0)
			{
				att = GameMain.Instance.thePlayer;
			}
			else
			{
				att = GameMain.Instance.npcs.GetNPC(evt.otherAttendees[i]);
			}
			
			GameObject prefabAtt = (GameObject)Resources.Load("Spacebook/EventPages/EventAttendeeItem");
			GameObject attGO = NGUITools.AddChild(sb.list.gameObject, prefabAtt);
			// Rows are named by their position: "0", "1" and so on.
			attGO.name = i.ToString();
			UILabel[] attLabels = attGO.GetComponentsInChildren<UILabel>();
			foreach(UILabel attLabel in attLabels)
			{
				if(attLabel.name == "Attending")
				{
					if(att.GetCharacterEvent(ID) != null)
					{
						attLabel.text = att.GetCharacterEvent(ID).Accepted == true ? "ATTENDING" : "NOT ATTENDING";
					}
					else
					{
						attLabel.text = string.Empty;
					}
	
				}
				else if(attLabel.name =="Name")
					attLabel.text = att.GetFullName().ToUpper();

			}
			
			//display profile pic
			GUIProfilePicture attTex = attGO.GetComponentsInChildren<GUIProfilePicture>(true)[0];
			attTex.character = att;
			attTex.DrawProfilePicture(GUIProfilePicture.picSizes.Small, true);
			
			
		}
		sb.list.Reposition();
	}
}
