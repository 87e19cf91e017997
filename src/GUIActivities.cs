/*
 * Builds and drives the Spacebook events pages. These are a category page with five buttons, a
 * detail page that pages through the activities of one category filtered by the player's rank, and
 * an invite window of checkboxes for activities with more than one attendee. Control runs
 * ShowActivities → ShowPanel → DisplayTable. A category button then rebuilds its possible* list,
 * creates one ActivityItem child and shows entry 0 through DisplayActivityItem. The arrow buttons
 * carry index, count and type in a GUIAttachID, and paging reads the possible* list filled by the
 * last category open, so a category must be opened before paging. The invite window shares
 * activity, boxlist and potentialInvites. ArrangeActivity turns the selection into a SocialEvent
 * and triggers it at once or after a coroutine sees every invitee respond.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIActivities : MonoBehaviour
{
	/// <summary>
	/// True while the invite window is open; DisplayActivityItem rebuilds or closes that window
	/// whenever this is set, and TriggerActivity and the close methods clear it.
	/// </summary>
	public bool showingInviteWindow = false;
	/// <summary>
	/// The live invite window instance; it is always named "InviteWindow" so SetupInvitesList and
	/// the close methods can locate it with GameObject.Find.
	/// </summary>
	private GameObject invitePage;
	/// <summary>
	/// The ActivityItem child made by the latest Display*Activities call; DisplayActivityItem
	/// rewrites this object's labels in place, so one of those calls must have run first.
	/// </summary>
	private GameObject item;
	/// <summary>
	/// Snapshot of the player's TotalRank taken in DisplayTable; the category filters compare
	/// against this cached value rather than the live rank.
	/// </summary>
	private int activityRank;
	private int currentlyDisplayingID = 0;
	private int totalItems = 0;
	/// <summary>
	/// Holds pressedBack while DisplayActivityItemByID runs, so the entry-0 display made inside the
	/// category open sees the same flag; it is reset to false at the end of that method.
	/// </summary>
	private bool rebuildingForID = false;
	/// <summary>
	/// Rebuilt on every category open; positions in these lists are the itemIndex values stored on
	/// the arrow buttons, so paging depends on them not changing between opens.
	/// </summary>
	private List<GroupActivity> possibleGroup;
	private List<HolodeckProgram> possibleHolo;
	private List<Restaurant> possibleRestaurant;
	private List<SoloActivity> possibleSolo;
	private List<RareActivity> possibleRare;
	/// <summary>
	/// One checkbox per NPC listed in the invite window, friends first then non-friends;
	/// UpdateCheckBoxes and UpdateInviteCountActivity walk this list.
	/// </summary>
	private List<UICheckbox> boxlist;
	/// <summary>
	/// The activity whose invite window was built last; ArrangeActivity, UpdateInviteCountActivity
	/// and the GoBack methods read its attendee limits, ID and Type.
	/// </summary>
	protected Activity activity;
	protected GameObject ActivityList;
	protected GameObject buttonsList;
	/// <summary>
	/// The GUIActivityInput on the current item; FixedUpdate only touches showActivityButton while
	/// this is null.
	/// </summary>
	protected GUIActivityInput activityPanel;
	/// <summary>
	/// NPCs whose checkboxes are ticked; cleared and refilled from boxlist on every checkbox
	/// change.
	/// </summary>
	protected List<NPC> potentialInvites;
	protected UIGrid inviteGrid;
	protected UITable ActivityListDisplay;
	public GUISpacebook sb;
	public UIButton groupButton;
	public UIButton holoButton;
	public UIButton restaurantButton;
	public UIButton showActivityButton;
	public UIButton soloButton;
	public UIButton exclusiveButton;
	UIButton backActivityButton;
	UIButton inviteNextButton;
	UIButton selectActivityButton;
	UILabel inviteText;

	public GUIActivities()
	{
	}

	/// <summary>
	/// Each physics step, re-enables showActivityButton while no activity panel is held. Unity's ==
	/// also treats a destroyed component as null, so this resumes if the item is destroyed.
	/// </summary>
	private void FixedUpdate()
	{
		if ((this.activityPanel == null) && (this.showActivityButton != null))
		{
			this.showActivityButton.isEnabled = true;
		}
		return;
	}

	private void Awake()
	{
		// Every page-building method uses sb, so this component must live on the same GameObject
		// as GUISpacebook and Awake must run before any page opens.
		this.sb = base.GetComponent<GUISpacebook>();
		return;
	}

	/// <summary>
	/// Click handler for the events entry. The panel opens only when ShouldIgnoreWork is true;
	/// otherwise only the notice appears. It passes false, so the visit is recorded in page
	/// history.
	/// </summary>
	public void ShowActivities(GameObject go)
	{
		if (GameMain.Instance.thePlayer.ShouldIgnoreWork)
		{
            this.ShowPanel(false);
		}
		else
		{
			GameMain.Instance.guiController.windows.CreateNoticePopup("You have one action before your imminent work shift; Spacebook events are temporarily disabled.");
		}
		return;
	}

	/// <summary>
	/// Entry point for callers passing a bool. UIEventListener delegates take a GameObject, so the
	/// onClick assignments in this class bind to the other overload and go through its work-shift
	/// check.
	/// </summary>
	public void ShowActivities(bool pressedback)
	{
		this.ShowPanel(pressedback);
		return;
	}

	void ShowPanel(bool pressedBack)
	{
        // Existing pages are closed before the category page is added under sb.list.
        sb.CloseSpacebookPages();
        sb.showActivities = true;
        // Only a forward visit resets pressedBackCount and pushes the EventsList page, with 0 in
        // the ID slot; a back navigation leaves history untouched.
        if (!pressedBack)
        {
            sb.pressedBackCount = 0;
            sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.EventsList, 0);
        }
        DisplayTable();
        // Repositioned after DisplayTable so the list lays out the page just added.
        sb.list.Reposition();
        return;
	}

	void DisplayTable()
	{
		// Rank is captured here, so every later category filter uses the rank at the time this
		// table was built.
		this.activityRank = GameMain.Instance.thePlayer.TotalRank;
		if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedEventsList)
		{
			// Shows the contextual tutorial step only while tutorials are on and this step has not
			// been marked as opened.
			GameMain.Instance.tutorialController.ShowStep_openedEventsList();
		}
		GameObject activitiesObject = Resources.Load("Spacebook/Activities/ActivityPage") as GameObject;
        // The page is instantiated before the GameObject.Find calls below, which search the scene
        // by name and need these buttons to exist and be active.
        this.ActivityList = NGUITools.AddChild(sb.list.gameObject, activitiesObject);
		this.ActivityList.name = "Activities";
        this.holoButton = GameObject.Find("HoloButton").GetComponent<UIButton>();
        this.restaurantButton = GameObject.Find("RestaurantButton").GetComponent<UIButton>();
        this.groupButton = GameObject.Find("GroupButton").GetComponent<UIButton>();
        this.soloButton = GameObject.Find("SoloButton").GetComponent<UIButton>();
        this.exclusiveButton = GameObject.Find("ExclusiveButton").GetComponent<UIButton>();
        // Each category button replaces its onClick, so rebuilding the table does not stack
        // handlers.
        UIEventListener.Get(this.holoButton.gameObject).onClick = DisplayHoloActivities;
        UIEventListener.Get(this.restaurantButton.gameObject).onClick = DisplayRestaurantActivities;
        UIEventListener.Get(this.groupButton.gameObject).onClick = DisplayGroupActivities;
        UIEventListener.Get(this.soloButton.gameObject).onClick = DisplaySoloActivities;
        UIEventListener.Get(this.exclusiveButton.gameObject).onClick = DisplayExclusiveActivities;
		// The exclusive category is visible only once schmoozing or bribery has been triggered on
		// the station.
		if (!(GameMain.Instance.theStation.triggeredSchmoozing || GameMain.Instance.theStation.triggeredBribery))
		{
			NGUITools.SetActive(this.exclusiveButton.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(this.exclusiveButton.gameObject, true);
		}
		return;
	}

	/// <summary>
	/// Copies every rare activity with no rank filter, then creates a fresh item and shows entry 0.
	/// Reading index 0 requires the list to hold at least one entry.
	/// </summary>
	public void DisplayExclusiveActivities(GameObject go)
	{
		this.sb.CloseSpacebookPages();
        List<RareActivity> rare = GameMain.Instance.rareActivities.activities;
        possibleRare = new List<RareActivity>();
        for (int i = 0; i < rare.Count; i++)
		{
            possibleRare.Add(rare[i]);
		}
		GameObject activitiesItemObject = Resources.Load("Spacebook/Activities/ActivityItem") as GameObject;
		this.item = NGUITools.AddChild(this.sb.list.gameObject, activitiesItemObject);
        GUIActivityInput input = item.AddComponent<GUIActivityInput>();
		input.activities = this;
		// Rare entries pass an empty type detail, so INFOLabel gets no extra first line.
		this.DisplayActivityItem(possibleRare[0], 0, possibleRare.Count, string.Empty);
		return;
	}

	/// <summary>
	/// Keeps solo activities whose Rank is at most the cached rank. For example, with activityRank
	/// 3 an entry of rank 3 is kept and one of rank 4 is dropped. Entry 0 is shown next, so at
	/// least one must qualify.
	/// </summary>
	public void DisplaySoloActivities(GameObject go)
	{
		this.sb.CloseSpacebookPages();
        List<SoloActivity> solo = GameMain.Instance.soloActivities.activities;
        possibleSolo = new List<SoloActivity>();
        for (int i = 0; i < solo.Count; i++)
		{
			if (solo[i].Rank <= this.activityRank)
			{
                possibleSolo.Add(solo[i]);
			}
		}
		GameObject activitiesItemObject = Resources.Load("Spacebook/Activities/ActivityItem") as GameObject;
		this.item = NGUITools.AddChild(this.sb.list.gameObject, activitiesItemObject);
        // The new item gets its own GUIActivityInput pointing back to this component;
        // DisplayActivityItem later reads it as activityPanel.
        GUIActivityInput input = item.AddComponent<GUIActivityInput>();
		input.activities = this;
		this.DisplayActivityItem(possibleSolo[0], 0, possibleSolo.Count, string.Empty);
		return;
	}

	/// <summary>
	/// Same flow as the solo category: rank filter, fresh item, entry 0 shown with no type detail.
	/// </summary>
	public void DisplayGroupActivities(GameObject go)
	{
		this.sb.CloseSpacebookPages();
        List<GroupActivity> group = GameMain.Instance.groupActivities.activities;
        possibleGroup = new List<GroupActivity>();
        for (int i = 0; i < group.Count; i++)
		{
			if (group[i].Rank <= this.activityRank)
			{
                possibleGroup.Add(group[i]);
			}
		}
		GameObject activitiesItemObject = Resources.Load("Spacebook/Activities/ActivityItem") as GameObject;
		this.item = NGUITools.AddChild(this.sb.list.gameObject, activitiesItemObject);
        GUIActivityInput input = item.AddComponent<GUIActivityInput>();
		input.activities = this;
		this.DisplayActivityItem(possibleGroup[0], 0, possibleGroup.Count, string.Empty);
		return;
	}

	/// <summary>
	/// Holodeck programs pass their ProgramType as type detail, which DisplayActivityItem prints as
	/// the first INFOLabel line.
	/// </summary>
	public void DisplayHoloActivities(GameObject go)
	{
		this.sb.CloseSpacebookPages();
        List<HolodeckProgram> holo = GameMain.Instance.holodeckPrograms.programs;
        possibleHolo = new List<HolodeckProgram>();
        for (int i = 0; i < holo.Count; i++)
		{
			if (holo[i].Rank <= this.activityRank)
			{
                possibleHolo.Add(holo[i]);
			}
		}
		GameObject activitiesItemObject = Resources.Load("Spacebook/Activities/ActivityItem") as GameObject;
		this.item = NGUITools.AddChild(this.sb.list.gameObject, activitiesItemObject);
        GUIActivityInput input = item.AddComponent<GUIActivityInput>();
		input.activities = this;
		this.DisplayActivityItem(possibleHolo[0], 0, possibleHolo.Count, possibleHolo[0].ProgramType);
		return;
	}

	/// <summary>
	/// Restaurants pass their Style as type detail, shown as the first INFOLabel line.
	/// </summary>
	public void DisplayRestaurantActivities(GameObject go)
	{
		this.sb.CloseSpacebookPages();
        List<Restaurant> restaurants = GameMain.Instance.restaurants.restaurants;
        possibleRestaurant = new List<Restaurant>();
        for (int i = 0; i < restaurants.Count; i++)
		{
			if (restaurants[i].Rank <= this.activityRank)
			{
                possibleRestaurant.Add(restaurants[i]);
			}
		}
		GameObject activitiesItemObject = Resources.Load("Spacebook/Activities/ActivityItem") as GameObject;
		this.item = NGUITools.AddChild(this.sb.list.gameObject, activitiesItemObject);
        GUIActivityInput input = item.AddComponent<GUIActivityInput>();
		input.activities = this;
		this.DisplayActivityItem(possibleRestaurant[0], 0, possibleRestaurant.Count, possibleRestaurant[0].Style);
		return;
	}

	/// <summary>
	/// Type strings must match Activity.Type exactly. Rare pages through the unfiltered exclusive
	/// list.
	/// </summary>
	public void DisplayActivityItemByIndex(int index, string type)
	{
        // Redraws the existing item without creating a new one; an unmatched type string does
        // nothing. The index must fall inside the list built by the last open of that category,
        // which ShowNext and ShowPrevious keep by wrapping.
        switch (type)
        {
            case "Solo":
                {
                    this.DisplayActivityItem(possibleSolo[index], index, possibleSolo.Count, string.Empty);
                    break;
                }
            case "Virtuo-Augmento-Deck Program":
                {
                    this.DisplayActivityItem(possibleHolo[index], index, possibleHolo.Count, possibleHolo[index].ProgramType);
                    break;
                }
            case "Group":
                {
                    this.DisplayActivityItem(possibleGroup[index], index, possibleGroup.Count, string.Empty);
                    break;
                }
            case "Restaurant":
                {
                    this.DisplayActivityItem(possibleRestaurant[index], index, possibleRestaurant.Count, possibleRestaurant[index].Style);
                    break;
                }
            case "Rare":
                {
                    this.DisplayActivityItem(possibleRare[index], index, possibleRare.Count, string.Empty);
                    break;
                }
        }
        return;
	}

	public void DisplayActivityItemByID(int ID, string type)
	{
		// Records history and leaves any open invite window alone.
		this.DisplayActivityItemByID(ID, type, false, false);
		return;
	}

	/// <summary>
	/// Jumps straight to one activity. It optionally closes the invite window, activates the
	/// Spacebook object and closes all X panels. It then opens the category, which creates a fresh
	/// item showing entry 0, and redraws that item with the matching entry.
	/// </summary>
	public void DisplayActivityItemByID(int ID, string type, bool pressedBack, bool closeWindow)
	{
        if (this.showingInviteWindow && closeWindow)
        {
            this.CloseInvite(null);
        }
        NGUITools.SetActive(sb.spacebookObject, true);
        GameMain.Instance.windowXMgr.CloseAllXPanels();
        // Set before the category open so the entry-0 display inside it uses the same pressedBack
        // value as the matched display.
        this.rebuildingForID = pressedBack;

        switch (type)
        {
            case "Solo":
                 {
					DisplaySoloActivities(null);
					// The loop does not stop at the first hit, so with repeated IDs the last match
					// stays shown; with no match, entry 0 remains on screen.
					for (int i = 0; i < possibleSolo.Count; i++)
					{
						if (possibleSolo[i].ID == ID)
						{
                            this.DisplayActivityItem(possibleSolo[i], i, possibleSolo.Count, string.Empty, pressedBack);
						}
					}
                    break;
                }
            case "Virtuo-Augmento-Deck Program":
                {
					DisplayHoloActivities(null);
					for (int j = 0; j < possibleHolo.Count; j++)
					{
						if (possibleHolo[j].ID == ID)
						{
                            this.DisplayActivityItem(possibleHolo[j], j, possibleHolo.Count, possibleHolo[j].ProgramType, pressedBack);
						}
					}
                    break;
                }
            case "Group":
                {
					DisplayGroupActivities(null);
					for (int k = 0; k < possibleGroup.Count; k++)
					{
						if (possibleGroup[k].ID == ID)
						{
                            this.DisplayActivityItem(possibleGroup[k], k, possibleGroup.Count, string.Empty, pressedBack);
						}
					}
                    break;
                }
            case "Restaurant":
                {
					DisplayRestaurantActivities(null);
					for (int l = 0; l < possibleRestaurant.Count; l++)
					{
						if (possibleRestaurant[l].ID == ID)
						{
                            this.DisplayActivityItem(possibleRestaurant[l], l, possibleRestaurant.Count, possibleRestaurant[l].Style, pressedBack);
						}
					}
                    break;
                }
			case "Rare":
                {
					DisplayExclusiveActivities(null);
					for (int k = 0; k < possibleRare.Count; k++)
					{
						if (possibleRare[k].ID == ID)
						{
                            this.DisplayActivityItem(possibleRare[k], k, possibleRare.Count, string.Empty, pressedBack);
						}
					}
                    break;
                }
        }
        // Cleared so later displays through the four-argument overload record history again.
        this.rebuildingForID = false;
        return;
	}

	/// <summary>
	/// Uses rebuildingForID as pressedBack, which is false except while DisplayActivityItemByID is
	/// running.
	/// </summary>
	void DisplayActivityItem(Activity activity, int itemIndex, int totalItems, string typeDetail)
	{
        this.DisplayActivityItem(activity, itemIndex, totalItems, typeDetail, this.rebuildingForID);
        return;
	}

	/// <summary>
	/// Fills the current item for one activity. It records history, builds the requirement and
	/// interest text, writes every named label, and sets the select, location and back buttons. It
	/// then sets the action mask and arrow metadata, and refreshes or closes the invite window.
	/// Labels and buttons are matched by GameObject name, so the prefab names must equal the case
	/// strings.
	/// </summary>
	void DisplayActivityItem(Activity activity, int itemIndex, int totalItems, string typeDetail, bool pressedBack)
	{
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedEventsMain)
		{
			GameMain.Instance.tutorialController.ShowStep_openedEventsMain();
		}
        if (!pressedBack)
        {
            // Maps the activity Type to a page type for history: Solo 0, Group 1, holodeck 2,
            // Restaurant 3, Rare 4. An unrecognised type stays 0.
            int pageType = 0;
            if (activity.Type == "Solo")
            {
                pageType = 0;
            }
            else if (activity.Type == "Group")
            {
                pageType = 1;
            }
            else if (activity.Type == "Virtuo-Augmento-Deck Program")
            {
                pageType = 2;
            }
            else if (activity.Type == "Restaurant")
            {
                pageType = 3;
            }
            else if (activity.Type == "Rare")
            {
                pageType = 4;
            }
            sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.EventItem, activity.ID, pageType);
        }
        item.name = "ActivityItem";
        // These collect components from the whole item hierarchy; the loops below pick the ones
        // they need by name.
        UILabel[] texts = item.GetComponentsInChildren<UILabel>();
        UIButton[] buttons = item.GetComponentsInChildren<UIButton>();
        UIImageButton[] imgbuttons = item.GetComponentsInChildren<UIImageButton>();
        UISprite[] icons = item.GetComponentsInChildren<UISprite>();
        UIFilledSprite mask = item.GetComponentInChildren<UIFilledSprite>();
        this.activityPanel = item.GetComponent<GUIActivityInput>();
        // The benefits text comes from the player's formatting of the reward; Rare activities
        // overwrite it later.
        string endString = GameMain.Instance.thePlayer.DisplayRewardText(activity.Reward);
        string requirementsText = string.Empty;
        string interString = string.Empty;
        // Each interest name is uppercased and newline-terminated. Two interests give two lines,
        // each ending in "\n".
        List<int> activityInterests = activity.GetActivityInterests();
        for (int i = 0; i < activityInterests.Count; i++)
        {
            Interests intObj = GameMain.Instance.interests.getInterest(activityInterests[i]);
            interString = interString + intObj.Name.ToUpper() + "\n";
        }
        // One NGUI color tag marks a met condition and the other an unmet one; the rank line
        // compares TotalRank against the activity's Rank.
        if (GameMain.Instance.thePlayer.TotalRank >= activity.Rank)
        {
            requirementsText += "[173B0B]";
        }
        else
        {
            requirementsText += "[3B0B0B]";
        }
        // The color tag after the rank line applies to following text until a requirement line
        // sets its own tag.
        requirementsText = requirementsText + "RANK: " + activity.Rank + "\n[FFFFFF]";
        // Each requirement appends one colored line; a requirement type not handled below adds
        // nothing, and requirementMet starts false for each one.
        for (int r = 0; r < activity.Requirement.Count; r++)
        {
            bool requirementMet = false;
            switch (activity.Requirement[r].Type)
            {
                case "Skill":
                    {
						// Met when any player skill has the required ID at or above the required
						// level. For example, requiring skill 5 at level 3 is met by skill 5 at
						// level 4.
						for (int i = 0; i < GameMain.Instance.thePlayer.mySkills.Count; i++)
						{
							if (GameMain.Instance.thePlayer.mySkills[i].SkillID == activity.Requirement[r].ID && GameMain.Instance.thePlayer.mySkills[i].SkillLevel >= activity.Requirement[r].Value)
							{
								requirementMet = true;
							}
						}
						if (requirementMet)
						{
							requirementsText += "[173B0B]";
						}
						else
						{
							requirementsText += "[3B0B0B]";
						}
						requirementsText = requirementsText + "SKILL: " + GameMain.Instance.skills.SkillName(activity.Requirement[r].ID).ToUpper() + " (LEVEL " + activity.Requirement[r].Value + ")\n";
                        break;
                    }
                case "Attribute":
                    {
                        // Only Happiness and Health attribute requirements produce a line; other
                        // attribute IDs are skipped here.
                        if (activity.Requirement[r].ID == (int)Character.VariableAttribIndex.Happiness || activity.Requirement[r].ID == (int)Character.VariableAttribIndex.Health)
                        {
                            if (GameMain.Instance.thePlayer.getAttributeValue(activity.Requirement[r].ID) >= activity.Requirement[r].Value)
                            {
                                requirementsText += "[173B0B]";
                            }
                            else
                            {
                                requirementsText += "[3B0B0B]";
                            }
                            requirementsText = requirementsText + CharacterSupportMethods.GetAttributeName(activity.Requirement[r].ID).ToUpper() + " (" + activity.Requirement[r].Value + ")\n";
                        }
                        break;
                    }
                case "Job":
                    {
						// The color here comes from myJob.isMaster alone; the requirement ID is
						// used only to look up the job name shown.
						if (GameMain.Instance.thePlayer.myJob.isMaster)
						{
							requirementsText += "[173B0B]";
						}
						else
						{
							requirementsText += "[3B0B0B]";
						}
						requirementsText = requirementsText + "JOB: " + GameMain.Instance.jobs.getJob(activity.Requirement[r].ID).Name.ToUpper() + " (MASTER)\n";
                        break;
                    }
                case "Asset":
                    {
						// Met when the player owns any asset with the required ID, regardless of
						// count.
						for (int i = 0; i < GameMain.Instance.thePlayer.myAssets.Count; i++)
						{
							if (GameMain.Instance.thePlayer.myAssets[i].AssetID == activity.Requirement[r].ID)
							{
								requirementMet = true;
							}
						}
						if (requirementMet)
						{
							requirementsText += "[173B0B]";
						}
						else
						{
							requirementsText += "[3B0B0B]";
						}
						requirementsText = requirementsText + "ITEM: " + GameMain.Instance.shopAssets.getAsset(activity.Requirement[r].ID).Name.ToUpper() + "\n";
                        break;
                    }
            }
        }
        for (int s = 0; s < icons.Length; s++)
        {
			// Only sprites named "Icon" receive the activity icon, and only when the activity has
			// one.
			if (icons[s].name == "Icon" && activity.Icon != null)
			{
                icons[s].spriteName = activity.Icon;
			}
        }
        foreach (UILabel label in texts)
        {
            switch (label.name)
            {
                case "TypeLabel":
                    {
						// The long holodeck type name is shortened for this label; other types are
						// shown uppercased as they are.
						if (activity.Type != "Virtuo-Augmento-Deck Program")
						{
							label.text = activity.Type.ToUpper();
						}
						else
						{
							label.text = "VIRTUO-AUGMENTO-DECK";
						}
						break;
					}
                case "NameLabel":
                    {
                        label.text = activity.GetActivityName().ToUpper();
                        break;
                    }
                case "DescriptionLabel":
                    {
                        label.text = activity.Description.ToUpper();
                        break;
                    }
                case "INFOLabel":
                    {
                        // Starts empty and adds the type detail line when one was passed.
                        // Multi-attendee activities show a fixed count or a range plus the invite
                        // allowance. For example, min 2 and max 4 show "2 - 4" and "YOU MAY INVITE
                        // 3 PEOPLE."; max 2 gives "1 PERSON.".
                        label.text = string.Empty;
                        if (typeDetail != string.Empty)
                        {
                            label.text = label.text + typeDetail.ToUpper() + "\n";
                        }
                        if (activity.MaxAttendees > 1)
                        {
                            if (activity.MaxAttendees == activity.MinAttendees)
                            {
                                label.text = label.text + "ATTENDEES: \n[000000]" + activity.MaxAttendees;
                            }
                            else
                            {
                                label.text += "ATTENDEES: \n[000000]" + activity.MinAttendees + " - " + activity.MaxAttendees;
                            }
                            int maxInvites = activity.MaxAttendees - 1;
                            label.text = label.text + "\nYOU MAY INVITE " + maxInvites;
                            label.text += (maxInvites > 1 ? " PEOPLE." : " PERSON.");
                        }
                        else
                        {
                            // Single-attendee text converts MeetFriendProbability to a percentage,
                            // so 0.25 prints as 25%.
                            label.text += "ATTENDEES: \n[000000]ONE. YOU. ALONE, BY YOURSELF.";
                            label.text += "\nTHERE IS " + (activity.MeetFriendProbability * 100f) + "% CHANCE OF BUMPING INTO OTHERS HERE.";
                        }
                        break;
                    }
                case "LocationName":
                    {
                        label.text = GameMain.Instance.locations.getLocation(activity.LocationID).Name.ToUpper();
                        break;
                    }
                case "CostKarmaCredsLabel":
                    {
                        // A base cost of -1 is shown as VARIES with no affordability check.
                        if (activity.CostKarmaCreds == -1)
                        {
                            label.text = "[006600]VARIES";
                        }
						else
						{
							// The adjusted cost is what gets shown and tested. "[ADJUSTED]"
							// appears only when it exceeds the base cost, and the color reflects
							// whether the player can afford the adjusted amount.
							int adjustedCost = GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds(activity);
							var canAfford = GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(adjustedCost, false);
							if (adjustedCost > activity.CostKarmaCreds)
							{
								if (canAfford)
								{
									label.text = "[006600]" + adjustedCost + " KARMACREDS" + " [FF0000] [ADJUSTED]";
								}
								else
								{
									label.text = "[FF0000]" + adjustedCost + " KARMACREDS" + " [FF0000] [ADJUSTED]";
								}
							}
							else
							{
								if (canAfford)
								{
									label.text = "[006600]" + adjustedCost + " KARMACREDS";
								}
								else
								{
									label.text = "[FF0000]" + adjustedCost + " KARMACREDS";
								}
							}
						}
                        break;
                    }
                case "ActionPointsLabel":
                    {
						// Shown in the alert color when the activity needs more actions than the
						// player has left today.
						if (activity.ActionPoints > GameMain.Instance.thePlayer.TodayActions)
						{
							label.text = "[FF0000]" + activity.ActionPoints;
						}
						else
						{
							label.text = "" + activity.ActionPoints;
						}
						break;
                    }
                case "InterestLabel":
                    {
                        label.text = interString;
                        break;
                    }
                case "RequiresText":
                    {
						if (requirementsText == string.Empty)
						{
							requirementsText = "NONE.";
						}
						label.text = requirementsText;
						break;
                    }
                case "BenefitsText":
                    {
						label.text = endString;
						// Rare activities always show VARIOUS instead of the reward text.
						if (activity.Type == "Rare")
						{
							label.text = "VARIOUS";
						}
						break;
                    }
            }
        }
        foreach (UIButton b in buttons)
        {
            switch (b.name)
            {
                // Gates are tested in a fixed order: work shift, requirements, remaining actions,
                // then funds against the adjusted cost. The first that fails sets the disabled
                // caption. For example, TodayActions 2 and ActionPoints 3 give 2 − 3 = −1, so the
                // caption is "INSUFFICIENT ACTIONS".
                case "SelectButton":
                    {

						this.selectActivityButton = b;
						this.selectActivityButton.isEnabled = true;
						if (GameMain.Instance.thePlayer.ShouldIgnoreWork)
						{
							if (GameMain.Instance.thePlayer.DoRequirements(activity.Requirement))
							{
								if ((GameMain.Instance.thePlayer.TodayActions - activity.ActionPoints) >= 0)
								{
									if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds(activity), false))
									{
										// On success the listener is cleared and the activity is
										// handed to the GUISelectActivity on the button; the
										// caption depends on whether others can be invited.
										UIEventListener.Get(b.gameObject).onClick = null;
										b.gameObject.GetComponent<GUISelectActivity>().activity = activity;
										b.isEnabled = true;
										if (activity.MaxAttendees == 1)
										{
											b.GetComponentInChildren<UILabel>().text = "CREATE EVENT";
										}
										else
										{
											b.GetComponentInChildren<UILabel>().text = "SELECT INVITEE(S)";
										}
									}
									else
									{
										b.isEnabled = false;
										b.GetComponentInChildren<UILabel>().text = "INSUFFICIENT FUNDS";
									}
								}
								else
								{
									b.isEnabled = false;
									b.GetComponentInChildren<UILabel>().text = "INSUFFICIENT ACTIONS";
								}
							}
							else
							{
								b.isEnabled = false;
								b.GetComponentInChildren<UILabel>().text = "INSUFFICIENT REQUIREMENTS";
							}
						}
						else
						{
							b.isEnabled = false;
							b.GetComponentInChildren<UILabel>().text = "IMMINENT WORK SHIFT";
						}
						break;
					}
                case "LocationButton":
                    {
                        // Opens check-ins through the GUICheckIns component that must sit on this
                        // same GameObject.
                        UIEventListener.Get(b.gameObject).onClick = GetComponent<GUICheckIns>().ShowCheckIns;
                        break;
                    }
                case "BackButton":
                    {
						this.backActivityButton = b;
						this.backActivityButton.isEnabled = true;
						// Binds to the GameObject overload of ShowActivities, so going back also
						// passes the work-shift check and records history.
						UIEventListener.Get(b.gameObject).onClick = ShowActivities;
						break;
                    }
            }
        }
		// The casts force float division: 3 action points with MaxActions 10 give 0.3. Integer
		// division would give 0 for any cost below the maximum.
		float maskPercent = (float)activity.ActionPoints / (float)GameMain.Instance.thePlayer.MaxActions;
		mask.fillAmount = maskPercent;
		foreach (UIImageButton ib in imgbuttons)
		{
			switch (ib.name)
			{
				// Both arrows store the current index, list size and activity Type; ShowPrevious
				// and ShowNext read these back to choose the next entry.
				case "LeftButton":
					{
						GUIAttachID idHolder = ib.gameObject.GetComponent<GUIAttachID>();
						idHolder.ID = itemIndex;
						idHolder.otherUsefulNumber = totalItems;
						idHolder.usefulString = activity.Type;
						UIEventListener.Get(ib.gameObject).onClick = ShowPrevious;
						break;
					}
					case "RightButton":
					{
						GUIAttachID idHolder = ib.gameObject.GetComponent<GUIAttachID>();
						idHolder.ID = itemIndex;
						idHolder.otherUsefulNumber = totalItems;
						idHolder.usefulString = activity.Type;
						UIEventListener.Get(ib.gameObject).onClick = ShowNext;
						break;
					}
				}
			}
			// If the invite window is open, it is rebuilt for this activity, which replaces the
			// window and drops current ticks. A single-attendee activity closes it instead.
			sb.list.Reposition();
			if (showingInviteWindow)
			{
				if (activity.MaxAttendees > 1)
				{
					SetupInvitesList(activity);
				}
				else
				{
					CloseInvite(null);
				}
			}
			return;
	}

	/// <summary>
	/// Wraps past the end to the first entry. With 5 items and index 4, nextIndex 5 exceeds
	/// lastIndex 4 and becomes 0.
	/// </summary>
	public void ShowNext(GameObject go)
	{
		int currentIndex = go.GetComponent<GUIAttachID>().ID;
		int itemCount = go.GetComponent<GUIAttachID>().otherUsefulNumber;
		int nextIndex = currentIndex+ 1;
		int lastIndex = itemCount - 1;
		if (nextIndex > lastIndex)
			{
			nextIndex = 0;
			}
		string type = go.GetComponent<GUIAttachID>().usefulString;
		this.DisplayActivityItemByIndex(nextIndex, type);
		return;
	}

	/// <summary>
	/// Wraps before the start to the last entry. With 5 items and index 0, previousIndex −1 becomes
	/// 4.
	/// </summary>
	public void ShowPrevious(GameObject go)
	{
		int currentIndex = go.GetComponent<GUIAttachID>().ID;
		int itemCount = go.GetComponent<GUIAttachID>().otherUsefulNumber;
		int previousIndex = currentIndex - 1;
		int lastIndex = itemCount - 1;
		if (previousIndex < 0)
		{
			previousIndex = lastIndex;
		}
		string type = go.GetComponent<GUIAttachID>().usefulString;
		this.DisplayActivityItemByIndex(previousIndex, type);
		return;
	}

	/// <summary>
	/// Builds or replaces the invite window for a multi-attendee activity. A single-attendee
	/// activity skips the window and goes straight to ArrangeActivity with an empty invite list.
	/// The first open also disables the select, back and Spacebook activities buttons until the
	/// window is closed.
	/// </summary>
	public void SetupInvitesList(Activity activity)
	{
        if (activity != null)
        {
            potentialInvites = new List<NPC>();
            this.activity = activity;
            if (activity.MaxAttendees == 1)
            {
                this.ArrangeActivity(this.gameObject);
            }
            else
            {
                GameMain.Instance.tutorialController.closeTutorialWindow(null);
				if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedEventsInvite)
				{
					GameMain.Instance.tutorialController.ShowStep_openedEventsInvites();
				}
                // On the first open, the page's controls are locked and the window is registered
                // with the Z window manager.
                if (!this.showingInviteWindow)
                {
                    this.showingInviteWindow = true;
                    this.selectActivityButton.isEnabled = false;
                    this.backActivityButton.isEnabled = false;
                    GameMain.Instance.theSpacebookGUI.activitiesButton.enabled = false;
                    UIEventListener.Get(GameMain.Instance.theSpacebookGUI.activitiesButton.gameObject).onClick = null;
                    GameObject invitesObject = Resources.Load("Spacebook/Activities/ActivityInviteWindow") as GameObject;
                    this.invitePage = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, invitesObject);
                    this.invitePage.name = "InviteWindow";
                    GameMain.Instance.windowZMgr.AddPanel(invitePage.GetComponentInChildren<UIPanel>());
                }
                else
                {
                    // On a reopen, the old window is found by name and destroyed. Unity defers
                    // Destroy to the end of the frame, so the old object still exists while its
                    // replacement is created with the same name.
                    this.invitePage = GameObject.Find("InviteWindow");
                    UnityEngine.Object.Destroy(this.invitePage);
                    GameObject invitesObject = Resources.Load("Spacebook/Activities/ActivityInviteWindow") as GameObject;
                    this.invitePage = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, invitesObject);
                    this.invitePage.name = "InviteWindow";
                    GameMain.Instance.windowZMgr.AddPanel(invitePage.GetComponentInChildren<UIPanel>());
                }
                // A fresh checkbox list per build; potentialInvites was already reset above, so no
                // earlier ticks carry over.
                boxlist = new List<UICheckbox>();
                UILabel[] texts = invitePage.GetComponentsInChildren<UILabel>();
                this.inviteGrid = invitePage.GetComponentInChildren<UIGrid>();
                foreach (UILabel label in texts)
                {
                    if (label.gameObject.name == "InviteText")
                    {
                        this.inviteText = label;
                    }
                    else if (label.gameObject.name == "ActivityName")
                    {
                        label.text = activity.Name.ToUpper();
                    }
                }
                // The friends list is typed as Character but iterated as NPC below; foreach casts
                // each element, so every entry must be an NPC.
                List<NPC> nonSocialRelationships = GameMain.Instance.relationships.GetNonSpacebookFriendsFor(0);
				List<Character> socialRelationships = GameMain.Instance.relationships.GetSpacebookFriendsFor(0);
				
                // Friends and non-friends together, plus the player, must reach MinAttendees. When
                // they don't, no checkboxes are built and the Next button is never wired.
                if ((nonSocialRelationships.Count + socialRelationships.Count + 1) < activity.MinAttendees)
                {
                    this.inviteText.text = "Sorry, you need at least " + activity.MinAttendees + " participants for this activity. You don't know enough people!";
                }
                else
                {
                    // The player counts as one attendee, hence the minus one. MinAttendees 3 and
                    // MaxAttendees 5 show 2 still required and 5 − 1 = 4 possible.
                    this.inviteText.text = this.UpdateInviteNumbers(activity.MinAttendees - 1, activity.MaxAttendees - 1);
                    foreach (NPC n in socialRelationships)
                    {
                            GameObject inviteObject = Resources.Load("Panels/Components/InviteCheckbox") as GameObject;
                            GameObject checkbox = NGUITools.AddChild(this.inviteGrid.gameObject, inviteObject);
                            checkbox.name = "checkbox";
                            UICheckbox characterBox = checkbox.GetComponent<UICheckbox>();
                            // NGUI's UICheckbox calls the named method on eventReceiver when
                            // toggled, so UpdateCheckBoxes runs on each tick change.
                            characterBox.eventReceiver = this.gameObject;
                            characterBox.functionName = "UpdateCheckBoxes";
                            UILabel[] box_texts = characterBox.GetComponentsInChildren<UILabel>();
                            UISprite[] highlighters = checkbox.GetComponentsInChildren<UISprite>();
                            for (int i = 0; i < highlighters.Length; i++)
                            {
                                if (highlighters[i].name == "HighlightSprite")
                                {
                                    // A busy NPC tints the highlight red, and matching interests
                                    // keep it in its prefab color. If neither applies, the sprite
                                    // component is destroyed. When both apply, the red tint stays.
                                    bool shouldHighlight = false;
                                    if (n.waitingForEventToEnd)
                                    {
                                        shouldHighlight = true;
                                        highlighters[i].color = new Color(1, 0, 0, 0.4f);
                                    }
                                    if (CharacterSupportMethods.MatchInterests(n.GetTopInterests(), activity.GetActivityInterests()))
                                    {
                                        shouldHighlight = true;
                                    }
                                    if (shouldHighlight == false)
                                    {
                                        UnityEngine.Object.Destroy(highlighters[i]);
                                    }
                                }
                            }
                            foreach (UILabel label in box_texts)
                            {
                                if (label.name == "Label")
                                {
                                    label.text = n.FirstName + " " + n.LastName;
                                }
                                else if (label.name == "TitleLabel")
                                {
                                    // The title reads BOSS or COWORKER, with a busy marker when
                                    // needed. Anyone else gets only the busy line, or keeps the
                                    // label's existing text.
                                    if (GameMain.Instance.thePlayer.myJob.BossID() == n.ID)
                                    {
                                        label.text = "BOSS";
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text += " [FF0000](BUSY)";
                                        }
                                        label.text += "\n";
                                    }
                                    else if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(n.ID))
                                    {
                                        label.text = "COWORKER";
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text += " [FF0000](BUSY)";
                                        }
                                        label.text += "\n";
                                    }
                                    else
                                    {
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text = "[FF0000](BUSY)\n";
                                        }
                                    }
                                }
                            }
                            // The NPC ID is stored on the checkbox so UpdateCheckBoxes can look
                            // the NPC up when the box is ticked.
                            characterBox.gameObject.GetComponent<GUIAttachID>().ID = n.ID;
                            GUIProfilePicture profilePic = characterBox.GetComponentInChildren<GUIProfilePicture>();
                            profilePic.character = n;
                            profilePic.activity = activity;
                            profilePic.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true, true);
                            boxlist.Add(characterBox);
                    }
                    // Non-friends get the same checkbox setup as friends and are added after them.
                    foreach (NPC n in nonSocialRelationships)
                    {
                            GameObject inviteObject = Resources.Load("Panels/Components/InviteCheckbox") as GameObject;
                            GameObject checkbox = NGUITools.AddChild(this.inviteGrid.gameObject, inviteObject);
                            checkbox.name = "checkbox";
                            UICheckbox characterBox = checkbox.GetComponent<UICheckbox>();
                            characterBox.eventReceiver = this.gameObject;
                            characterBox.functionName = "UpdateCheckBoxes";
                            UILabel[] box_texts = characterBox.GetComponentsInChildren<UILabel>();
                            UISprite[] highlighters = checkbox.GetComponentsInChildren<UISprite>();
                            for (int i = 0; i < highlighters.Length; i++)
                            {
                                if (highlighters[i].name == "HighlightSprite")
                                {
                                    bool shouldHighlight = false;
                                    if (n.waitingForEventToEnd)
                                    {
                                        shouldHighlight = true;
                                        highlighters[i].color = new Color(1, 0, 0, 0.4f);
                                    }
                                    if (CharacterSupportMethods.MatchInterests(n.GetTopInterests(), activity.GetActivityInterests()))
                                    {
                                        shouldHighlight = true;
                                    }
                                    if (shouldHighlight == false)
                                    {
                                        UnityEngine.Object.Destroy(highlighters[i]);
                                    }
                                }
                            }
                            foreach (UILabel label in box_texts)
                            {
                                if (label.name == "Label")
                                {
                                    label.text = n.FirstName + " " + n.LastName;
                                }
                                else if (label.name == "TitleLabel")
                                {
                                    if (GameMain.Instance.thePlayer.myJob.BossID() == n.ID)
                                    {
                                        label.text = "BOSS";
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text += " [FF0000](BUSY)";
                                        }
                                        label.text += "\n";
                                    }
                                    else if ( GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(n.ID))
                                    {
                                        label.text = "COWORKER";
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text += " [FF0000](BUSY)";
                                        }
                                        label.text += "\n";

                                    }
                                    else
                                    {
                                        if (n.waitingForEventToEnd)
                                        {
                                            label.text = "[FF0000](BUSY)\n";
                                        }
                                    }
                                    // Appended after whatever title text was set, so every
                                    // non-friend carries this marker.
                                    label.text += "[FF00FF](NOT FRIENDS)";
                                }
                            }
                            characterBox.gameObject.GetComponent<GUIAttachID>().ID = n.ID;
                            GUIProfilePicture profilePic = characterBox.GetComponentInChildren<GUIProfilePicture>();
                            profilePic.character = n;
                            profilePic.activity = activity;
                            profilePic.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true, true);
                            boxlist.Add(characterBox);
                    }
                    // Laid out once, after all checkboxes exist.
                    this.inviteGrid.Reposition();
                    UIButton[] buttons = invitePage.GetComponentsInChildren<UIButton>();
                    foreach (UIButton button in buttons)
                    {
                        if (button.name == "NextButton")
                        {
                            // Next starts disabled; UpdateInviteCountActivity enables it only once
                            // the minimum is met, so a window with too few ticks cannot proceed.
                            this.inviteNextButton = button;
                            button.isEnabled = false;
                            UIEventListener.Get(button.gameObject).onClick = ArrangeActivity;
                        }
                        else if (button.name == "CancelButton")
                        {
                            UIEventListener.Get(button.gameObject).onClick = GoBackToActivityCloseInvite;
                        }
                        else if (button.name == "ShowActivityButton")
                        {
                            // Starts disabled here, though FixedUpdate re-enables it whenever
                            // activityPanel is null.
                            this.showActivityButton = button;
                            UIEventListener.Get(button.gameObject).onClick = GoBackToActivity;
                            button.isEnabled = false;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Activity is null");
        }
		return;
	}

	void UpdateCheckBoxes()
	{
		// Rebuilt from every box each time rather than updated for the single box that changed.
		potentialInvites.Clear();
		foreach (UICheckbox uicb in boxlist)
		{
			if (uicb.isChecked)
			{
				potentialInvites.Add(GameMain.Instance.npcs.GetNPC(uicb.GetComponent<GUIAttachID>().ID));
			}
		}
		this.UpdateInviteCountActivity();
	}

	/// <summary>
	/// Counts the player plus ticked invitees against the limits, with each gap clamped at 0. With
	/// min 3 and max 5, one tick gives count 2, inviteMin 1 and inviteMax 3, so Next stays off. Two
	/// ticks give 0 and 2, so Next is enabled.
	/// </summary>
	private void UpdateInviteCountActivity()
	{
		int inviteCount = 1 + potentialInvites.Count;
		int inviteMin = activity.MinAttendees - inviteCount;
		int inviteMax = activity.MaxAttendees - inviteCount;
		if (inviteMin <= 0)
		{
			inviteMin = 0;
		}
		if (inviteMax <= 0)
		{
			inviteMax = 0;
		}
		if (inviteMin == 0)
		{
			this.inviteNextButton.isEnabled = true;
		}
		else
		{
			this.inviteNextButton.isEnabled = false;
		}
		this.inviteText.text = this.UpdateInviteNumbers(inviteMin, inviteMax);
		// When no slots remain, unticked boxes are hidden so no more can be chosen. Once a box is
		// unticked, every box is shown again. For example, four ticks with max 5 give inviteMax 0.
		if (inviteMax == 0)
		{
			foreach (UICheckbox uicb in boxlist)
			{
				if (!uicb.isChecked)
				{
					NGUITools.SetActive(uicb.gameObject, false);
				}
			}
		}
		else
		{
			foreach (UICheckbox uicb in boxlist)
			{
				NGUITools.SetActive(uicb.gameObject, true);
			}
		}
		return;
	}

	/// <summary>
	/// Clears the flag, re-enables the item buttons and rewires the Spacebook activities button. It
	/// then closes the panel found by name, so an "InviteWindow" object must exist when this runs.
	/// </summary>
	public void CloseInvite(GameObject go)
	{
		this.showingInviteWindow = false;
		if (this.selectActivityButton != null)
		{
			this.selectActivityButton.isEnabled = true;
		}
		if (this.backActivityButton != null)
		{
			this.backActivityButton.isEnabled = true;
		}
        if (GameMain.Instance.theSpacebookGUI.activitiesButton != null)
        {
            GameMain.Instance.theSpacebookGUI.activitiesButton.enabled = true;
            UIEventListener.Get(GameMain.Instance.theSpacebookGUI.activitiesButton.gameObject).onClick = ShowActivities;
        }
		GameMain.Instance.windowZMgr.ClosePanel( GameObject.Find("InviteWindow").GetComponentInChildren<UIPanel>());
	}

	/// <summary>
	/// Does the same cleanup as CloseInvite, then redraws the activity by ID. That redraw records
	/// history and opens a fresh item for the category.
	/// </summary>
	public void GoBackToActivityCloseInvite(GameObject go)
	{
		this.showingInviteWindow = false;
		if (this.selectActivityButton != null)
		{
			this.selectActivityButton.isEnabled = true;
		}
		if (this.backActivityButton != null)
		{
			this.backActivityButton.isEnabled = true;
		}
        if (GameMain.Instance.theSpacebookGUI.activitiesButton != null)
        {
            GameMain.Instance.theSpacebookGUI.activitiesButton.enabled = true;
            UIEventListener.Get(GameMain.Instance.theSpacebookGUI.activitiesButton.gameObject).onClick = ShowActivities;
        }
		GameMain.Instance.windowZMgr.ClosePanel(GameObject.Find("InviteWindow").GetComponentInChildren<UIPanel>());
        this.DisplayActivityItemByID(activity.ID, activity.Type, false, false);
        return;
	}

	/// <summary>
	/// Redraws the activity first and sets the flag afterwards. The redraw's invite handling
	/// therefore uses the flag's earlier value, and the item buttons are locked again as though the
	/// window were open.
	/// </summary>
	public void GoBackToActivity(GameObject go)
	{
		this.DisplayActivityItemByID(activity.ID, activity.Type, false, false);
        this.showingInviteWindow = true;
		if (this.selectActivityButton != null)
		{
			this.selectActivityButton.isEnabled = false;
		}
		if (this.backActivityButton != null)
		{
			this.backActivityButton.isEnabled = false;
		}
        if (GameMain.Instance.theSpacebookGUI.activitiesButton != null)
        {
            GameMain.Instance.theSpacebookGUI.activitiesButton.enabled = false;
            UIEventListener.Get(GameMain.Instance.theSpacebookGUI.activitiesButton.gameObject).onClick = null;
        }
		return;
	}

	public void ArrangeActivity(GameObject go)
	{
		// Nothing happens unless the action-point check passes; the second argument is passed as
		// true.
		if (GameMain.Instance.CheckPlayerAction(activity.ActionPoints, true))
		{
			List<int> invites = new List<int>();
			// Applies the same player-plus-ticks arithmetic as UpdateInviteCountActivity, so the
			// decision matches what the Next button showed.
			int inviteCount = 1 + potentialInvites.Count;
			int inviteMin = activity.MinAttendees - inviteCount;
			int inviteMax = activity.MaxAttendees - inviteCount;
			if (inviteMin <= 0)
			{
				inviteMin = 0;
			}
			if (inviteMax <= 0)
			{
				inviteMax = 0;
			}
			if ((inviteMin == 0) && (inviteMax >= 0))
			{
				foreach (NPC n in potentialInvites)
				{
					invites.Add(n.ID);
				}
				// The empty SocialEvent is filled by SetUpActivity with the player slot, invitee
				// IDs and flag.
				SocialEvent evt = new SocialEvent();
				activity.SetUpActivity(0, invites, true, evt);
				
				GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.startingEvent);
				// Group activities wait for invitee responses before triggering; single-attendee
				// ones trigger immediately.
				if (activity.MaxAttendees > 1)
				{
					this.CheckActivityResponses(evt);
				}
				else
				{
					TriggerActivity(evt);
				}
			}
			else
			{
				// Reuses the invite-numbers text as a popup when the minimum is not yet met.
				GameMain.Instance.guiController.windows.CreateNoticePopup(this.UpdateInviteNumbers(inviteMin, inviteMax));
			}
		}
		return;
	}

	public string UpdateInviteNumbers(int min, int max)
	{
		// For example, (2, 3) gives "Still 2 invitee(s) required. You may invite 3 more in
		// total.".
		string str = "Still " + min + " invitee(s) required. You may invite " + max + " more in total.";
		return str;
	}
	
	public void CheckActivityResponses(SocialEvent evt)
	{
		// The coroutine runs on this MonoBehaviour, so it stops if this component's GameObject is
		// disabled or destroyed.
		StartCoroutine(CheckResponses(evt));
		return;
	}
	
	/// <summary>
	/// Polls once per frame until as many responses are counted as there are attendee IDs, then
	/// triggers the event. The count restarts on each frame, so each response is counted once per
	/// pass. An ID of 0 counts as an immediate response on every pass.
	/// </summary>
	IEnumerator CheckResponses(SocialEvent evt)
	{
		int responded_count = 0;
		// This is the same list as evt.otherAttendees. When it is empty the loop is skipped and
		// the event triggers after one extra frame.
		List<int> npcIDs = evt.otherAttendees;
		while (responded_count < npcIDs.Count)
		{
			yield return new WaitForEndOfFrame();
			responded_count = 0;
			// With two IDs where only one NPC has a responded entry for this event, the count is 1
			// and polling continues. An NPC with two matching entries adds 2.
			foreach(int npcID in evt.otherAttendees)
			{
				if (npcID != 0)
				{
					foreach (CharacterEvent char_evt in GameMain.Instance.npcs.GetNPC(npcID).myEvents)
					{
						if ((char_evt.EventID == evt.ID) && (char_evt.Responded))
						{
							responded_count += 1;
						}
					}
				}
				else
				{
					responded_count += 1;
				}
			}
		}
		// Waits one more frame after all responses are in before triggering.
		yield return null;
		TriggerActivity(evt);
		yield break;
	}
	
	public void TriggerActivity(SocialEvent evt)
	{
		// Clears the flag, processes check-ins, switches to the feed, closes the invite panel if
		// one exists and rewires the activities button. The closing reads UIPanel from the window
		// root itself, unlike the close methods, which search its children.
		this.showingInviteWindow = false;
		evt.ProcessCheckIns();
        GameMain.Instance.theSpacebookGUI.ShowSpacebookFeed();
        if (this.invitePage != null)
        {
            GameMain.Instance.windowZMgr.ClosePanel(this.invitePage.GetComponent<UIPanel>());
        }
        if (GameMain.Instance.theSpacebookGUI.activitiesButton != null)
        {
            GameMain.Instance.theSpacebookGUI.activitiesButton.enabled = true;
            UIEventListener.Get(GameMain.Instance.theSpacebookGUI.activitiesButton.gameObject).onClick = ShowActivities;
        }
		// The activity screen coroutine receives the activity's action points and the event, and
		// runs on this component.
		StartCoroutine(GameMain.Instance.screenActivityGUI.StartScreen(evt.getActivity().ActionPoints, evt));
		return;
	}
}
