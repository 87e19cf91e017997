/*
 * Shows the player-facing popups of the daily loop and routes each answer to the game state on
 * GameMain.Instance: work and away-mission alarms, the sickbay order, social event invitations,
 * aspiration, skill and job announcements, buying extra actions, and promotion results. Most flows
 * follow one pattern: a Trigger or Notice method builds a popup with the inherited
 * CreateOverlayPopup or CreateQueuedOverlayPopup, finds the direct child named "AcceptButton" and
 * points its onClick at a Start or Buy method. That method then closes windows and hands control
 * to a screen object. activeWorkDialog is true while a work, away-mission or sickbay popup waits
 * for an answer. The ShouldIgnoreWork flag that StartJobShift and StartAwayMission set is what
 * later lets CheckInvites show invitations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/*
 * This GUI is for all actions taken by the player.
 */
public class GUIPlayerActions : GUIWindowsPanels {

    //keeps track of opening windows, or window queues
    private bool showingInvitationWindow = false;
    /// <summary>
    /// Cleared whenever an invitation is accepted or rejected. Nothing shown in this class sets it
    /// to true.
    /// </summary>
    public bool activeInvites = false;
    /// <summary>
    /// Set by GoToSickbay and the Trigger methods, and cleared by the matching Start method when
    /// the player clicks accept.
    /// </summary>
    public bool activeWorkDialog = false;

    /// <summary>
    /// Sends the player to sickbay through a popup. Only accepting it runs StartSickbay, which
    /// counts the visit and may raise the kill flag.
    /// </summary>
    public void GoToSickbay()
    {
        Debug.Log("DEBUG: Being sent to sickbay (TURN " + GameMain.Instance.theStation.TurnsTaken + ")");
        activeWorkDialog = true;
        UIPanel newWindow = CreateOverlayPopup("WorkPopup", "WARNING: HEALTH TOO LOW", "YOUR HEALTH IS DANGEROUSLY LOW. YOU HAVE BEEN ORDERED TO SPEND THE DAY IN SICKBAY.");
        // Only direct children of the popup are searched, so the accept button must sit at the top
        // level of the WorkPopup prefab or no handler is attached.
        for (int i = 0; i < newWindow.transform.childCount; i++)
        {
            if (newWindow.transform.GetChild(i).name == "AcceptButton")
            {
                UIEventListener.Get(newWindow.transform.GetChild(i).gameObject).onClick = StartSickbay;
            }
        }
    }

    /// <summary>
    /// Closes the top window unless it is the dialog window, then decides between an away mission
    /// and a normal shift in the coroutine.
    /// </summary>
    public void GoToWork() {
        if (GameMain.Instance.windowZMgr.TopPanel () != null)
        {
            if (GameMain.Instance.windowZMgr.TopPanel().name != "DialogWindow")
            {
                GameMain.Instance.windowZMgr.ClosePanel();
            }
        }
        StartCoroutine(GoToWorkShowWindows());
    }

    /// <summary>
    /// The choice is deferred to the next fixed-update step, after the ClosePanel call in GoToWork
    /// has run.
    /// </summary>
    private IEnumerator GoToWorkShowWindows()
    {
        yield return new WaitForFixedUpdate();
        // An away mission wins once the day count reaches the scheduled gap. For example, with 3
        // days since the last mission and 3 days till the next, 3 >= 3 triggers it and the job
        // shift is skipped for that day.
        if (GameMain.Instance.theStation.DaysSinceLastAwayMission >= GameMain.Instance.theStation.DaysTillNextAwayMission)
        {
            TriggerAwayMission();
        }
        else
        {
            // The player's current job is looked up by ID so the alarm text can name it.
            Job myjob = GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID);
            TriggerJobShift(myjob);
        }
    }

    /// <summary>
    /// Declines every invitation not yet answered, for example before the day moves on. Returns
    /// true if at least one was declined, so the caller can tell whether any invite window was
    /// involved.
    /// </summary>
    public bool RejectOutstandingInvites() {
        //reject invites before updating
        bool showedWindow = false;
        foreach (CharacterEvent ce in GameMain.Instance.thePlayer.myEvents)
        {
            if (!ce.Responded)
            {
                GameMain.Instance.thePlayer.ProcessInvitation(ce.EventID, false);
                // An open invitation window is closed through the window manager so it cannot be
                // answered after the invite has been declined here.
                if (showingInvitationWindow)
                {
                    GameMain.Instance.windowZMgr.ClosePanelInvites();
                }
                showedWindow = true;
                activeInvites = false;
            }
        }
        return showedWindow;
    }

    /// <summary>
    /// Builds one invitation window for each unanswered event hosted by an NPC. Several pending
    /// invites therefore stack several windows.
    /// </summary>
    public void CheckInvites() {
        foreach (CharacterEvent ce in GameMain.Instance.thePlayer.myEvents)
        {
            if (!ce.Responded)
            {
                SocialEvent se = GameMain.Instance.events.getEvent(ce.EventID);
                // A host ID of 0 takes the else branch at the bottom, which drops the event and
                // marks it answered instead of showing it.
                if (se.HostedBy != 0)
                {
                    Activity ae = se.getActivity();
                    // Invites appear only after work has been dealt with for the day
                    // (ShouldIgnoreWork) and only while the activity's action cost does not exceed
                    // TodayActions. Otherwise the invite stays unanswered and is checked again on
                    // the next call.
                    if (GameMain.Instance.thePlayer.ShouldIgnoreWork && ae.ActionPoints <= GameMain.Instance.thePlayer.TodayActions)
                    {
                        string invitationText = "You've been invited to " + ae.GetActivityName() + " by " + GameMain.Instance.npcs.GetNPC(se.HostedBy).GetFullName() + "\nat " + GameMain.Instance.locations.getLocation(ae.LocationID).Name;
                        if (se.otherAttendees.Count > 1)
                        {
                            invitationText += "\nThere are " + se.otherAttendees.Count + " others invited.";
                        }
                        invitationText += "\n\nWould you like to accept?";
                        GameObject prefab = (GameObject)Resources.Load("Panels/EventInvitationWindow");
                        prefab = NGUITools.AddChild(mainPanel.gameObject, prefab);
                        prefab.name = "EventInvitationWindow";
                        // The labels in the prefab are matched by object name, so renaming a label
                        // in the prefab silently leaves it with its default text.
                        UILabel[] labels = prefab.GetComponentsInChildren<UILabel>();
                        NPC hostNPC = GameMain.Instance.npcs.GetNPC(se.HostedBy);
                        // The host's small portrait is drawn into the window's profile picture
                        // component.
                        GUIProfilePicture profilePicture = prefab.GetComponentInChildren<GUIProfilePicture>();
                        profilePicture.character = hostNPC;
                        profilePicture.DrawProfilePicture(GUIProfilePicture.picSizes.Small);
                        UILabel otherGuestsLabel = null;
                        foreach (UILabel label in labels)
                        {
                            switch (label.name)
                            {
                                case "HostNameLabel":
                                    label.text = hostNPC.GetFullName();
                                    break;
                                case "ActionsLabel":
                                    label.text = se.getActivity().ActionPoints.ToString();
                                    break;
                                case "EventNameLabel":
                                    label.text = se.getActivity().GetActivityName() + " (" + se.getActivity().Type + ")";
                                    break;
                                case "OtherGuestsLabel":
                                    // The guest label is only captured here and filled in after
                                    // the buttons are wired, once the attendee list has been
                                    // checked.
                                    otherGuestsLabel = label;
                                    break;
                            }
                        }
                        UIButton[] buttons = prefab.GetComponentsInChildren<UIButton>();
                        foreach (UIButton button in buttons)
                        {
                            switch (button.name)
                            {
                                case "AcceptButton":
                                    // The event ID and the owning panel travel on the button
                                    // itself, so the shared accept and reject delegates know which
                                    // invite and which window a click belongs to.
                                    button.gameObject.AddComponent<GUIAttachID>().ID = ce.EventID;
                                    button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = prefab.GetComponent<UIPanel>();
                                    UIEventListener.Get(button.gameObject).onClick = AcceptInvitationDelegate;
                                    break;
                                case "RejectButton":
                                    button.gameObject.AddComponent<GUIAttachID>().ID = ce.EventID;
                                    button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = prefab.GetComponent<UIPanel>();
                                    UIEventListener.Get(button.gameObject).onClick = RejectInvitationDelegate;
                                    break;
                            }
                        }
                        UIGrid grid = prefab.GetComponentInChildren<UIGrid>();
                        // One portrait button is added to the grid for each attendee, and the
                        // label text is cleared. An empty attendee list shows "None" instead.
                        if (se.otherAttendees.Count > 0)
                        {
                            otherGuestsLabel.text = string.Empty;
                            foreach (int otherAttendee in se.otherAttendees)
                            {
                                // Attendee IDs of 0 are skipped, so no portrait is created for
                                // them.
                                if (otherAttendee != 0)
                                {
                                    NPC currentChar = GameMain.Instance.npcs.GetNPC(otherAttendee);
                                    GameObject otherProfiles = (GameObject)Resources.Load("Panels/Components/RelationshipButton");
                                    otherProfiles = NGUITools.AddChild(grid.gameObject, otherProfiles);
                                    GUIProfilePicture activityProfile = otherProfiles.GetComponent<GUIProfilePicture>();
                                    activityProfile.character = currentChar;
                                    activityProfile.DrawProfilePicture(GUIProfilePicture.picSizes.Small);
                                }
                            }
                        } 
                        else
                        {
                            otherGuestsLabel.text = "None";
                        }
                        // The short cue plays on every invite. The longer cue and the tutorial
                        // step play only the first time, while contextual tutorials are on.
                        GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.eventInvitationReceivedShort);
                        GameMain.Instance.windowZMgr.AddPanel(prefab.GetComponent<UIPanel>(), true);
                        showingInvitationWindow = true;
                        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.receivedEventInvitation)
                        {
                            GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.eventInvitationReceived);
                            GameMain.Instance.tutorialController.ShowStep_receivedEventInvitation();
                        }

                        // Stamps the current turn as the last turn an invite was received.
                        // Romantic activities also stamp a separate romantic-invite turn.
                        GameMain.Instance.theStation.Turn_InviteReceived = GameMain.Instance.theStation.TurnsTaken;
                        if (se.getActivity().isRomantic)
                        {
                            GameMain.Instance.theStation.Turn_RomanticInviteReceived = GameMain.Instance.theStation.TurnsTaken;
                        }
                    }
                }
                else
                {
                    // Events with no host are removed from the global list and marked answered, so
                    // later passes skip them.
                    GameMain.Instance.events.Events.Remove(se);
                    ce.Responded = true;
                }
            }
        }
    }

    /// <summary>
    /// Accepts only if CheckPlayerAction approves the activity's action cost. If it refuses,
    /// nothing changes and the invitation window stays open.
    /// </summary>
    private void AcceptInvitationDelegate(GameObject go) {
        int eventID = go.GetComponent<GUIAttachID>().ID;
        
        SocialEvent se = GameMain.Instance.events.getEvent(eventID);
        if (GameMain.Instance.CheckPlayerAction(se.getActivity().ActionPoints, true))
        {
            showingInvitationWindow = false;
            activeInvites = false;
            GameMain.Instance.thePlayer.ProcessInvitation(eventID, true);
            GameMain.Instance.windowZMgr.ClosePanel(go.GetComponent<GUIAttachCloseTarget>().closePanel);
            // After the invite is processed, its own panel is closed and then every other window
            // too.
            CloseEverything();
            GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.eventInvitationAccepted);
            // Immediate events are resolved at once through the activities GUI instead of waiting
            // for a later check.
            if (se.Immediate)
            {
                GameMain.Instance.theSpacebookGUI.GetComponent<GUIActivities>().CheckActivityResponses(se);
            }
        }
    }
    /// <summary>
    /// Rejection has no action-point check: the invite is always processed as declined and its
    /// window closed.
    /// </summary>
    private void RejectInvitationDelegate(GameObject go) {
        int eventID = go.GetComponent<GUIAttachID>().ID;
        showingInvitationWindow = false;
        activeInvites = false;
        GameMain.Instance.thePlayer.ProcessInvitation(eventID, false);
        GameMain.Instance.windowZMgr.ClosePanel(go.GetComponent<GUIAttachCloseTarget>().closePanel);
        GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.eventInvitationRejected);
    }

    /// <summary>
    /// Plays the alarm, shows the tutorial step the first time, and queues the work popup.
    /// StartJobShift runs only when accept is clicked.
    /// </summary>
    public void TriggerJobShift (Job myjob) {
        AudioSource windowAlarm = GameObject.Find("ScifiAlarm").GetComponent<AudioSource>();
                windowAlarm.Play();
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.reachedTimeForWork)
        {
            GameMain.Instance.tutorialController.ShowStep_reachedTimeForWork();
        }
        activeWorkDialog = true;
        // UnityEngine's integer Random.Range excludes the upper bound, so VO is 0 or 1. This picks
        // timeForWork1 or the enum member right after it, and the member's name locates the voice
        // AudioSource object.
        int VO = Random.Range(0,2);
        AudioSource windowVO =  GameObject.Find(((VOManager.VOFiles)((int)VOManager.VOFiles.timeForWork1+VO)).ToString()).GetComponent<AudioSource>();
        // The popup text is upper-cased as a whole, so the job name also appears in capitals
        // inside the colour tag.
        UIPanel newWindow = CreateQueuedOverlayPopup("WorkPopup", "AUTOMATED WORK ALARM", ("GOOD MORNING, VALUED EMPLOYEE [INSERT NAME].\n It is time for your shift as a \n[00CD00][" + myjob.Name + "]").ToUpper(), false, windowVO);
        for (int i = 0; i< newWindow.transform.childCount;i++)
        {
            if (newWindow.transform.GetChild(i).name == "AcceptButton")
            {
                UIEventListener.Get(newWindow.transform.GetChild(i).gameObject).onClick = StartJobShift;
            }
        }
    }

    /// <summary>
    /// Unlike TriggerAwayMission, this does not record the away-mission turn or reschedule the next
    /// mission, and its accept button leads to StartDeathMission.
    /// </summary>
    public void TriggerDeathMission()
    {
        activeWorkDialog = true;
        AudioSource windowAlarm = GameObject.Find("EndWorkBad").GetComponent<AudioSource>();
                windowAlarm.Play();
        int VO = Random.Range(0,2);
        AudioSource windowVO =  GameObject.Find(((VOManager.VOFiles)((int)VOManager.VOFiles.awayMission1+VO)).ToString()).GetComponent<AudioSource>();
        UIPanel newWindow = CreateQueuedOverlayPopup("WorkPopup", "SPECIAL AWAY MISSION", "AS YOU HAVE BEEN FEELING SO REGULARLY UNWELL LATELY, THE HOLODOCTOR RECOMMENDS SOME OFF-STATION TIME.", false, windowVO);
        for (int i = 0; i< newWindow.transform.childCount;i++)
        {
            if (newWindow.transform.GetChild(i).name == "AcceptButton")
            {
                UIEventListener.Get(newWindow.transform.GetChild(i).gameObject).onClick = StartDeathMission;
            }
        }
    }

    public void TriggerAwayMission()
    {
        Debug.Log("DEBUG: An away mission has been triggered. (Turn " + GameMain.Instance.theStation.TurnsTaken + ")");
        activeWorkDialog = true;
        // The turn is stamped and the next mission scheduled before the popup appears, so the day
        // counters GoToWorkShowWindows compares are already updated while the player reads it.
        GameMain.Instance.theStation.Turn_AwayMission = GameMain.Instance.theStation.TurnsTaken;
        GameMain.Instance.theStation.SetNextAwayMission();
        AudioSource windowAlarm = GameObject.Find("EndWorkBad").GetComponent<AudioSource>();
        windowAlarm.Play();
        // Same 0-or-1 choice as in TriggerJobShift, here between awayMission1 and the enum member
        // that follows it.
        int VO = Random.Range(0, 2);
        AudioSource windowVO = GameObject.Find(((VOManager.VOFiles)((int)VOManager.VOFiles.awayMission1 + VO)).ToString()).GetComponent<AudioSource>();
        UIPanel newWindow = CreateQueuedOverlayPopup("WorkPopup", "AWAY MISSION", "YOU HAVE BEEN RANDOMLY SELECTED TO JOIN ONE OF TWO TEAMS ON AN AWAY MISSION. THIS IS COMPULSORY.", false, windowVO);
        for (int i = 0; i < newWindow.transform.childCount; i++)
        {
            if (newWindow.transform.GetChild(i).name == "AcceptButton")
            {
                UIEventListener.Get(newWindow.transform.GetChild(i).gameObject).onClick = StartAwayMission;
            }
        }
    }    
    
    /// <summary>
    /// Posts the finished shift to Spacebook only when the job has at least one completed
    /// description. The story check runs in either case.
    /// </summary>
    public void UpdateJobShiftSpacebook() {
		Job myjob = GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID);
		if (myjob.CompletedDescription.Count>0)
		{
            // The entry is added to the Spacebook data first and then written to the Spacebook
            // GUI.
            SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(0, 0, -1, Spacebook.statusCategories.none, "Job", myjob.JobID);
            GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
		}

        GameMain.Instance.storyWatcher.Check();
    }

    //STARTS A JOB SHIFT. ONLY GOOD FOR IN GAME TIME.
    public void StartJobShift(GameObject go) {

        // Marked before the item check, so a shift missed for lack of the item still counts as
        // handled, and CheckInvites may then show invitations.
        GameMain.Instance.thePlayer.ShouldIgnoreWork = true;
        activeWorkDialog = false;
        CloseEverything();
        Job myjob = GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID);

        // A RequiredItem of -1 or lower means the job needs no item and goes straight to the work
        // screen.
        if (myjob.RequiredItem > -1) //needs an item
        {
            if (GameMain.Instance.thePlayer.CheckAssetOwnership(myjob.RequiredItem))
            {
                GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.commencingWork);
                GameMain.Instance.screenWorkGUI.StartScreen();
            }
            else //doesn't own item
            {
                // Without the item the work screen never opens, and the relationship with the
                // job's boss drops by 30 with the reason "Skipped work.".
                CreateOverlayPopup("JOB NOTICE", "DUE TO SHORTAGES, YOU NEED TO BRING YOUR OWN " + GameMain.Instance.shopAssets.getAsset(myjob.RequiredItem).Name.ToUpper() + ". PLEASE REQUEST ONE FROM THE S.H.O.P. FOR USE FROM NOW ON. \nYOU WILL MISS YOUR JOB SHIFT ON THIS OCCASION.");
                Relationship o_with_m = GameMain.Instance.relationships.GetRelationship(0, GameMain.Instance.thePlayer.myJob.BossID());
                o_with_m.AdjustStrength(-30, "Skipped work.");
            }
        }
        else //doesn't need an item
        {
            GameMain.Instance.screenWorkGUI.StartScreen(); //go to work screen
        }
    }

    //STARTS AWAY MISSION. NOT GOOD FOR TIME.
    public void StartAwayMission(GameObject go)
    {
        // Like StartJobShift, this marks work as handled before the away-mission screen is set up.
        GameMain.Instance.thePlayer.ShouldIgnoreWork = true;
        activeWorkDialog = false;
        CloseEverything();
        GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.awayMissionCommencing);
        Debug.Log("DEBUG: Closing everything to prepare for away mission.");
        GameMain.Instance.screenAwayMissionGUI.SetupScreenAndAwayMission(false);
    }

    //STARTS THE DEATH AWAY MISSION. NOT GOOD FOR TIME.
    public void StartDeathMission(GameObject go)
    {
        GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.awayMissionCommencing);
        activeWorkDialog = false;
        CloseEverything();
        GameMain.Instance.screenAwayMissionGUI.SetupScreenAndAwayMission(true);
    }

    //STARTS A DAY IN SICKBAY.
    private void StartSickbay(GameObject go)
    {
        activeWorkDialog = false;
        //adding death flag just in case some jerk manages to find a way to repeat indefinitely.
        GameMain.Instance.theStation.TimesSickbay++;
        if (GameMain.Instance.theStation.TimesSickbay >= 3 && GameMain.Instance.theStation.Turn_Sickbay + 5 < GameMain.Instance.theStation.TurnsTaken)
        {
            GameMain.Instance.theStation.KILLFLAG = true;
        }
        CloseEverything();
        GameMain.Instance.screenSickbayGUI.StartScreen();
    }

    //display's the new and completed aspirations.
    public UIPanel DisplayAspirationChangeAlert(List<CharacterAspiration> oldAsp, List<CharacterAspiration> newAsp)
    {

        // The fanfare plays on every call, even when no window follows.
        AudioSource windowAlarm = GameObject.Find("Triumph2").GetComponent<AudioSource>();
                windowAlarm.Play();

        string body = string.Empty;
        // Each completed aspiration is looked up by ID for its title and description, giving one
        // blank-line-separated line per entry.
        if (oldAsp != null)
        {
            foreach (CharacterAspiration cas in oldAsp)
            {
                Aspiration asp = GameMain.Instance.aspirations.GetAspiration(cas.ID);
                string type = cas.GetTypeText();
                body += "\nCOMPLETED ASPIRATION: " + asp.Title.ToUpper() + " (" + asp.DescriptionText + " " + type + ")\n";
            }
        }
        // The heading is singular for one new aspiration and plural for more. Each new aspiration
        // then adds one line with its title, description and type.
        if (newAsp != null && newAsp.Count > 0)
        {
            if (newAsp.Count > 1)
            {
                body += "YOU HAVE NEW ASPIRATIONS!\n";
            }
            else
            {
                body += "YOU HAVE A NEW ASPIRATION!\n";
            }
            foreach (CharacterAspiration cas in newAsp)
            {
                body += cas.Title + " (" + cas.DescriptionText + " " + cas.GetTypeText() + ")\n";
            }
        }
        // A window is created and returned only when there are new aspirations. With only
        // completed ones, the text is built but null is returned and nothing is shown.
        if (newAsp != null && newAsp.Count > 0)
        {
            AudioSource windowVO = GameObject.Find(VOManager.VOFiles.newAspirationMultiple.ToString()).GetComponent<AudioSource>();
            UIPanel thewindow = GameMain.Instance.guiController.windows.CreateOverlayPopup("NEW ASPIRATION", body, false, windowVO);
            // The aspirations display is refreshed after the popup is created so it shows the new
            // list.
            GameMain.Instance.aspirationsMgr.RefreshDisplay();
            return thewindow;
        }
        return null;
    }

    //refreshes the career panel if it is open.
    public void UpdateJobPanel()
    {
        // GameObject.Find returns only active objects, so the career panel is repopulated only
        // while it is open.
        if (GameObject.Find("Career Panel"))
        {
            GameMain.Instance.m_guiControllerObj.GetComponent<GUICareer>().PopulateCareerPanel();
        }
    }

    //interrupts the game and announces the increase of a skill level
    public bool SkillsLevelUpInterrupt(List<CharacterSkill> skills)
    {
        // Lists one line per skill after the prefix. For example, two skills give "Increased
        // skill: X to level 3\nY to level 2\n". An empty list shows the prefix alone.
        string alertBody = "Increased skill: ";
        for (int i = 0; i < skills.Count; i++)
        {
            alertBody += GameMain.Instance.skills.SkillName(skills[i].SkillID) + " to level " + skills[i].SkillLevel + "\n";
        }
        GameMain.Instance.guiController.windows.CreateNoticePopup(alertBody);
        // Always returns true, the same as JobLevelUpInterrupt.
        return true;
    }

    //interrupts the game and announces max level job rank
    public bool JobLevelUpInterrupt()
    {
        // The job name comes from the player's current job ID.
        GameMain.Instance.guiController.windows.CreateNoticePopup("You are now a master " + GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID).Name + ". Congratulations!");
        AudioSource windowAlarm = GameObject.Find("Triumph3").GetComponent<AudioSource>();
                windowAlarm.Play();
        return true;
    }
    
    //interrupts the game with a popup asking player if they want to buy more actions with currency when out of actions for the day
    public void BuyActionsNotice()
    {
        // Same popup wiring as NotEnoughActionsNotice. Only this one plays a sound.
        AudioSource windowAlarm = GameObject.Find("Triumph1").GetComponent<AudioSource>();
                windowAlarm.Play();
        // The final true is passed on to the inherited CreateOverlayPopup.
        UIPanel newWindow = CreateOverlayPopup("OUT OF ACTIONS", "You are out of actions for today. Additional actions may be purchased using KarmaCreds. Would you like to purchase additional actions?",true);
        for (int i = 0; i < newWindow.transform.childCount; i++)
        {
            Transform t = newWindow.transform.GetChild(i);
            if (t.gameObject.name == "AcceptButton")
            {
                UIEventListener.Get(t.gameObject).onClick = BuyMoreActions;
            }
        }
    }

    //interrupts the game with a popup asking player if they want to buy more actions with currency- this is if action is called without enough points.
    public void NotEnoughActionsNotice()
    {
        // Accepting leads to the same purchase window as BuyActionsNotice.
        UIPanel newWindow = CreateOverlayPopup("NOT ENOUGH ACTIONS", "Sorry, you don't have enough actions for this. Sleep is recommended.\nOr, additional actions may be purchased using KarmaCreds. Would you like to purchase additional actions?",true);
        for (int i = 0; i < newWindow.transform.childCount; i++)
        {
            Transform t = newWindow.transform.GetChild(i);
            if (t.gameObject.name == "AcceptButton")
            {
                UIEventListener.Get(t.gameObject).onClick = BuyMoreActions;
            }
        }
    }

    //this spawns the Buy More Actions window
    public void BuyMoreActions(GameObject g)
    {
        // Every open window is closed before the purchase panel is added, so the purchase panel
        // becomes the only window.
        CloseEverything();
        GameObject prefab = (GameObject)Resources.Load("Panels/BuyMoreActions");
        prefab = NGUITools.AddChild(mainPanel.gameObject, prefab);
        // The new panel is named "PopupWindow", so window-manager code that looks up that name
        // treats it like the other popups.
        prefab.name = "PopupWindow";
        GameMain.Instance.windowZMgr.AddPanel(prefab.GetComponent<UIPanel>());
        // Passing true also returns inactive buttons, so the buttons are wired even if some start
        // hidden.
        UIButton[] buttons = prefab.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton b in buttons)
        {
            if (b.name == "Button1")
            {
                // Prices are derived from ExtraActionCost. At a cost of 5 per action, this button
                // reads 20 KarmaCreds, and Buy4Actions charges the same 5 * 4.
                b.GetComponentInChildren<UILabel>().text = "BUY 4 EXTRA ACTIONS [" + GameMain.Instance.thePlayer.ExtraActionCost*4 + " KARMACREDS]";
                UIEventListener.Get(b.gameObject).onClick = Buy4Actions;
            }
            else if (b.name == "Button2")
            {
                b.GetComponentInChildren<UILabel>().text = "BUY 2 EXTRA ACTIONS [" + GameMain.Instance.thePlayer.ExtraActionCost*2 + " KARMACREDS]";
                UIEventListener.Get(b.gameObject).onClick = Buy2Actions;
            }
            else if (b.name == "Button3")
            {                
                // The panel is attached as the close target so closeZWindow closes this purchase
                // window when the cancel button is clicked.
                b.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = prefab.GetComponent<UIPanel>();
                UIEventListener.Get(b.gameObject).onClick = closeZWindow;
            }
        }
    }

    //purchases the extra action points in buy more actions via currency
    public void Buy2Actions(GameObject g)
    {
        // Charges twice the per-action cost. If CheckKarmaCredsPurchase refuses, nothing is bought
        // and the window stays open.
        int cost = GameMain.Instance.thePlayer.ExtraActionCost*2;
        if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(cost))
        {
            GameMain.Instance.thePlayer.BuyActions(2,cost);
            CloseEverything();
        }
    }
    
    //purchases the extra action points in buy more actions via currency
    public void Buy4Actions(GameObject g)
    {
        // Charges four times the per-action cost. If CheckKarmaCredsPurchase refuses, nothing is
        // bought and the window stays open.
        int cost = GameMain.Instance.thePlayer.ExtraActionCost*4;
        if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(cost))
        {
            GameMain.Instance.thePlayer.BuyActions(4,cost);
            CloseEverything();
        }
    }

    /// <summary>
    /// Handles a click on a job's apply button. The target job ID is on the button's GUIAttachID.
    /// The whole attempt runs only if CheckPlayerAction approves one action.
    /// </summary>
    public void ApplyForPromotionDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction(1, false))
        {
            CloseTopWindow();
            int id = go.GetComponent<GUIAttachID>().ID;
            bool success = false;
            Job promotedJob = GameMain.Instance.jobs.getJob(id);
            // success starts true only if the job ranks above the player's current CareerRank. The
            // denial cases below clear it, so only outcomes 1 and 3 can keep it.
            if (promotedJob.Rank > GameMain.Instance.thePlayer.CareerRank)
            { success = true; }
            // The numeric outcome picks the message and sound. Outcomes 0, 2, 4, 5 and 6 are
            // denials, and 1 and 3 are acceptances. Any other value shows no notice and plays no
            // cue, but leaves success as it was.
            int outcome = GameMain.Instance.thePlayer.ApplyForPromotion(id);
            // The manager is the boss of the job applied for, so the messages name that job's
            // hiring manager.
            NPC manager = GameMain.Instance.npcs.GetNPC(GameMain.Instance.stationJobRecords.GetBossofJob(id));
            AudioSource windowCue = null;

            switch (outcome)
            {
                case 0:
                    windowCue = GameObject.Find("Spacebook").GetComponent<AudioSource>();
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionDenied);
                    CreateNoticePopup("Promotion denied. The employee is reminded that " + manager.GetFullName() + " hates you.");
                    success = false;
                    break;
                case 1:
                    windowCue = GameObject.Find("Triumph3").GetComponent<AudioSource>();
                    CreateNoticePopup("It doesn't matter to Hiring Manager " + manager.GetFullName() + " whether or not you meet all the requirements, they give you the promotion anyway! Congratulations.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionAccepted);
                    break;
                case 2:
                    windowCue = GameObject.Find("Triumph1").GetComponent<AudioSource>();
                    CreateNoticePopup("Promotion denied. You do not fulfill the job requirements that Hiring Manager " + manager.GetFullName() + " is looking for.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionDenied);
                    success = false;
                    break;
                case 3:
                    windowCue = GameObject.Find("Triumph4").GetComponent<AudioSource>();
                    CreateNoticePopup("After reviewing your application, it was accepted by " + manager.GetFullName() + ". Congratulations, employee.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionAccepted);
                    break;
                case 4:
                    windowCue = GameObject.Find("Triumph1").GetComponent<AudioSource>();
                    CreateNoticePopup("Promotion denied. Hiring Manager " + manager.GetFullName() + " doesn't think " + GameMain.Instance.thePlayer.SpeciesLabel + " like you would be suited for the job.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionDenied);
                    success = false;
                    break;
                case 5:
                    windowCue = GameObject.Find("Triumph1").GetComponent<AudioSource>();
                    CreateNoticePopup("Promotion denied. Hiring Manager " + manager.GetFullName() + " was offended by your apparent social climbing.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionDenied);
                    success = false;
                    break;
                case 6:
                    windowCue = GameObject.Find("Triumph1").GetComponent<AudioSource>();
                    CreateNoticePopup("Promotion denied. Hiring Manager " + manager.GetFullName() + " likes you, but needs to display at least one fulfilled skill/rank/interest requirement in the Federation records.");
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.promotionDenied);
                    success = false;
                    break;
            }
            if (windowCue != null) { windowCue.Play(); }
            // The rank popup reads CareerRank and TotalRank after ApplyForPromotion has run, so it
            // shows the values left by the application.
            if (success == true)
            {
                AudioSource windowAlarm = GameObject.Find(VOManager.VOFiles.increasedCareerRank.ToString()).GetComponent<AudioSource>();
                GameMain.Instance.guiController.windows.CreateOverlayPopup("YOUR CAREER RANK HAS INCREASED!", "NEW CAREER RANK: " + GameMain.Instance.thePlayer.CareerRank + "\nYOUR TOTAL RANK IS NOW " + GameMain.Instance.thePlayer.TotalRank + "\nPLEASE CHECK THE S.H.O.P. AND SPACEBOOK EVENTS FOR NEW ITEMS.", false, windowAlarm);
            }
            // The career panel is repopulated only if it is open, like UpdateJobPanel.
            if (GameObject.Find("Career Panel"))
            {
                GameMain.Instance.guiController.gameObject.GetComponent<GUICareer>().PopulateCareerPanel();
            }
            // The action is recorded only after a check that passed, whatever the outcome of the
            // application.
            GameMain.Instance.DoPlayerAction();
        }

    }
}
