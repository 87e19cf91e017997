/*
 * Runs the game's tutorial in two phases. PreTutorialSetUp loads tutorial data from an XML file
 * under streaming assets, creates the tutorial NPCs on a first run, and reopens the window for the
 * saved pre-tutorial step. Each accept click goes to PreTutorialNextStep, which does that step's
 * work, stores the new step and shows the next window, until the aspiration alert's button
 * finishes the pre-tutorial. After that, game code calls the ShowStep_ methods: each sets its flag
 * in playerTutorialProgress and asks ContextualTutorialDisplayBox for a hint bubble, and sometimes
 * an animated arrow, picked by Action. Shown hints are tracked through tutorialLatestPanel and
 * through objects named TutorialHint and TutorialArrow, which the close and hide handlers destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Keeps one tutorial data set and the Astra NPC id for the session; tutorialLatestPanel is
/// overwritten by every popup or bubble, so the close and hide handlers only act on the newest one.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// / Defines the 'Action' events that trigger a tutorial box to popup.
    /// /
    public enum Action
    {
        /// <summary>
        /// Each value is passed to getContextualItem by the ShowStep_ method of the same name and
        /// mirrors a flag of that name in playerTutorialProgress, so a new value needs a flag, a
        /// ShowStep_ method and an entry in the data.
        /// </summary>
        attributesChanged,
        clickedPostTimeline,
        clickedUpdateStatus,
        clickedUpdateStatusNPC,
        gainedCharisma,
        gainedCredits,
        levelledCharisma,
        levelledSkill,
        likedAStatus,
        likedOwnStatus,
        npcsJealous,
        npcsJealousWarning,
        openedAspirations,
        openedCareerTree,
        openedCareerWindow,
        openedCheckIns,
        openedEventsInvite,
        openedEventsList,
        openedEventPage,
        openedEventsMain,
        openedFriends,
        openedInterests,
        openedInventory,
        openedMessageCompose,
        openedMutualFriendsWindow,
        openedNotifications,
        openedPersonalLog,
        openedProfilePlayer,
        openedProfileNPCHigherRank,
        openedProfileNPCSameRank,
        openedProfileNPCLowerRank,
        openedSHOP,
        openedSkills,
        postedToTimeline,
        reachedOutOfActions,
        reachedTimeForWork,
        receivedALike,
        receivedATag,
        receivedEventInvitation,
        receivedFriendRequest,
        receivedMessage,
        receivedRelationshipRequest,
        receivedRemovedFromSpacebook,
        replacedAspiration,
        sentFriendRequest,
        sentMessage,
        sentRelationshipRequest,
        sentRemovedFromSpacebook,
        showHunger,
        storyActivated,
        updatedStatus
    }

    public UIPanel tutorialLatestPanel;          //Reference to the UIPanel of the newest tutorial box or arrow panel.

    /// <summary>
    /// Null until PreTutorialSetUp runs, and ContextualTutorialDisplayBox shows nothing while it is
    /// null, so no hint can appear before that method has been called.
    /// </summary>
    private TutorialContainer tutorialData;      //List of tutorial data that is read from the file on start.

    /// <summary>
    /// Set to true once the final pre-tutorial window has been opened from the aspiration alert.
    /// </summary>
    private bool pretutorialstage2triggered;

    private static Dictionary<string, int> fx;
    private static Dictionary<string, int> fy;

    /// <summary>
    /// Id of the Astra NPC, or -1 until PreTutorialSetUp creates it or finds it on a resumed game;
    /// step 1 sends a friend request from this id and step 2 aims an aspiration at it.
    /// </summary>
    public int astraID = -1;

    /// 
    /// PRE-TUTORIAL
    /// 

    private int CreateAstra()
    {
        // Builds the named NPC through npcUtilities and returns only its id, which the caller
        // stores in astraID.
        NPC npc = GameMain.Instance.npcUtilities.CreateSpecificNPC("Astra", 1, -1, 1);
        return npc.ID;
    }

    /// <summary>
    /// Creates the NPC used for the player's romantic aspiration, takes its interest rating and
    /// species from the player, records a relationship for it, and returns its id, which is saved
    /// as romanticInterest.
    /// </summary>
    private int CreateRomanticAspiration()
    {
        // Stays 0 when InterestedIn matches none of the three cases, for example -1, which
        // PreTutorialNextStep handles as its own case.
        float interestRating = 0;

        switch(GameMain.Instance.thePlayer.InterestedIn)
        {
            case 0:
                // Integer Random.Range excludes its upper bound, so this gives 0 or 1 with equal
                // chance, which is then stored as 0f or 1f.
                int rating = UnityEngine.Random.Range(0, 2); //Bi-sexual.
                interestRating = (float)rating;
                break;
            case 1:
                interestRating = 0; //Gay.
                break;
            case 2:
                interestRating = 1; //Straight.
                break;
        }

        // Copies the player's species, which the check below replaces with Human for Tigerfolk and
        // Horsefolk players.
        int species = GameMain.Instance.thePlayer.SpeciesID;

        if (GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Tigerfolk || GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Horsefolk)
            species = (int)Character.SpeciesType.Human; //Human.

        NPC npc = GameMain.Instance.npcUtilities.CreateSpecificNPC(null, interestRating, species, 1);
        // These assignments run after CreateSpecificNPC returns, so they replace whatever the
        // generator chose for this NPC.
        npc.InterestedIn = 0;
        npc.fixedAttribute.Attrib = Character.FixedAttribIndex.Fickleness;
        npc.Age = 25;
        GameMain.Instance.relationships.AddRelationship(0, npc.ID, true, true);

        return npc.ID;
    }

    /// <summary>
    /// The only place tutorialData is assigned, so it must run before any other method here. If the
    /// XML file is missing, tutorialData stays a new, unloaded container.
    /// </summary>
    public void PreTutorialSetUp()
    {
        // Path.Combine joins the streaming-assets root with the relative path, giving a file
        // System/Tutorial.xml under that folder.
        string folder = System.IO.Path.Combine(Application.streamingAssetsPath, "System/Tutorial.xml");

        tutorialData = new TutorialContainer();

        if (File.Exists(folder))
        {
            tutorialData = tutorialData.Load(folder);
        }

        // The pre-tutorial runs only when it is unfinished and the main camera is enabled; in any
        // other case only the data is loaded.
        if (!GameMain.Instance.playerTutorialProgress.preTutorialFinished && GameMain.Instance.mainCam.enabled)
        {
            GameMain.Instance.stationAgent.AIUpdate();
            StartCoroutine(GameMain.Instance.TickNPCActions());

            // -1 marks a save that has never started the pre-tutorial. Both NPCs are created, step
            // 0 is stored and the game is saved at once, so a reload takes the else branch and
            // looks Astra up instead of creating another one.
            if (GameMain.Instance.playerTutorialProgress.preTutorialStep == -1)
            {
                astraID = CreateAstra();
                GameMain.Instance.playerTutorialProgress.romanticInterest = CreateRomanticAspiration();

                GameMain.Instance.playerTutorialProgress.preTutorialStep = 0;
                GameMain.Instance.SaveGame();
                
            }
            else
            {

                // On a resumed game astraID comes from matching first name Astra with an empty
                // last name. If several NPCs match, the last one in the list wins; if none
                // matches, the id stays -1.
                foreach (var NPC in GameMain.Instance.npcs.NPCs)
                {
                    if (NPC.FirstName == "Astra" && NPC.LastName == string.Empty)
                        astraID = NPC.ID;
                }
            }

            // Steps 0 to 2 reopen their window. A fresh game has already been moved from -1 to 0
            // above, so it shows step 0, and higher steps show nothing.
            if (GameMain.Instance.playerTutorialProgress.preTutorialStep <= 2)
            {
                PreTutorialDisplayStepWindow(GameMain.Instance.playerTutorialProgress.preTutorialStep);
            }
        }
    }

    /// 
    /// PRE-TUTORIAL
    /// 


    public void PreTutorialNextStep(GameObject go)
    {
        // Handler for the accept button. It works out the next step from the saved one, closes the
        // current window, runs that step's work, then saves the new step.
        int tutorialStep = GameMain.Instance.playerTutorialProgress.preTutorialStep + 1;

        // The window manager closes its panel before any new window is created, so this call
        // cannot close the popup that follows.
        GameMain.Instance.windowZMgr.ClosePanel();

        switch (tutorialStep)
        {
            case 1:
                // Step 1: Astra sends the friend request, and notifications are refreshed only
                // when SendFriendRequest returns true.
                if (GameMain.Instance.spacebook.SendFriendRequest(astraID, 0))
                    GameMain.Instance.theSpacebookGUI.UpdateNotifications();
                break;
            case 2:
                // Step 2 builds the list shown in the alert. It holds the Astra aspiration, then
                // the romantic or a generated one depending on InterestedIn, then one more
                // generated one, which makes three entries when InterestedIn is -1 or higher. Only
                // the two fixed aspirations are added to myAspirations here.
                List<CharacterAspiration> aspirations = new List<CharacterAspiration>();

                CharacterAspiration aspiration = new CharacterAspiration();
                aspiration.ID = 100; //Aspiration to be friends with Astra.
                aspiration.Target = astraID;
                GameMain.Instance.thePlayer.myAspirations.Add(aspiration);
                aspirations.Add(aspiration);

                if (GameMain.Instance.thePlayer.InterestedIn > -1)
                {
                    aspiration = new CharacterAspiration();
                    aspiration.ID = 2; //Aspiration to be in a relationship with an NPC.
                    aspiration.Target = GameMain.Instance.playerTutorialProgress.romanticInterest;
                    GameMain.Instance.thePlayer.myAspirations.Add(aspiration);
                    aspirations.Add(aspiration);
                }
                else if (GameMain.Instance.thePlayer.InterestedIn == -1)
                {
                    aspiration = GameMain.Instance.thePlayer.GenerateAspiration(false);
                    aspirations.Add(aspiration);
                }

                aspiration = GameMain.Instance.thePlayer.GenerateAspiration(false);
                aspirations.Add(aspiration);

                // The alert is tagged Tutorial, and the first UIImageButton found among its
                // children is wired to triggerPreStepShowNotifications, so dismissing the alert
                // ends the pre-tutorial.
                UIPanel aspirationPanel = GameMain.Instance.playerActions.DisplayAspirationChangeAlert(null, aspirations);
                aspirationPanel.gameObject.tag = "Tutorial";
                UIEventListener.Get(aspirationPanel.GetComponentInChildren<UIImageButton>().gameObject).onClick = triggerPreStepShowNotifications;
                break;
        }
        // Stored even when no window follows, so step 2 is saved while the aspiration alert is
        // still open.
        GameMain.Instance.playerTutorialProgress.preTutorialStep = tutorialStep;

        // Only step 1 shows its window here. Step 2 waits for the aspiration alert's button.
        if (tutorialStep < 2)
        {
            PreTutorialDisplayStepWindow(tutorialStep);
        }
    }

    /// <summary>
    /// Closes the aspiration alert, shows pre-tutorial step 2 as a final window, and sets
    /// preTutorialFinished so that PreTutorialSetUp skips the pre-tutorial on later runs.
    /// </summary>
    private void triggerPreStepShowNotifications(GameObject go)
    {
        GameMain.Instance.guiController.windows.closeZWindow(go);
        PreTutorialDisplayStepWindow(2);
        pretutorialstage2triggered = true;
        GameMain.Instance.playerTutorialProgress.preTutorialFinished = true;
        Debug.Log("Pre-tutorial is over.");
    }

    private void PreTutorialDisplayStepWindow(int stage)
    {
        // GameObject.Find returns at most one object, so each call removes no more than one arrow
        // named TutorialArrow.
        Destroy(GameObject.Find("TutorialArrow"));

        // The shown stage becomes the saved step; this is how triggerPreStepShowNotifications
        // records step 2.
        GameMain.Instance.playerTutorialProgress.preTutorialStep = stage;
        TutorialItem tutData = tutorialData.getPreItem(stage);

        // Type picks the display. Popup opens a queued overlay window whose accept button leads to
        // the next step, Bubble reuses or creates the TutorialHint panel, and any other value
        // shows nothing.
        if (tutData.Type == "Popup")
        {
            Destroy(GameObject.Find("TutorialHint"));
            Destroy(GameObject.Find("TutorialArrow"));

            AudioSource voAudio = null;

            // VOFilePath is used as the name of a scene GameObject that carries an AudioSource,
            // not as a file path, and it is looked up only when the value is non-empty.
            if (tutData.VOFilePath != null && tutData.VOFilePath != string.Empty)
            {
                voAudio = GameObject.Find(tutData.VOFilePath).GetComponent<AudioSource>();
            }

            tutorialLatestPanel = GameMain.Instance.guiController.windows.CreateQueuedOverlayPopup(tutData.BoxTitle, tutData.BoxText, false, voAudio, "Tutorial");

            UIImageButton[] acceptButton = tutorialLatestPanel.GetComponentsInChildren<UIImageButton>(true);
            // The true argument makes GetComponentsInChildren include inactive children, so a
            // hidden button named AcceptButton is wired to PreTutorialNextStep as well.
            foreach (UIImageButton button in acceptButton)
            {
                if (button.name == "AcceptButton")
                    UIEventListener.Get(button.gameObject).onClick = PreTutorialNextStep;
            }
        }
        else if (tutData.Type == "Bubble")
        {
            // Reusing an existing TutorialHint keeps a single bubble on screen. The prefab is
            // loaded from Resources and parented under the main panel only when no such object
            // exists.
            if (GameObject.Find("TutorialHint"))
            {
                tutorialLatestPanel = GameObject.Find("TutorialHint").GetComponent<UIPanel>();
            }
            else
            {
                GameObject buttons = (GameObject)Resources.Load("Panels/Components/TutorialHint");
                buttons = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, buttons);
                buttons.name = "TutorialHint";
                tutorialLatestPanel = buttons.GetComponent<UIPanel>();
            }

            // ScreenPos is applied as a local position relative to the bubble's parent.
            tutorialLatestPanel.transform.localPosition = tutData.ScreenPos;

            UILabel[] labels = tutorialLatestPanel.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < labels.Length; i++)
            {
                // Only labels named TextLabel receive text; bubbles do not use BoxTitle.
                if (labels[i].name == "TextLabel")
                {
                    labels[i].text = tutData.BoxText;
                }
            }

            UIButton[] buttonChildren = tutorialLatestPanel.GetComponentsInChildren<UIButton>();

            for (int i = 0; i < buttonChildren.Length; i++)
            {
                // CloseButton removes just this bubble and its arrow, while HideHelpButton also
                // turns contextual hints off.
                if (buttonChildren[i].name == "CloseButton")
                {
                    UIEventListener.Get(buttonChildren[i].gameObject).onClick = closeTutorialWindow;
                }
                else if (buttonChildren[i].name == "HideHelpButton")
                {
                    UIEventListener.Get(buttonChildren[i].gameObject).onClick = hideTutorial;
                }
            }

            // A zero ArrowPosition means no arrow, so an arrow can never sit exactly at the
            // parent's origin.
            if (tutData.ArrowPosition != Vector3.zero)
            {
                GameObject buttons = (GameObject)Resources.Load("Panels/Components/TutorialArrow");
                buttons = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, buttons);
                buttons.name = "TutorialArrow";
                buttons.transform.localScale = new Vector3(101, 117, 1);
                buttons.transform.localPosition = tutData.ArrowPosition;
                buttons.transform.localEulerAngles = new Vector3(0, 0, tutData.ArrowRotation);

                // The tween runs for half a second toward ArrowPosition, and PingPong makes the
                // arrow swing back and forth between from and that point. For example, position
                // (200, 100, 0) with axis x sets from to (250, 100, 0), a swing of 50 units
                // sideways. Any other axis value leaves from as Begin set it.
                TweenPosition tweener = TweenPosition.Begin(buttons, 0.5f, tutData.ArrowPosition);

                switch (tutData.ArrowAnimateAxis)
                {
                    case "x": tweener.from = new Vector3(tutData.ArrowPosition.x + 50, tutData.ArrowPosition.y, tutData.ArrowPosition.z); break;
                    case "y": tweener.from = new Vector3(tutData.ArrowPosition.x, tutData.ArrowPosition.y + 50, tutData.ArrowPosition.z); break;
                    case "xy": tweener.from = new Vector3(tutData.ArrowPosition.x + 50, tutData.ArrowPosition.y - 50, tutData.ArrowPosition.z); break;
                }

                tweener.style = UITweener.Style.PingPong;
            }
        }
    }

    /// 
    /// CONTEXTUAL TUTORIALS
    /// 

    private void ContextualTutorialDisplayBox(Action action)
    {
        // The hint is skipped while any of five full-screen states is active: time passing, day
        // end, sick bay, work or away mission. The ShowStep_ caller has already set its progress
        // flag by this point, so a skipped hint still has its flag set.
        if (!NGUITools.GetActive(GameMain.Instance.screenActivityGUI.timepassingUI.gameObject)
            && !NGUITools.GetActive(GameMain.Instance.screenDayEndGUI.EndDayUI.gameObject)
            && !NGUITools.GetActive(GameMain.Instance.screenSickbayGUI.sickBayUI.gameObject)
            && !NGUITools.GetActive(GameMain.Instance.screenWorkGUI.workScreenUI.gameObject)
            && !NGUITools.GetActive(GameMain.Instance.screenAwayMissionGUI.awayMissionScreenUI.gameObject))
        {
            Debug.Log("Grabbing data for: " + action);

            TutorialItem tutData = null;

            if (tutorialData != null)
            {
                // When getContextualItem returns null, nothing is displayed.
                tutData = tutorialData.getContextualItem(action);
            }

            if (tutData != null)
            {
                // The previous arrow is removed first, so a hint without an arrow does not leave
                // an older arrow pointing somewhere else.
                Destroy(GameObject.Find("TutorialArrow"));

                // Same bubble setup as the pre-tutorial Bubble branch, so a change to one of them
                // usually belongs in both.
                if (GameObject.Find("TutorialHint"))
                {
                    tutorialLatestPanel = GameObject.Find("TutorialHint").GetComponent<UIPanel>();
                }
                else
                {
                    GameObject buttons = (GameObject)Resources.Load("Panels/Components/TutorialHint");
                    buttons = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, buttons);
                    buttons.name = "TutorialHint";
                    tutorialLatestPanel = buttons.GetComponent<UIPanel>();
                }

                tutorialLatestPanel.transform.localPosition = tutData.ScreenPos;

                UILabel[] labels = tutorialLatestPanel.GetComponentsInChildren<UILabel>();
                for (int i = 0; i < labels.Length; i++)
                {
                    if (labels[i].name == "TextLabel")
                    {
                        labels[i].text = tutData.BoxText;
                    }
                }

                UIButton[] buttonChildren = tutorialLatestPanel.GetComponentsInChildren<UIButton>();

                for (int i = 0; i < buttonChildren.Length; i++)
                {
                    if (buttonChildren[i].name == "CloseButton")
                    {
                        UIEventListener.Get(buttonChildren[i].gameObject).onClick = closeTutorialWindow;
                    }
                    else if (buttonChildren[i].name == "HideHelpButton")
                    {
                        UIEventListener.Get(buttonChildren[i].gameObject).onClick = hideTutorial;
                    }
                }

                if (tutData.ArrowPosition != Vector3.zero)
                {
                    GameObject buttons = (GameObject)Resources.Load("Panels/Components/TutorialArrow");
                    buttons = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, buttons);
                    buttons.name = "TutorialArrow";
                    buttons.transform.localScale = new Vector3(101, 117, 1);
                    buttons.transform.localPosition = tutData.ArrowPosition;
                    buttons.transform.localEulerAngles = new Vector3(0, 0, tutData.ArrowRotation);
                    
                    TweenPosition tweener = TweenPosition.Begin(buttons, 0.5f, tutData.ArrowPosition);

                    // Same offsets as in the pre-tutorial, plus yx, which adds 50 on both axes.
                    // For example, (200, 100, 0) gives from (250, 150, 0), so the arrow swings
                    // along a diagonal.
                    switch (tutData.ArrowAnimateAxis)
                    {
                        case "x": tweener.from = new Vector3(tutData.ArrowPosition.x + 50, tutData.ArrowPosition.y, tutData.ArrowPosition.z); break;
                        case "y": tweener.from = new Vector3(tutData.ArrowPosition.x, tutData.ArrowPosition.y + 50, tutData.ArrowPosition.z); break;
                        case "xy": tweener.from = new Vector3(tutData.ArrowPosition.x + 50, tutData.ArrowPosition.y - 50, tutData.ArrowPosition.z); break;
                        case "yx": tweener.from = new Vector3(tutData.ArrowPosition.x + 50, tutData.ArrowPosition.y + 50, tutData.ArrowPosition.z); break;
                    }

                    tweener.style = UITweener.Style.PingPong;
                }
            }
        }
    }

    /// <summary>
    /// Turns contextual hints off in playerTutorialProgress, tells the player how to turn them back
    /// on, and removes the current bubble and arrow.
    /// </summary>
    private void hideTutorial(GameObject go)
    {
        GameMain.Instance.playerTutorialProgress.displayContextualTutorial = false;
        GameMain.Instance.guiController.windows.CreateNoticePopup("Tutorial popups will no longer be shown. You can re-enable them in the 'Options' window (Press 'Escape').");
        // Acts on tutorialLatestPanel, so whichever popup or bubble was created last is the one
        // removed.
        Destroy(tutorialLatestPanel.gameObject);
        Destroy(GameObject.Find("TutorialArrow"));
    }

    /// <summary>
    /// Each ShowStep_ method sets its flag before trying to show the hint, so the flag is set even
    /// when the hint is skipped or has no data.
    /// </summary>
    public void ShowStep_attributesChanged()
    {
        GameMain.Instance.playerTutorialProgress.attributesChanged = true;
        ContextualTutorialDisplayBox(Action.attributesChanged);
    }

    public void ShowStep_clickedPostTimeline()
    {
        GameMain.Instance.playerTutorialProgress.clickedPostTimeline = true;
        ContextualTutorialDisplayBox(Action.clickedPostTimeline);
    }

    public void ShowStep_clickedUpdateStatus()
    {
        GameMain.Instance.playerTutorialProgress.clickedUpdateStatus = true;
        ContextualTutorialDisplayBox(Action.clickedUpdateStatus);
    }

    public void ShowStep_clickedUpdateStatusNPC()
    {
        GameMain.Instance.playerTutorialProgress.clickedUpdateStatusNPC = true;
        ContextualTutorialDisplayBox(Action.clickedUpdateStatusNPC);
    }

    public void ShowStep_gainedCharisma()
    {
        GameMain.Instance.playerTutorialProgress.gainedCharisma = true;
        ContextualTutorialDisplayBox(Action.gainedCharisma);
    }

    public void ShowStep_gainedCredits()
    {
        GameMain.Instance.playerTutorialProgress.gainedCredits = true;
        ContextualTutorialDisplayBox(Action.gainedCredits);
    }

    public void ShowStep_levelledCharisma()
    {
        GameMain.Instance.playerTutorialProgress.levelledCharisma = true;
        ContextualTutorialDisplayBox(Action.levelledCharisma);
    }

    public void ShowStep_levelledSkill()
    {
        GameMain.Instance.playerTutorialProgress.levelledSkill = true;
        ContextualTutorialDisplayBox(Action.levelledSkill);
    }

    public void ShowStep_likedAStatus()
    {
        GameMain.Instance.playerTutorialProgress.likedAStatus = true;
        ContextualTutorialDisplayBox(Action.likedAStatus);
    }

    public void ShowStep_likedOwnStatus()
    {
        GameMain.Instance.playerTutorialProgress.likedOwnStatus = true;
        ContextualTutorialDisplayBox(Action.likedOwnStatus);
    }

    public void ShowStep_npcsJealous()
    {
        GameMain.Instance.playerTutorialProgress.npcsJealous = true;
        ContextualTutorialDisplayBox(Action.npcsJealous);
    }

    public void ShowStep_npcsJealousWarning()
    {
        GameMain.Instance.playerTutorialProgress.npcsJealousWarning = true;
        ContextualTutorialDisplayBox(Action.npcsJealousWarning);
    }

    public void ShowStep_openedAspirations()
    {
        GameMain.Instance.playerTutorialProgress.openedAspirations = true;
        ContextualTutorialDisplayBox(Action.openedAspirations);
    }

    public void ShowStep_openedCareerTree()
    {
        GameMain.Instance.playerTutorialProgress.openedCareerTree = true;
        ContextualTutorialDisplayBox(Action.openedCareerTree);
    }

    public void ShowStep_openedCareerWindow()
    {
        GameMain.Instance.playerTutorialProgress.openedCareerWindow = true;
        ContextualTutorialDisplayBox(Action.openedCareerWindow);
    }

    public void ShowStep_openedCheckIns()
    {
        GameMain.Instance.playerTutorialProgress.openedCheckIns = true;
        ContextualTutorialDisplayBox(Action.openedCheckIns);
    }

    public void ShowStep_openedEventPage()
    {
        GameMain.Instance.playerTutorialProgress.openedEventPage = true;
        ContextualTutorialDisplayBox(Action.openedEventPage);
    }

    /// <summary>
    /// The method name is plural, but it sets openedEventsInvite and passes
    /// Action.openedEventsInvite.
    /// </summary>
    public void ShowStep_openedEventsInvites()
    {
        GameMain.Instance.playerTutorialProgress.openedEventsInvite = true;
        ContextualTutorialDisplayBox(Action.openedEventsInvite);
    }

    public void ShowStep_openedEventsMain()
    {
        GameMain.Instance.playerTutorialProgress.openedEventsMain = true;
        ContextualTutorialDisplayBox(Action.openedEventsMain);
    }

    public void ShowStep_openedEventsList()
    {
        GameMain.Instance.playerTutorialProgress.openedEventsList = true;
        ContextualTutorialDisplayBox(Action.openedEventsList);
    }

    public void ShowStep_openedFriends()
    {
        GameMain.Instance.playerTutorialProgress.openedFriends = true;
        ContextualTutorialDisplayBox(Action.openedFriends);
    }

    public void ShowStep_openedInterests()
    {
        GameMain.Instance.playerTutorialProgress.openedInterests = true;
        ContextualTutorialDisplayBox(Action.openedInterests);
    }

    public void ShowStep_openedInventory()
    {
        GameMain.Instance.playerTutorialProgress.openedInventory = true;
        ContextualTutorialDisplayBox(Action.openedInventory);
    }

    public void ShowStep_openedMessageCompose()
    {
        GameMain.Instance.playerTutorialProgress.openedMessageCompose = true;
        ContextualTutorialDisplayBox(Action.openedMessageCompose);
    }

    public void ShowStep_openedMutualFriendsWindow()
    {
        GameMain.Instance.playerTutorialProgress.openedMutualFriendsWindow = true;
        ContextualTutorialDisplayBox(Action.openedMutualFriendsWindow);
    }

    public void ShowStep_openedNotifications()
    {
        GameMain.Instance.playerTutorialProgress.openedNotifications = true;
        ContextualTutorialDisplayBox(Action.openedNotifications);
    }

    public void ShowStep_openedPersonalLog()
    {
        GameMain.Instance.playerTutorialProgress.openedPersonalLog = true;
        ContextualTutorialDisplayBox(Action.openedPersonalLog);
    }

    public void ShowStep_openedProfilePlayer()
    {
        GameMain.Instance.playerTutorialProgress.openedProfilePlayer = true;
        ContextualTutorialDisplayBox(Action.openedProfilePlayer);
    }

    public void ShowStep_openedProfileNPCHigherRank()
    {
        GameMain.Instance.playerTutorialProgress.openedProfileNPCHigherRank = true;
        ContextualTutorialDisplayBox(Action.openedProfileNPCHigherRank);
    }

    public void ShowStep_openedProfileNPCSameRank()
    {
        GameMain.Instance.playerTutorialProgress.openedProfileNPCSameRank = true;
        ContextualTutorialDisplayBox(Action.openedProfileNPCSameRank);
    }

    public void ShowStep_openedProfileNPCLowerRank()
    {
        GameMain.Instance.playerTutorialProgress.openedProfileNPCLowerRank = true;
        ContextualTutorialDisplayBox(Action.openedProfileNPCLowerRank);
    }

    public void ShowStep_openedSHOP()
    {
        GameMain.Instance.playerTutorialProgress.openedSHOP = true;
        ContextualTutorialDisplayBox(Action.openedSHOP);
    }

    public void ShowStep_openedSkills()
    {
        GameMain.Instance.playerTutorialProgress.openedSkills = true;
        ContextualTutorialDisplayBox(Action.openedSkills);
    }

    public void ShowStep_postedToTimeline()
    {
        GameMain.Instance.playerTutorialProgress.postedToTimeline = true;
        ContextualTutorialDisplayBox(Action.postedToTimeline);
    }

    public void ShowStep_reachedOutOfActions()
    {
        GameMain.Instance.playerTutorialProgress.reachedOutOfActions = true;
        ContextualTutorialDisplayBox(Action.reachedOutOfActions);
    }

    public void ShowStep_reachedTimeForWork()
    {
        GameMain.Instance.playerTutorialProgress.reachedTimeForWork = true;
        ContextualTutorialDisplayBox(Action.reachedTimeForWork);
    }

    public void ShowStep_receivedALike()
    {
        GameMain.Instance.playerTutorialProgress.receivedALike = true;
        ContextualTutorialDisplayBox(Action.receivedALike);
    }

    public void ShowStep_receivedATag()
    {
        GameMain.Instance.playerTutorialProgress.receivedATag = true;
        ContextualTutorialDisplayBox(Action.receivedATag);
    }

    public void ShowStep_receivedEventInvitation()
    {
        GameMain.Instance.playerTutorialProgress.receivedEventInvitation = true;
        ContextualTutorialDisplayBox(Action.receivedEventInvitation);
    }

    public void ShowStep_receivedFriendRequest()
    {
        GameMain.Instance.playerTutorialProgress.receivedFriendRequest = true;
        ContextualTutorialDisplayBox(Action.receivedFriendRequest);
    }

    public void ShowStep_receivedMessage()
    {
        GameMain.Instance.playerTutorialProgress.receivedMessage = true;
        ContextualTutorialDisplayBox(Action.receivedMessage);
    }

    public void ShowStep_receivedRelationshipRequest()
    {
        GameMain.Instance.playerTutorialProgress.receivedRelationshipRequest = true;
        ContextualTutorialDisplayBox(Action.receivedRelationshipRequest);
    }

    public void ShowStep_receivedRemovedFromSpacebook()
    {
        GameMain.Instance.playerTutorialProgress.receivedRemovedFromSpacebook = true;
        ContextualTutorialDisplayBox(Action.receivedRemovedFromSpacebook);
    }

    public void ShowStep_replacedAspiration()
    {
        GameMain.Instance.playerTutorialProgress.replacedAspiration = true;
        ContextualTutorialDisplayBox(Action.replacedAspiration);
    }

    public void ShowStep_sentFriendRequest()
    {
        GameMain.Instance.playerTutorialProgress.sentFriendRequest = true;
        ContextualTutorialDisplayBox(Action.sentFriendRequest);
    }

    public void ShowStep_sentMessage()
    {
        GameMain.Instance.playerTutorialProgress.sentMessage = true;
        ContextualTutorialDisplayBox(Action.sentMessage);
    }

    public void ShowStep_sentRelationshipRequest()
    {
        GameMain.Instance.playerTutorialProgress.sentRelationshipRequest = true;
        ContextualTutorialDisplayBox(Action.sentRelationshipRequest);
    }

    public void ShowStep_sentRemovedFromSpacebook()
    {
        GameMain.Instance.playerTutorialProgress.sentRemovedFromSpacebook = true;
        ContextualTutorialDisplayBox(Action.sentRemovedFromSpacebook);
    }

    public void ShowStep_showHunger()
    {
        GameMain.Instance.playerTutorialProgress.showHunger = true;
        ContextualTutorialDisplayBox(Action.showHunger);
    }

    public void ShowStep_storyActivated()
    {
        GameMain.Instance.playerTutorialProgress.storyActivated = true;
        ContextualTutorialDisplayBox(Action.storyActivated);
    }

    public void ShowStep_updatedStatus()
    {
        GameMain.Instance.playerTutorialProgress.updatedStatus = true;
        ContextualTutorialDisplayBox(Action.updatedStatus);
    }

    /// <summary>
    /// Handler for CloseButton. A panel at the top of windowZMgr is closed through the manager; any
    /// other panel is destroyed directly. The arrow is removed either way, even when no panel is
    /// tracked.
    /// </summary>
    public void closeTutorialWindow(GameObject go)
    {
        // Unity's overloaded == treats a destroyed object as null, so a panel already destroyed by
        // hideTutorial falls through to the arrow removal only.
        if(tutorialLatestPanel != null)
        {
            if(GameMain.Instance.windowZMgr.TopPanel() == tutorialLatestPanel)
            {
                GameMain.Instance.windowZMgr.ClosePanel(tutorialLatestPanel);
            }
            else
            {
                Destroy(tutorialLatestPanel.gameObject);
            }
        }

        Destroy(GameObject.Find("TutorialArrow"));
    }
}

/// <summary>
/// Holds one tutorial entry as returned by getPreItem or getContextualItem.
/// </summary>
public class TutorialItem
{
    public int Stage;
    public TutorialController.Action Action;
    /// <summary>
    /// Popup or Bubble for pre-tutorial entries; contextual hints ignore it and always use a
    /// bubble.
    /// </summary>
    public string Type;
    /// <summary>
    /// Read only by Popup windows.
    /// </summary>
    public string BoxTitle;
    public string BoxText;
    /// <summary>
    /// Local position given to the bubble panel.
    /// </summary>
    public Vector3 ScreenPos;
    /// <summary>
    /// Name of a scene GameObject that holds an AudioSource; read only for Popup entries.
    /// </summary>
    public string VOFilePath;
    public string ActiveObject;
    public string HighlightObject;
    public Color HighlightObjectDefaultColor;
    /// <summary>
    /// Vector3.zero means the entry has no arrow.
    /// </summary>
    public Vector3 ArrowPosition;
    /// <summary>
    /// Rotation of the arrow around the z axis, applied through localEulerAngles in degrees.
    /// </summary>
    public float ArrowRotation;
    /// <summary>
    /// x, y, xy or yx choose the swing offset; yx takes effect only for contextual hints.
    /// </summary>
    public string ArrowAnimateAxis;
}
