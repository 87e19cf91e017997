/*
 * Runs the Spacebook social panel. Awake wires the tab buttons, AddVisitedPage keeps a capped
 * history for the back button, and every page is drawn as rows in one UITable. Opening a page
 * first goes through CloseSpacebookPages, which empties the table and clears every show flag; the
 * page then sets its own flag and adds rows. WriteToSpacebook reads those flags to decide whether
 * an entry belongs on screen. Each row writer builds its text through ProcessTargetTexts, then
 * lays transparent buttons over names, places and event links by measuring the printed text. A
 * name-search box opens a results drop-down once three characters are present.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUISpacebook : MonoBehaviour
{
    /// <summary>
    /// True while the "NameBox" drop-down exists. ProcessNameInput creates the drop-down only when
    /// this is false and otherwise finds it by name, so the flag and the object have to be cleared
    /// together.
    /// </summary>
    private bool searchOpen;
    /// <summary>
    /// NPCs already listed in the drop-down. Each match is checked against this list first, so a
    /// later keystroke that matches the same NPC again adds no second row.
    /// </summary>
    private System.Collections.Generic.List<NPC> searchBoxResults;
    /// <summary>
    /// Page flags. CloseSpacebookPages clears all of them, and WriteToSpacebook, FixedUpdate and
    /// RefreshSpacebook read showFeed and showProfile to decide what to draw.
    /// </summary>
    public bool showActivities;
    public bool showCheckIns;
    public bool showEventPage;
    public bool showFeed;
    public bool showFriends;
    public bool showMessagePage;
    public bool showMessages;
    public bool showProfile;
    public GameObject searchObject;
    public GameObject spacebookObject;
    /// <summary>
    /// Visit history, oldest first, holding at most ten entries. AddVisitedPage builds each entry
    /// as {page index, reference ID, second reference}.
    /// </summary>
    public List<int[]> lastPages;
    /// <summary>
    /// Number of steps back from the newest history entry that the back button has taken.
    /// ShowSpacebookFeed resets it to zero on a normal visit and leaves it alone when arriving by
    /// the back button.
    /// </summary>
    public int pressedBackCount;
    public UIDraggablePanel spacebookDraggablePanel;
    public UIImageButton activitiesButton;
    public UIImageButton checkInButton;
    public UIImageButton friendButton;
    public UIImageButton homeButton;
    public UIImageButton msgButton;
    public UIImageButton profileButton;
    public UIImageButton scrollDownButton;
    public UIImageButton scrollUpButton;
    public UIImageButton backButton;
    public UIInput searchBox;
    public UILabel msgLabel;
    public UISprite msgButtonIcon;
    /// <summary>
    /// Holds every row of the current page. All row writers add their children here and call
    /// Reposition to lay them out again.
    /// </summary>
    public UITable list;
    /// <summary>
    /// Zero-based feed page. Page 0 shows the newest 20 entries and higher numbers step toward
    /// older ones.
    /// </summary>
    protected int feedPageNo;
    /// <summary>
    /// Index of the last feed page, set by PopulateSpacebook to floor(entries / 20). The navigation
    /// row is added only when this is above 0.
    /// </summary>
    protected int feedPageTotal;
    /// <summary>
    /// Scratch list that ProcessTargetTexts fills with character positions. Each row writer clears
    /// it first so positions from the previous entry don't carry over.
    /// </summary>
    private List<int> targetIndices;

    /// <summary>
    /// Creates both lists in the constructor so they exist before Awake or any page call runs.
    /// </summary>
    public GUISpacebook()
    {
        this.lastPages = new List<int[]>();
        this.targetIndices = new List<int>();
    }

    /// <summary>
    /// Hooks each tab and scroll button to its handler. Most handlers belong to sibling GUI
    /// components fetched with GetComponent, so those components must sit on the same GameObject
    /// for these bindings to work.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(this.homeButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.ShowSpacebookFeed);
        UIEventListener.Get(this.profileButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIProfile>().ShowProfilePage);
        UIEventListener.Get(this.msgButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIMessagesAndNotifications>().ShowMessages);
        UIEventListener.Get(this.checkInButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUICheckIns>().ShowCheckIns);
        UIEventListener.Get(this.backButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.GoBackSpacebook);
        UIEventListener.Get(this.activitiesButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIActivities>().ShowActivities);
        UIEventListener.Get(this.friendButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIFriends>().ShowFriends);
        UIEventListener.Get(this.scrollUpButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.ScrollUp);
        UIEventListener.Get(this.scrollDownButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.ScrollDown);
        // Every character typed into the search box passes through ProcessNameInput, which keeps
        // the name drop-down up to date.
        this.searchBox.validator = new UIInput.Validator(this.ProcessNameInput);
        // Created here as well as cleared elsewhere, so later Clear and Contains calls never meet
        // a null list.
        this.searchBoxResults = new List<NPC>();
    }

    /// <summary>
    /// Steps one entry further back through lastPages and reopens that page with its pressedBack
    /// argument set. That keeps the reopened page from being appended to the history again.
    /// </summary>
    public void GoBackSpacebook(GameObject go)
    {
        this.pressedBackCount = this.pressedBackCount + 1;
        // Example with history [A, B, C]: the first press gives a count of 1 and index 1 (B), the
        // second gives index 0 (A). A third press gives -1, so nothing opens, but the count still
        // rises.
        int index = this.lastPages.Count - (1 + this.pressedBackCount);
        if (index >= 0)
        {
            int[] page = this.lastPages[index];
            // page[0] holds a SpacebookPageIndexes value stored as an int. page[1] holds the ID
            // the page needs: a profile, activity, event or message thread.
            switch ((GUISpacebook.SpacebookPageIndexes)page[0])
            {
                case GUISpacebook.SpacebookPageIndexes.Home:
                {
                    this.ShowSpacebookFeed(true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.Profile:
                {
                    base.GetComponent<GUIProfile>().ShowProfilePage(page[1], true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.CheckIns:
                {
                    base.GetComponent<GUICheckIns>().ShowCheckIns();
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.EventItem:
                {
                    // page[2] chooses the activity type string passed on. Any value outside 0 to 3
                    // passes an empty string.
                    string activityType = string.Empty;
                    if (page[2] == 0)
                    {
                        activityType = "Solo";
                    }
                    else if (page[2] == 1)
                    {
                        activityType = "Group";
                    }
                    else if (page[2] == 2)
                    {
                        activityType = "Virtuo-Augmento-Deck Program";
                    }
                    else if (page[2] == 3)
                    {
                        activityType = "Restaurant";
                    }
                    // Both flags are set to true here, whereas ShowActivity below calls the same
                    // method with only the ID and type.
                    base.GetComponent<GUIActivities>().DisplayActivityItemByID(page[1], activityType, true, true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.EventPastPage:
                {
                    base.GetComponent<GUIEventPage>().ShowEventPage(page[1], true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.EventsList:
                {
                    base.GetComponent<GUIActivities>().ShowActivities(true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.FriendsPage:
                {
                    base.GetComponent<GUIFriends>().DisplayFriendsList(true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.MessageCompose:
                {
                    base.GetComponent<GUIMessagesAndNotifications>().ShowMessagePage(true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.MessageView:
                {
                    base.GetComponent<GUIMessagesAndNotifications>().ShowMessageThread(page[1], true);
                    break;
                }
                case GUISpacebook.SpacebookPageIndexes.Notifications:
                {
                    base.GetComponent<GUIMessagesAndNotifications>().ShowNotifications(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opens an activity from a clicked row. The clicked object must carry a GUIAttachActivityInfo
    /// holding the activity ID and type string.
    /// </summary>
    public void ShowActivity(GameObject go)
    {
        int activityID = go.GetComponent<GUIAttachActivityInfo>().ActivityID;
        string activityType = go.GetComponent<GUIAttachActivityInfo>().ActivityType;
        base.GetComponent<GUIActivities>().DisplayActivityItemByID(activityID, activityType);
    }

    /// <summary>
    /// Scroll arguments of 1 and -1 move the draggable panel one step up or down.
    /// </summary>
    private void ScrollUp(GameObject go)
    {
        this.spacebookDraggablePanel.Scroll(1f);
    }

    private void ScrollDown(GameObject go)
    {
        this.spacebookDraggablePanel.Scroll(-1f);
    }

    /// <summary>
    /// Showing the window sets the controller flag before activating the panel and filling the
    /// feed. The order matters because WriteToSpacebook writes no rows while showingSpacebookPanel
    /// is false.
    /// </summary>
    public void ShowSpacebookWindow(bool show)
    {
        if (!show)
        {
            // Hiding only deactivates the panel and clears the flag. The table's rows and the page
            // flags stay as they were.
            NGUITools.SetActive(this.spacebookObject, false);
            GameMain.Instance.guiController.showingSpacebookPanel = false;
        }
        else
        {
            GameMain.Instance.guiController.showingSpacebookPanel = true;
            NGUITools.SetActive(this.spacebookObject, true);
            this.ShowSpacebookFeed(false);
        }
    }

    /// <summary>
    /// Runs every fixed step to keep the active tab's button in its hover sprite. It does nothing
    /// while the normal 2D UI is disabled or while any of the time-passing, day-end, sickbay, work
    /// or away-mission screens is active.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameMain.Instance.guiController.normal2DUI.enabled && !NGUITools.GetActive(GameMain.Instance.screenActivityGUI.timepassingUI.gameObject) && !NGUITools.GetActive(GameMain.Instance.screenDayEndGUI.EndDayUI.gameObject) && !NGUITools.GetActive(GameMain.Instance.screenSickbayGUI.sickBayUI.gameObject) && !NGUITools.GetActive(GameMain.Instance.screenWorkGUI.workScreenUI.gameObject) && !NGUITools.GetActive(GameMain.Instance.screenAwayMissionGUI.awayMissionScreenUI.gameObject))
        {
            // Only the first true flag in the order feed, profile, message page gets its button
            // highlighted.
            if (this.showFeed)
            {
                this.homeButton.target.spriteName = this.homeButton.hoverSprite;
                // If the feed flag is set but the table is empty, the feed rows are rebuilt here.
                // The status-update row always goes in first, so after one rebuild the count is
                // non-zero and this stops.
                if (this.list.children.Count == 0)
                {
                    this.ShowSpacebookFeedItems();
                }
            }
            else if (this.showProfile)
            {
                this.profileButton.target.spriteName = this.profileButton.hoverSprite;
            }
            else if (this.showMessagePage)
            {
                this.msgButton.target.spriteName = this.msgButton.hoverSprite;
            }
        }
    }

    /// <summary>
    /// Builds the feed at the current page number, then forces an immediate table layout.
    /// </summary>
    public void Initialise()
    {
        this.ShowSpacebookFeed(false);
        this.list.Reposition(true);
    }

    /// <summary>
    /// Records a visit with a second reference of 0.
    /// </summary>
    public void AddVisitedPage(int page, int pageref)
    {
        this.AddVisitedPage(page, pageref, 0);
    }

    /// <summary>
    /// Appends a visit unless it matches the newest entry in all three fields, so refreshing the
    /// same page doesn't grow the history. At ten entries the oldest is dropped first.
    /// </summary>
    public void AddVisitedPage(int page, int pageref, int pageref2)
    {
        int[] visited = new int[] { page, pageref, pageref2 };
        bool isNew = false;
        if (this.lastPages.Count <= 0)
        {
            isNew = true;
        }
        else
        {
            // Only the newest entry is compared, so an A, B, A sequence still stores three
            // entries.
            int[] last = this.lastPages[this.lastPages.Count - 1];
            if (last[0] != visited[0] || last[1] != visited[1] || last[2] != visited[2])
            {
                isNew = true;
            }
            else
            {
                isNew = false;
            }
        }
        if (isNew)
        {
            // Example: with ten entries stored, a new visit removes index 0 and the list stays at
            // ten.
            if (this.lastPages.Count >= 10)
            {
                this.lastPages.RemoveAt(0);
            }
            this.lastPages.Add(visited);
        }
    }

    /// <summary>
    /// Resets the panel to a blank state before any page is drawn. It empties the table and the
    /// search box and removes the drop-down. It also clears every show flag, puts the home,
    /// profile, messages and check-in buttons back to their normal sprites and re-enables dragging.
    /// </summary>
    public void CloseSpacebookPages()
    {
        this.list.Clear();
        this.searchBox.text = string.Empty;
        this.searchBoxResults.Clear();
        // The drop-down is located by the object name ProcessNameInput gives it.
        UnityEngine.Object.Destroy(GameObject.Find("NameBox"));
        this.searchOpen = false;
        // Clears the messages component's own open and name-search flags too, so they don't
        // survive a page change.
        base.GetComponent<GUIMessagesAndNotifications>().isOpen = false;
        base.GetComponent<GUIMessagesAndNotifications>().nameSearchOpen = false;
        this.list.Reposition(false);
        this.showEventPage = false;
        this.showFeed = false;
        this.showMessagePage = false;
        this.showProfile = false;
        this.showMessages = false;
        this.showCheckIns = false;
        this.showActivities = false;
        // FixedUpdate sets the hover sprite again on its next run, for whichever page flag the new
        // page sets.
        this.homeButton.target.spriteName = this.homeButton.normalSprite;
        this.profileButton.target.spriteName = this.profileButton.normalSprite;
        this.msgButton.target.spriteName = this.msgButton.normalSprite;
        this.checkInButton.target.spriteName = this.checkInButton.normalSprite;
        this.list.mDrag.enabled = true;
        // The message badge is refreshed on every page change that goes through here.
        this.UpdateNotifications();
    }

    /// <summary>
    /// Redraws whichever of the feed or the profile page is showing; any other page is left alone.
    /// The feed redraw records a Home visit, which AddVisitedPage drops when Home is already the
    /// newest entry, and it resets pressedBackCount.
    /// </summary>
    public void RefreshSpacebook()
    {
        if (this.showFeed)
        {
            this.ShowSpacebookFeed(false);
        }
        else if (this.showProfile)
        {
            this.ShowProfilePage(base.GetComponent<GUIProfile>().profileShowingID);
        }
    }

    /// <summary>
    /// Calls FillBars on every profile picture in the table. GetComponentsInChildren is called
    /// without includeInactive, so pictures on inactive objects are skipped.
    /// </summary>
    public void RefreshProfilePics()
    {
        GUIProfilePicture[] pictures = this.list.GetComponentsInChildren<GUIProfilePicture>();
        for (int i = 0; i < pictures.Length; i++)
        {
            pictures[i].FillBars();
        }
    }

    /// <summary>
    /// Public entry point that redraws the feed at the current feed page.
    /// </summary>
    public void ShowSpacebookFeed()
    {
        this.ShowSpacebookFeed(false);
    }

    /// <summary>
    /// Home button handler: returns to page 0, the newest entries, before redrawing.
    /// </summary>
    protected void ShowSpacebookFeed(GameObject go)
    {
        this.feedPageNo = 0;
        this.ShowSpacebookFeed(false);
    }

    /// <summary>
    /// Shared feed path: clears the panel, records a Home visit unless arriving by the back button,
    /// then fills the rows. Going back leaves pressedBackCount unchanged, so further back presses
    /// keep stepping through older history.
    /// </summary>
    protected void ShowSpacebookFeed(bool pressedBack)
    {
        this.CloseSpacebookPages();
        if (!pressedBack)
        {
            this.pressedBackCount = 0;
            this.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.Home, 0);
        }
        this.ShowSpacebookFeedItems();
    }

    /// <summary>
    /// Bound to the navigation row's NextButton. It moves one page toward older entries, stops at
    /// feedPageTotal, and rebuilds the feed.
    /// </summary>
    public void ShowSpacebookFeedGoBack(GameObject g)
    {
        this.feedPageNo = this.feedPageNo + 1;
        if (this.feedPageNo > this.feedPageTotal)
        {
            this.feedPageNo = this.feedPageTotal;
        }
        this.ShowSpacebookFeed(false);
    }

    /// <summary>
    /// Bound to PrevButton. It moves one page toward newer entries, stops at 0, and rebuilds the
    /// feed.
    /// </summary>
    public void ShowSpacebookFeedGoForward(GameObject g)
    {
        this.feedPageNo = this.feedPageNo - 1;
        if (this.feedPageNo < 0)
        {
            this.feedPageNo = 0;
        }
        this.ShowSpacebookFeed(false);
    }

    /// <summary>
    /// Sets showFeed first, because WriteToSpacebook draws feed rows only while it is true. The
    /// status-update button row is added before the entries and the navigation row after them.
    /// </summary>
    protected void ShowSpacebookFeedItems()
    {
        this.showFeed = true;
        GameObject statusUpdateBtn = Resources.Load("Spacebook/StatusUpdateBtn") as GameObject;
        statusUpdateBtn = NGUITools.AddChild(this.list.gameObject, statusUpdateBtn);
        statusUpdateBtn.name = "StatusUpdateBtn";
        UIButton statusButton = statusUpdateBtn.GetComponentInChildren<UIButton>();
        // The click binding is added only if the prefab has a UIButton somewhere under it.
        if (statusButton)
        {
            UIEventListener.Get(statusButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.toggleStatusUpdate);
        }
        this.PopulateSpacebook();
        // PopulateSpacebook has just set feedPageTotal, so the navigation row appears only when
        // the entries span more than one page.
        if (this.feedPageTotal > 0)
        {
            GameObject navigation = Resources.Load("Spacebook/PageNavigation") as GameObject;
            navigation = NGUITools.AddChild(this.list.gameObject, navigation);
            navigation.name = "-1";
            UIButton[] navigationButtons = navigation.GetComponentsInChildren<UIButton>();
            UILabel[] navigationLabels = navigation.GetComponentsInChildren<UILabel>();
            // Buttons are matched by object name; any button other than NextButton and PrevButton
            // is left unbound.
            foreach (UIButton button in navigationButtons)
            {
                if (button.name == "NextButton")
                {
                    UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.ShowSpacebookFeedGoBack);
                }
                else if (button.name == "PrevButton")
                {
                    UIEventListener.Get(button.gameObject).onClick = new UIEventListener.VoidDelegate(this.ShowSpacebookFeedGoForward);
                }
            }
            for (int j = 0; j < navigationLabels.Length; j++)
            {
                if (navigationLabels[j].name == "PageLabel")
                {
                    // Both counters are zero-based. With feedPageNo 0 and feedPageTotal 2 the
                    // label reads "Page 1 of 3".
                    navigationLabels[j].text = string.Concat(new object[] { "Page ", this.feedPageNo + 1, " of ", this.feedPageTotal + 1 });
                }
            }
        }
        GameMain.Instance.guiController.showingSpacebookPanel = true;
        this.list.Reposition(true);
    }

    /// <summary>
    /// Forwards to GUIProfile.ShowProfilePage with the given ID.
    /// </summary>
    public void ShowProfilePage(int ID)
    {
        base.GetComponent<GUIProfile>().ShowProfilePage(ID);
    }

    /// <summary>
    /// Toggles the status-icon panel. If the panel is absent it is created under the main panel and
    /// registered with the window z-order manager; otherwise that manager is asked to close it.
    /// </summary>
    private void toggleStatusUpdate(GameObject go)
    {
        GameObject statusIcons = GameObject.Find("StatusUpdateIcons");
        if (statusIcons == null)
        {
            GameObject newIcons = Resources.Load("Spacebook/StatusUpdateIcons") as GameObject;
            newIcons = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, newIcons);
            newIcons.name = "StatusUpdateIcons";
            GameMain.Instance.windowZMgr.AddPanel(newIcons.GetComponent<UIPanel>());
            // The tutorial step runs when this panel is opened while contextual tutorials are on
            // and the update-status step is not yet recorded.
            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.clickedUpdateStatus)
            {
                GameMain.Instance.tutorialController.ShowStep_clickedUpdateStatus();
            }
        }
        else
        {
            GameMain.Instance.windowZMgr.ClosePanel(statusIcons.GetComponent<UIPanel>());
        }
    }

    /// <summary>
    /// Writes one page of at most 20 entries, counted back from the end of the list. Example with
    /// 45 entries: feedPageTotal is 2, page 0 writes indices 25–44, page 1 writes 5–24 and page 2
    /// writes 0–4. A null list writes nothing and leaves feedPageTotal unchanged.
    /// </summary>
    protected void PopulateSpacebook()
    {
        List<SpacebookEntry> spacebookEntries = GameMain.Instance.spacebook.playerAllStatusesAndWallPosts();
        if (spacebookEntries != null)
        {
            double pageCount = System.Math.Floor((double)spacebookEntries.Count / (double)20);
            this.feedPageTotal = (int)pageCount;
            // Number of entries not yet covered by newer pages; the page takes the last 20 of
            // these, or all of them if fewer remain.
            int remaining = spacebookEntries.Count - 20 * this.feedPageNo;
            int pageSize = 0;
            if (remaining <= 20)
            {
                pageSize = remaining;
            }
            else
            {
                pageSize = 20;
            }
            // Entries go to WriteToSpacebook in ascending index order. It may still skip an entry
            // that fails its visibility filter, so a page can show fewer than 20 rows.
            for (int i = remaining - pageSize; i < remaining; i++)
            {
                this.WriteToSpacebook(spacebookEntries[i]);
            }
        }
    }

    /// <summary>
    /// Sets the message badge to the sum of pending friend requests, pending relationship requests
    /// and unread messages. The icon is animated only while that sum is above zero.
    /// </summary>
    public void UpdateNotifications()
    {
        try
        {
            int count = GameMain.Instance.thePlayer.pendingFriendReqs.Count + GameMain.Instance.thePlayer.pendingRelationshipReqs.Count + GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Count;
            // With no badge icon assigned, the label text is not updated either.
            if (this.msgButtonIcon != null)
            {
                // At zero, colour and size go back to the resting white and 33×32 values, and the
                // tweens are destroyed so the icon stops pulsing.
                if (count <= 0)
                {
                    this.msgButtonIcon.color = Color.white;
                    this.msgButtonIcon.transform.localScale = new Vector3(33f, 32f, 1f);
                    UnityEngine.Object.Destroy(this.msgButtonIcon.GetComponent<TweenColor>());
                    UnityEngine.Object.Destroy(this.msgButtonIcon.GetComponent<TweenScale>());
                }
                else
                {
                    // Above zero, colour ping-pongs between white and green and scale between
                    // 33×32 and 42×42. Calling this again restarts the tweens with the same
                    // settings.
                    TweenColor tweenColor = TweenColor.Begin(this.msgButtonIcon.gameObject, 1.5f, Color.green);
                    tweenColor.from = Color.white;
                    tweenColor.style = UITweener.Style.PingPong;
                    TweenScale tweenScale = TweenScale.Begin(this.msgButtonIcon.gameObject, 0.8f, new Vector3(42f, 42f, 1f));
                    tweenScale.from = new Vector3(33f, 32f, 1f);
                    tweenScale.style = UITweener.Style.PingPong;
                }
                this.msgLabel.text = count.ToString();
            }
        }
        catch (UnityException unityException)
        {
            // Only UnityException is caught, and its message is shown in the badge label in place
            // of the count.
            this.msgLabel.text = string.Concat("ERROR: ", unityException.Message);
        }
    }

    /// <summary>
    /// Adds an entry to the table only if it belongs on the current page, and returns whether a row
    /// was written. ID 0 is the player throughout; ProcessTargetTexts writes the player's name for
    /// it. The feed shows statuses by the player or a Spacebook friend, and wall posts by those or
    /// aimed at the player. A profile shows entries by or naming the shown character.
    /// </summary>
    public bool WriteToSpacebook(SpacebookEntry entry)
    {
        // Nothing is drawn while the panel flag is off; callers can use the false return to tell.
        if (GameMain.Instance.guiController.showingSpacebookPanel)
        {
            if (!entry.isStationUpdate)
            {
                if (this.showFeed && entry.StatusOrWallPost == 0)
                {
                    // Friend IDs are fetched for ID 0, the player, each time an entry is checked.
                    if (GameMain.Instance.relationships.GetSpacebookFriendIDsFor(0).Contains(entry.CreatorID) || entry.CreatorID == 0)
                    {
                        this.WriteFeedItem(entry);
                        this.list.Reposition(false);
                        return true;
                    }
                }
                else if (this.showFeed && entry.StatusOrWallPost == 1)
                {
                    // Wall posts (StatusOrWallPost 1) use the two-name exchanged layout instead of
                    // the plain row.
                    if (GameMain.Instance.relationships.GetSpacebookFriendIDsFor(0).Contains(entry.CreatorID) || entry.CreatorID == 0 || (entry.TargetType == "NPC" && entry.TargetNPCIDs.Contains(0)))
                    {
                        this.WriteExchangedFeedItem(entry);
                        this.list.Reposition(false);
                        return true;
                    }
                }
                else if (this.showProfile && (entry.CreatorID == base.GetComponent<GUIProfile>().profileShowingID || entry.TargetType == "NPC" && entry.TargetNPCIDs.Contains(base.GetComponent<GUIProfile>().profileShowingID) || entry.TargetNPCIDs.Contains(base.GetComponent<GUIProfile>().profileShowingID)))
                {
                    // Profile pages use the plain row for both statuses and wall posts, matching
                    // on the creator or any target ID.
                    this.WriteFeedItem(entry);
                    this.list.Reposition(false);
                    return true;
                }
            }
            else if (this.showFeed)
            {
                // Station updates appear only on the feed, with no friend filter.
                this.WriteStationUpdateFeedItem(entry);
                this.list.Reposition(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a normal feed row. It picks the picture layout for Item targets and fills the labels.
    /// It then lays transparent buttons over the place, item or job name, over each target's first
    /// and last names and over the event link. Each position comes from the font's printed size of
    /// the text before the link, scaled by the label's transform, plus a fixed 74-unit x offset.
    /// </summary>
    public Transform WriteFeedItem(SpacebookEntry entry)
    {
        GameObject prefab;
        if (entry.TargetType != "Item")
        {
            prefab = Resources.Load("Spacebook/SpacebookItem") as GameObject;
        }
        else
        {
            prefab = Resources.Load("Spacebook/SpacebookPictureItem") as GameObject;
        }
        GameObject itemObject = NGUITools.AddChild(this.list.gameObject, prefab);
        itemObject.name = entry.EntryID.ToString();
        // The first GUISpacebookItem found under the row, inactive ones included, receives the
        // entry ID. The prefab must contain one.
        itemObject.GetComponentsInChildren<GUISpacebookItem>(true)[0].ID = entry.EntryID;
        UILabel[] labels = itemObject.GetComponentsInChildren<UILabel>(true);
        UIButton[] buttons = itemObject.GetComponentsInChildren<UIButton>(true);
        this.targetIndices.Clear();
        // Stays 1 unless a PostText label is found, and later sets how far the row is stretched.
        float textHeight = 1f;
        foreach (UILabel label in labels)
        {
            switch (label.gameObject.name)
            {
                case "PostText":
                    try
                    {
                        // The text is set before anything is measured, because processedText and
                        // relativeSize are read back from the label after the text changes.
                        label.text = this.ProcessTargetTexts(entry, this.targetIndices);
                        // Succubus creators get their whole post in capitals. The names and
                        // strings searched for below are uppercased to match, since IndexOf is
                        // case-sensitive and would otherwise miss them.
                        if (entry.getCreator().SpeciesID == (int)Character.SpeciesType.Succubus)
                        {
                            label.text = label.text.ToUpper();
                        }
                        // The label's relative height; StatusBottom and the collider are stretched
                        // by multiples of it further down.
                        textHeight = label.relativeSize.y;
                        // Check-ins, items and jobs get one button over the named target.
                        // entryText is the string measured to find where that name begins.
                        if (entry.TargetType == "Checkin" || entry.TargetType == "Item" || entry.TargetType == "Job")
                        {
                            Vector2 offset;
                            string targetName = string.Empty;
                            string entryText = string.Empty;
                            if (entry.TargetType == "Checkin")
                            {
                                targetName = GameMain.Instance.locations.getLocation(entry.NonNPCTargetID).Name;
                                entryText = entry.getEntryText();
                            }
                            else if (entry.TargetType == "Item")
                            {
                                // For items and jobs entryText is "\n", matching the newline that
                                // ProcessTargetTexts puts before the name.
                                targetName = GameMain.Instance.shopAssets.getAsset(entry.NonNPCTargetID).Name;
                                entryText = "\n";
                            }
                            else if (entry.TargetType == "Job")
                            {
                                targetName = GameMain.Instance.jobs.getJob(entry.NonNPCTargetID).Name;
                                entryText = "\n";
                            }
                            if (entry.getCreator().SpeciesID == (int)Character.SpeciesType.Succubus)
                            {
                                targetName = targetName.ToUpper();
                                entryText = entryText.ToUpper();
                                offset = label.mFont.CalculatePrintedSize(targetName.ToUpper(), label.supportEncoding, label.symbolStyle);
                            }
                            else
                            {
                                offset = label.mFont.CalculatePrintedSize(targetName, label.supportEncoding, label.symbolStyle);
                            }
                            // The button size is the printed size of the target name multiplied by
                            // the label's scale.
                            Vector3 targetScale = new Vector3(offset.x * label.transform.localScale.x, offset.y * label.transform.localScale.y, 0f);
                            if (entry.getCreator().SpeciesID == (int)Character.SpeciesType.Succubus)
                            {
                                offset = label.mFont.CalculatePrintedSize(entryText.ToUpper(), label.supportEncoding, label.symbolStyle);
                            }
                            else
                            {
                                offset = label.mFont.CalculatePrintedSize(entryText, label.supportEncoding, label.symbolStyle);
                            }
                            // y is negated so the offset runs downward from the label. Then the
                            // 74-unit x offset, the label's y position and half the button's size
                            // are added.
                            offset.x = offset.x * label.transform.localScale.x;
                            offset.y = offset.y * -label.transform.localScale.y;
                            offset.x = offset.x + 74f;
                            offset.y = offset.y + label.transform.localPosition.y;
                            offset.x = offset.x + targetScale.x * 0.5f;
                            offset.y = offset.y + targetScale.y * 0.5f;
                            GameObject buttonPrefab = Resources.Load("Spacebook/TransparentButton") as GameObject;
                            GameObject targetButton = NGUITools.AddChild(itemObject, buttonPrefab);
                            targetButton.name = "TargetButton";
                            // GUIAttachID carries the target's ID on the button for the click
                            // handler.
                            targetButton.AddComponent<GUIAttachID>().ID = entry.NonNPCTargetID;
                            if (entry.TargetType == "Checkin")
                            {
                                UIEventListener.Get(targetButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUICheckIns>().ShowCheckIns);
                            }
                            else if (entry.TargetType == "Item")
                            {
                                UIEventListener.Get(targetButton.gameObject).onClick = new UIEventListener.VoidDelegate(GameMain.Instance.guiController.launchSHOPWindow);
                            }
                            else if (entry.TargetType == "Job")
                            {
                                UIEventListener.Get(targetButton.gameObject).onClick = new UIEventListener.VoidDelegate(GameMain.Instance.guiController.launchCareerTree);
                            }
                            targetButton.transform.localScale = targetScale;
                            targetButton.transform.localPosition = offset;
                        }
                        // For each target NPC, both names are located in the laid-out text, and
                        // each name gets its own button that opens that NPC's profile.
                        if (entry.TargetNPCIDs.Count > 0)
                        {
                            // searchIndex carries over between targets so each search starts after
                            // the previous match. Two targets sharing a first name therefore land
                            // on different occurrences.
                            int searchIndex = 0;
                            for (int j = 0; j < entry.TargetNPCIDs.Count; j++)
                            {
                                Vector2 firstNamePosition;
                                string firstName;
                                string lastName;
                                string targetString = string.Empty;
                                if (entry.getCreator().SpeciesID != (int)Character.SpeciesType.Succubus)
                                {
                                    firstName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).FirstName;
                                    lastName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).LastName;
                                }
                                else
                                {
                                    firstName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).FirstName.ToUpper();
                                    lastName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).LastName.ToUpper();
                                }
                                // The first name's printed size, times the label scale, becomes
                                // the button's size.
                                firstNamePosition = label.mFont.CalculatePrintedSize(firstName, label.supportEncoding, label.symbolStyle);
                                Vector3 firstNameScale = new Vector3(firstNamePosition.x * label.transform.localScale.x, firstNamePosition.y * label.transform.localScale.y, 0f);
                                // Keeps the start index within the string before IndexOf, which
                                // throws when the start is out of range.
                                if (searchIndex < 0)
                                {
                                    searchIndex = 0;
                                }
                                else if (searchIndex > label.text.Length)
                                {
                                    searchIndex = 0;
                                }
                                // A miss returns -1. Adding the name length afterwards can leave a
                                // small positive start that the clamps below allow.
                                searchIndex = label.processedText.IndexOf(firstName, searchIndex);
                                int lineStart = 0;
                                int lineCount = 0;
                                // Counts every newline before the match to get its line number,
                                // and takes the position after the nearest newline as the line
                                // start. Example: in "Ate\nwith Bo Li" the name "Bo" is at index
                                // 9; the only newline is at 3, so lineCount is 1, lineStart is 4
                                // and "with " is measured for the x offset.
                                for (int k = searchIndex; k >= 0; k--)
                                {
                                    if (label.processedText[k] == '\n')
                                    {
                                        lineCount = lineCount + 1;
                                        // The loop runs backward, so only the nearest newline
                                        // passes this test. Any earlier newline sits below the
                                        // updated lineStart.
                                        if (k >= lineStart)
                                        {
                                            lineStart = k + 1;
                                        }
                                    }
                                }
                                if (searchIndex - lineStart > 0)
                                {
                                    targetString = label.processedText.Substring(lineStart, searchIndex - lineStart);
                                }
                                // A name at the start of a line has nothing before it. x is set to
                                // zero, while the height of a space still supplies the one-line y.
                                if (targetString.Length <= 0)
                                {
                                    firstNamePosition = label.mFont.CalculatePrintedSize(" ", label.supportEncoding, label.symbolStyle);
                                    firstNamePosition.x = 0f;
                                }
                                else
                                {
                                    firstNamePosition = label.mFont.CalculatePrintedSize(targetString, label.supportEncoding, label.symbolStyle);
                                }
                                firstNamePosition.x = firstNamePosition.x * label.transform.localScale.x;
                                firstNamePosition.y = firstNamePosition.y * -label.transform.localScale.y;
                                firstNamePosition.x = firstNamePosition.x + 74f;
                                // Each line above the name moves the button down by the font's
                                // size plus its vertical spacing.
                                firstNamePosition.y = firstNamePosition.y - (float)(label.mFont.size + label.mFont.verticalSpacing) * lineCount;
                                firstNamePosition.y = firstNamePosition.y + label.transform.localPosition.y;
                                firstNamePosition.x = firstNamePosition.x + firstNameScale.x * 0.5f;
                                firstNamePosition.y = firstNamePosition.y + firstNameScale.y * 0.5f;
                                // Moves past the first name so the last-name search starts after
                                // it.
                                searchIndex = searchIndex + firstName.Length;
                                Vector2 lastNamePosition = label.mFont.CalculatePrintedSize(lastName, label.supportEncoding, label.symbolStyle);
                                // An empty last name would give the button a zero scale, so a tiny
                                // size is used instead.
                                if (lastNamePosition.x == 0f || lastNamePosition.y == 0f)
                                {
                                    lastNamePosition = new Vector2(0.001f, 0.001f);
                                }
                                Vector3 lastNameScale = new Vector3(lastNamePosition.x * label.transform.localScale.x, lastNamePosition.y * label.transform.localScale.y, 0f);
                                if (searchIndex < 0)
                                {
                                    searchIndex = 0;
                                }
                                if (searchIndex > label.text.Length)
                                {
                                    searchIndex = 0;
                                }
                                // The last name is found and placed with the same steps, starting
                                // just after its first name.
                                searchIndex = label.processedText.IndexOf(lastName, searchIndex);
                                lineStart = 0;
                                lineCount = 0;
                                for (int l = searchIndex; l >= 0; l--)
                                {
                                    if (label.processedText[l] == '\n')
                                    {
                                        lineCount = lineCount + 1;
                                        if (l >= lineStart)
                                        {
                                            lineStart = l + 1;
                                        }
                                    }
                                }
                                if (searchIndex - lineStart >= 0)
                                {
                                    targetString = label.processedText.Substring(lineStart, searchIndex - lineStart);
                                }
                                if (targetString.Length <= 0)
                                {
                                    lastNamePosition = label.mFont.CalculatePrintedSize(" ", label.supportEncoding, label.symbolStyle);
                                    lastNamePosition.x = 0f;
                                }
                                else
                                {
                                    lastNamePosition = label.mFont.CalculatePrintedSize(targetString, label.supportEncoding, label.symbolStyle);
                                }
                                lastNamePosition.x = lastNamePosition.x * label.transform.localScale.x;
                                lastNamePosition.y = lastNamePosition.y * -label.transform.localScale.y;
                                lastNamePosition.x = lastNamePosition.x + 74f;
                                lastNamePosition.y = lastNamePosition.y - (float)(label.mFont.size + label.mFont.verticalSpacing) * lineCount;
                                lastNamePosition.y = lastNamePosition.y + label.transform.localPosition.y;
                                lastNamePosition.x = lastNamePosition.x + lastNameScale.x * 0.5f;
                                lastNamePosition.y = lastNamePosition.y + lastNameScale.y * 0.5f;
                                // Leaves searchIndex after this target's last name, ready for the
                                // next target.
                                searchIndex = searchIndex + lastName.Length;
                                // Two buttons per target, both carrying the target's ID in
                                // GUIAttachID and both opening GUIProfile.ShowProfilePage.
                                GameObject buttonPrefab = Resources.Load("Spacebook/TransparentButton") as GameObject;
                                GameObject firstNameButton = NGUITools.AddChild(itemObject, buttonPrefab);
                                firstNameButton.name = "FirstNameButton";
                                GameObject lastNameButton = NGUITools.AddChild(itemObject, buttonPrefab);
                                lastNameButton.name = "LastNameButton";
                                firstNameButton.AddComponent<GUIAttachID>().ID = entry.TargetNPCIDs[j];
                                UIEventListener.Get(firstNameButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIProfile>().ShowProfilePage);
                                lastNameButton.AddComponent<GUIAttachID>().ID = entry.TargetNPCIDs[j];
                                UIEventListener.Get(lastNameButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIProfile>().ShowProfilePage);
                                firstNameButton.transform.localScale = firstNameScale;
                                firstNameButton.transform.localPosition = firstNamePosition;
                                lastNameButton.transform.localScale = lastNameScale;
                                lastNameButton.transform.localPosition = lastNamePosition;
                            }
                        }
                        // Entries tied to an event get a button over the "(click to view event)"
                        // text that ProcessTargetTexts appended. It is placed with the same
                        // line-measuring steps and opens the event page.
                        if (entry.EventID != -1)
                        {
                            string eventLinkText = "[CC0000](click to view event)[0B3852]";
                            int eventIndex = 0;
                            int lineStart = 0;
                            string probablyLocationName = string.Empty;
                            // The button is sized from the printed size of the whole link string,
                            // colour tags included.
                            Vector2 eventPosition = label.mFont.CalculatePrintedSize(eventLinkText, label.supportEncoding, label.symbolStyle);
                            Vector3 eventScale = new Vector3(eventPosition.x * label.transform.localScale.x, eventPosition.y * label.transform.localScale.y, 0f);
                            if (eventIndex < 0)
                            {
                                eventIndex = 0;
                            }
                            else if (eventIndex > label.text.Length)
                            {
                                eventIndex = 0;
                            }
                            eventIndex = label.processedText.IndexOf(eventLinkText, eventIndex);
                            lineStart = 0;
                            int lineCount = 0;
                            for (int m = eventIndex; m >= 0; m--)
                            {
                                if (label.processedText[m] == '\n')
                                {
                                    lineCount = lineCount + 1;
                                    if (m >= lineStart)
                                    {
                                        lineStart = m + 1;
                                    }
                                }
                            }
                            // The text from the line start up to the link is measured for x. When
                            // the link isn't found, eventIndex is -1 and nothing is taken.
                            if (label.processedText.Length > 0 && eventIndex - lineStart > -1)
                            {
                                probablyLocationName = label.processedText.Substring(lineStart, eventIndex - lineStart);
                            }
                            if (probablyLocationName.Length <= 0)
                            {
                                eventPosition = label.mFont.CalculatePrintedSize(" ", label.supportEncoding, label.symbolStyle);
                                eventPosition.x = 0f;
                            }
                            else
                            {
                                eventPosition = label.mFont.CalculatePrintedSize(probablyLocationName, label.supportEncoding, label.symbolStyle);
                            }
                            eventPosition.x = eventPosition.x * label.transform.localScale.x;
                            eventPosition.y = eventPosition.y * -label.transform.localScale.y;
                            eventPosition.x = eventPosition.x + 74f;
                            eventPosition.y = eventPosition.y - (float)(label.mFont.size + label.mFont.verticalSpacing) * lineCount;
                            eventPosition.y = eventPosition.y + label.transform.localPosition.y;
                            eventPosition.x = eventPosition.x + eventScale.x * 0.5f;
                            eventPosition.y = eventPosition.y + eventScale.y * 0.5f;
                            eventIndex = eventIndex + eventLinkText.Length;
                            GameObject buttonPrefab = Resources.Load("Spacebook/TransparentButton") as GameObject;
                            GameObject eventButton = NGUITools.AddChild(itemObject, buttonPrefab);
                            eventButton.name = "EventButton";
                            eventButton.AddComponent<GUIAttachID>().ID = entry.EventID;
                            UIEventListener.Get(eventButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIEventPage>().ShowEventPage);
                            eventButton.transform.localScale = eventScale;
                            eventButton.transform.localPosition = eventPosition;
                        }
                    }
                    catch (UnityException unityException)
                    {
                        // Only UnityException is caught. The log records the failure, and the row
                        // keeps whatever had already been set.
                        Debug.Log("Writing to the feed " + unityException.Message);
                    }
                    break;
                case "InfoText":
                    // Timestamp and creator name are shown in capitals on every row.
                    label.text = entry.getTimestamp().ToUpper();
                    break;
                case "CreatorNameText":
                    label.text = entry.getCreatorName().ToUpper();
                    break;
            }
        }
        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "CreatorName":
                    // The creator's ID goes to the CreatorName button's GUIProfileManager.
                    button.gameObject.GetComponent<GUIProfileManager>().ID = entry.CreatorID;
                    break;
            }
        }
        // The first profile picture in the row is drawn for the creator at normal size.
        GUIProfilePicture profilePicture = itemObject.GetComponentsInChildren<GUIProfilePicture>(true)[0];
        profilePicture.character = entry.getCreator();
        profilePicture.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
        // statusBackground stays null if the row has no StatusBG sprite; the highlight branches
        // below use it without a check.
        UISprite statusBackground = null;
        UISprite[] sprites = itemObject.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == "StatusBG")
            {
                statusBackground = sprites[i];
            }
            else if (sprites[i].name == "Picture" && entry.TargetType == "Item")
            {
                // Item rows show the item's sprite, whose sprite name is its NonNPCTargetID.
                sprites[i].spriteName = entry.NonNPCTargetID.ToString();
            }
        }
        Transform[] transforms = itemObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            Transform child = transforms[i];
            if (child.name == "StatusBottom")
            {
                // Lowers StatusBottom and grows the collider by 15 units per unit of text height.
                // Re-centring at -size.y/2 keeps the collider hanging down from the row's origin.
                // Example: textHeight 3 adds 45, so a 100-high collider becomes 145, centred at
                // -72.5.
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y - 15f * textHeight, child.localPosition.z);
                float extraHeight = 15f * textHeight;
                BoxCollider boxCollider = itemObject.GetComponent<BoxCollider>();
                boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y + extraHeight, boxCollider.size.z);
                boxCollider.center = new Vector3(boxCollider.center.x, -(boxCollider.size.y / 2f), boxCollider.center.z);
                // Highlights: on the feed, another character's entry naming the player gets a
                // yellow tint pulsing from white, and the player's own entries are grey. On a
                // profile page other than the player's, the player's own entries are yellow.
                if (entry.CreatorID != 0)
                {
                    if (entry.TargetNPCIDs.Contains(0) && this.showFeed)
                    {
                        statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                        statusBackground.transform.localScale = boxCollider.size;
                        TweenColor tween = TweenColor.Begin(statusBackground.gameObject, 1f, statusBackground.color);
                        tween.from = Color.white;
                        tween.style = UITweener.Style.Loop;
                    }
                }
                else if (this.showFeed)
                {
                    statusBackground.color = new Color(0.5f, 0.5f, 0.5f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
                else if (this.showProfile && entry.CreatorID == 0 && base.gameObject.GetComponent<GUIProfile>().profileShowingID != 0)
                {
                    statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
                // Like display is built under StatusBottom after it has been moved.
                base.GetComponent<GUILikeManager>().DisplayLikes(entry, child.gameObject);
            }
            else if (child.name == "SeenObject" && !entry.seenBy)
            {
                // Removes the SeenObject marker when the entry's seenBy flag is false.
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        try
        {
            // The first image button in the row, inactive ones included, is used as the like
            // button. Its GUIAttachID receives the entry ID for GUILikeManager.ClickLike.
            UIImageButton likeButton = itemObject.GetComponentsInChildren<UIImageButton>(true)[0];
            if (likeButton != null)
            {
                likeButton.gameObject.GetComponent<GUIAttachID>().ID = entry.EntryID;
                UIEventListener.Get(likeButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUILikeManager>().ClickLike);
            }
            else
            {
                Debug.Log(string.Concat("WARNING: couldn't find likebutton on entry ", entry.EntryID, " was null"));
            }
        }
        catch (UnityException exception)
        {
            Debug.Log(string.Concat(new object[] { "ERROR: Problem with setting likebutton on entry ", entry.EntryID, "\n", exception.Message }));
        }
        // Returns the row's transform to the caller.
        return itemObject.transform;
    }

    /// <summary>
    /// Builds a station-update row: story updates in red and all others in black, with profile
    /// buttons over each named character. There are no target-object buttons, no event link and no
    /// Succubus casing. StatusBottom is lowered by 10 per unit of text height only when the text is
    /// taller than 1, and the collider is not resized.
    /// </summary>
    public void WriteStationUpdateFeedItem(SpacebookEntry entry)
    {
        GameObject prefab = Resources.Load("Spacebook/SpacebookStationUpdateItem") as GameObject;
        GameObject itemObject = NGUITools.AddChild(this.list.gameObject, prefab);
        itemObject.name = entry.EntryID.ToString();
        itemObject.GetComponentsInChildren<GUISpacebookItem>(true)[0].ID = entry.EntryID;
        UILabel[] labels = itemObject.GetComponentsInChildren<UILabel>(true);
        this.targetIndices.Clear();
        // Starts at 0, so a row without a PostText label leaves StatusBottom where it is.
        float textHeight = 0f;
        foreach (UILabel label in labels)
        {
            switch (label.gameObject.name)
            {
                case "PostText":
                    if (entry.StationUpdateCategory != Spacebook.stationUpdateCategories.story_updates)
                    {
                        label.color = Color.black;
                    }
                    else
                    {
                        label.color = Color.red;
                    }
                    label.text = this.ProcessTargetTexts(entry, this.targetIndices);
                    // Uses the same name-locating steps as WriteFeedItem, but compares names in
                    // their original case.
                    if (entry.TargetNPCIDs.Count > 0)
                    {
                        int searchIndex = 0;
                        for (int j = 0; j < entry.TargetNPCIDs.Count; j++)
                        {
                            Vector2 lastNamePosition;
                            Vector2 firstNamePosition;
                            string firstName;
                            string lastName;
                            string targetString = string.Empty;
                            firstName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).FirstName;
                            lastName = GameMain.Instance.GetCharacter(entry.TargetNPCIDs[j]).LastName;
                            firstNamePosition = label.mFont.CalculatePrintedSize(firstName, label.supportEncoding, label.symbolStyle);
                            Vector3 firstNameScale = new Vector3(firstNamePosition.x * label.transform.localScale.x, firstNamePosition.y * label.transform.localScale.y, 0f);
                            if (searchIndex < 0)
                            {
                                searchIndex = 0;
                            }
                            else if (searchIndex > label.text.Length)
                            {
                                searchIndex = 0;
                            }
                            searchIndex = label.processedText.IndexOf(firstName, searchIndex);
                            int lineStart = 0;
                            int lineCount = 0;
                            for (int k = searchIndex; k >= 0; k--)
                            {
                                if (label.processedText[k] == '\n')
                                {
                                    lineCount = lineCount + 1;
                                    if (k >= lineStart)
                                    {
                                        lineStart = k + 1;
                                    }
                                }
                            }
                            if (searchIndex - lineStart > 0)
                            {
                                targetString = label.processedText.Substring(lineStart, searchIndex - lineStart);
                            }
                            if (targetString.Length <= 0)
                            {
                                firstNamePosition = label.mFont.CalculatePrintedSize(" ", label.supportEncoding, label.symbolStyle);
                                firstNamePosition.x = 0f;
                            }
                            else
                            {
                                firstNamePosition = label.mFont.CalculatePrintedSize(targetString, label.supportEncoding, label.symbolStyle);
                            }
                            firstNamePosition.x = firstNamePosition.x * label.transform.localScale.x;
                            firstNamePosition.y = firstNamePosition.y * -label.transform.localScale.y;
                            firstNamePosition.x = firstNamePosition.x + 74f;
                            firstNamePosition.y = firstNamePosition.y - (float)(label.mFont.size + label.mFont.verticalSpacing) * lineCount;
                            firstNamePosition.y = firstNamePosition.y + label.transform.localPosition.y;
                            firstNamePosition.x = firstNamePosition.x + firstNameScale.x * 0.5f;
                            firstNamePosition.y = firstNamePosition.y + firstNameScale.y * 0.5f;
                            searchIndex = searchIndex + firstName.Length;
                            lastNamePosition = label.mFont.CalculatePrintedSize(lastName, label.supportEncoding, label.symbolStyle);
                            if (lastNamePosition.x == 0f || lastNamePosition.y == 0f)
                            {
                                lastNamePosition = new Vector2(0.001f, 0.001f);
                            }
                            Vector3 lastNameScale = new Vector3(lastNamePosition.x * label.transform.localScale.x, lastNamePosition.y * label.transform.localScale.y, 0f);
                            if (searchIndex < 0)
                            {
                                searchIndex = 0;
                            }
                            else if (searchIndex > label.text.Length)
                            {
                                searchIndex = 0;
                            }
                            searchIndex = label.processedText.IndexOf(lastName, searchIndex);
                            lineStart = 0;
                            lineCount = 0;
                            for (int l = searchIndex; l >= 0; l--)
                            {
                                if (label.processedText[l] == '\n')
                                {
                                    lineCount = lineCount + 1;
                                    if (l >= lineStart)
                                    {
                                        lineStart = l + 1;
                                    }
                                }
                            }
                            if (searchIndex - lineStart >= 0)
                            {
                                targetString = label.processedText.Substring(lineStart, searchIndex - lineStart);
                            }
                            if (targetString.Length <= 0)
                            {
                                lastNamePosition = label.mFont.CalculatePrintedSize(" ", label.supportEncoding, label.symbolStyle);
                                lastNamePosition.x = 0f;
                            }
                            else
                            {
                                lastNamePosition = label.mFont.CalculatePrintedSize(targetString, label.supportEncoding, label.symbolStyle);
                            }
                            lastNamePosition.x = lastNamePosition.x * label.transform.localScale.x;
                            lastNamePosition.y = lastNamePosition.y * -label.transform.localScale.y;
                            lastNamePosition.x = lastNamePosition.x + 74f;
                            lastNamePosition.y = lastNamePosition.y - (float)(label.mFont.size + label.mFont.verticalSpacing) * lineCount;
                            lastNamePosition.y = lastNamePosition.y + label.transform.localPosition.y;
                            lastNamePosition.x = lastNamePosition.x + lastNameScale.x * 0.5f;
                            lastNamePosition.y = lastNamePosition.y + lastNameScale.y * 0.5f;
                            searchIndex = searchIndex + lastName.Length;
                            GameObject buttonPrefab = Resources.Load("Spacebook/TransparentButton") as GameObject;
                            GameObject firstNameButton = NGUITools.AddChild(itemObject, buttonPrefab);
                            firstNameButton.name = "FirstNameButton";
                            GameObject lastNameButton = NGUITools.AddChild(itemObject, buttonPrefab);
                            lastNameButton.name = "LastNameButton";
                            firstNameButton.AddComponent<GUIAttachID>().ID = entry.TargetNPCIDs[j];
                            UIEventListener.Get(firstNameButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIProfile>().ShowProfilePage);
                            lastNameButton.AddComponent<GUIAttachID>().ID = entry.TargetNPCIDs[j];
                            UIEventListener.Get(lastNameButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUIProfile>().ShowProfilePage);
                            firstNameButton.transform.localScale = firstNameScale;
                            firstNameButton.transform.localPosition = firstNamePosition;
                            lastNameButton.transform.localScale = lastNameScale;
                            lastNameButton.transform.localPosition = lastNamePosition;
                        }
                    }
                    textHeight = label.relativeSize.y;
                    break;
                case "InfoText":
                    label.text = entry.getTimestamp().ToUpper();
                    break;
            }
        }
        Transform[] transforms = itemObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            Transform child = transforms[i];
            if (child.name == "StatusBottom")
            {
                // Example: textHeight 2 lowers StatusBottom by 20, while a post 1 high or less
                // stays put.
                if (textHeight > 1f)
                {
                    child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y - 10f * textHeight, child.localPosition.z);
                }
                base.GetComponent<GUILikeManager>().DisplayLikes(entry, child.gameObject);
            }
        }
        // GetComponentInChildren without includeInactive finds only an active image button. This
        // row needs one carrying a GUIAttachID for the like handler.
        UIImageButton likeButton = itemObject.GetComponentInChildren<UIImageButton>();
        likeButton.gameObject.GetComponent<GUIAttachID>().ID = entry.EntryID;
        UIEventListener.Get(likeButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUILikeManager>().ClickLike);
    }

    /// <summary>
    /// Builds a two-person row for wall posts, with the creator and target names in their own
    /// labels and buttons. The target button uses TargetNPCIDs[0], so the list must not be empty.
    /// No buttons are laid over the post text.
    /// </summary>
    public Transform WriteExchangedFeedItem(SpacebookEntry entry)
    {
        GameObject prefab = Resources.Load("Spacebook/SpacebookExchangedItem") as GameObject;
        GameObject itemObject = NGUITools.AddChild(this.list.gameObject, prefab);
        itemObject.name = entry.EntryID.ToString();
        itemObject.GetComponent<GUISpacebookItem>().ID = entry.EntryID;
        UILabel[] labels = itemObject.GetComponentsInChildren<UILabel>(true);
        UIButton[] buttons = itemObject.GetComponentsInChildren<UIButton>(true);
        // Sprites are gathered without includeInactive, so a StatusBG on an inactive object is not
        // found.
        UISprite[] sprites = itemObject.GetComponentsInChildren<UISprite>();
        this.targetIndices.Clear();
        float textHeight = 1f;
        foreach (UILabel label in labels)
        {
            switch (label.gameObject.name)
            {
                case "PostText":
                    label.text = this.ProcessTargetTexts(entry, this.targetIndices);
                    // The height is read before uppercasing; the Succubus change alters only
                    // letter case.
                    textHeight = label.relativeSize.y;
                    if (entry.getCreator().SpeciesID == (int)Character.SpeciesType.Succubus)
                    {
                        label.text = label.text.ToUpper();
                    }
                    break;
                case "InfoText":
                    label.text = entry.getTimestamp().ToUpper();
                    break;
                case "CreatorNameText":
                    label.text = entry.getCreatorName().ToUpper();
                    break;
                case "TargetNameText":
                    label.text = entry.getTargetNPCName().ToUpper();
                    break;
            }
        }
        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "CreatorName":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = entry.CreatorID;
                    break;
                case "TargetName":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = entry.TargetNPCIDs[0];
                    break;
            }
        }
        GUIProfilePicture profilePicture = itemObject.GetComponentsInChildren<GUIProfilePicture>(true)[0];
        profilePicture.character = entry.getCreator();
        profilePicture.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
        UISprite statusBackground = null;
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == "StatusBG")
            {
                statusBackground = sprites[i];
            }
        }
        Transform[] transforms = itemObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            Transform child = transforms[i];
            if (child.name == "StatusBottom")
            {
                // StatusBottom moves down 10 per unit of text height while the collider grows by
                // 15.
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y - 10f * textHeight, child.localPosition.z);
                float extraHeight = 15f * textHeight;
                BoxCollider boxCollider = itemObject.GetComponent<BoxCollider>();
                boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y + extraHeight, boxCollider.size.z);
                boxCollider.center = new Vector3(boxCollider.center.x, -(boxCollider.size.y / 2f), boxCollider.center.z);
                // Order matters for the player's own posts: this test tints them yellow, then on
                // the feed the grey branch overwrites it. They end up grey on the feed and yellow
                // on profile pages.
                if (entry.CreatorID == 0)
                {
                    statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
                if (entry.CreatorID != 0)
                {
                    if (entry.TargetNPCIDs.Contains(0) && this.showFeed)
                    {
                        statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                        statusBackground.transform.localScale = boxCollider.size;
                        TweenColor tween = TweenColor.Begin(statusBackground.gameObject, 1f, statusBackground.color);
                        tween.from = Color.white;
                        tween.style = UITweener.Style.Loop;
                    }
                }
                else if (this.showFeed)
                {
                    statusBackground.color = new Color(0.5f, 0.5f, 0.5f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
                else if (this.showProfile && entry.CreatorID == 0 && base.gameObject.GetComponent<GUIProfile>().profileShowingID != 0)
                {
                    statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
                base.GetComponent<GUILikeManager>().DisplayLikes(entry, child.gameObject);
            }
        }
        UIImageButton likeButton = itemObject.GetComponentInChildren<UIImageButton>();
        likeButton.gameObject.GetComponent<GUIAttachID>().ID = entry.EntryID;
        UIEventListener.Get(likeButton.gameObject).onClick = new UIEventListener.VoidDelegate(base.GetComponent<GUILikeManager>().ClickLike);
        return itemObject.transform;
    }

    /// <summary>
    /// Builds a one-line "X wrote on Y's timeline." row whose name button opens the target's
    /// profile. It reads TargetNPCIDs[0], so at least one target is needed. The player's own posts
    /// get a yellow background, and StatusBottom and the collider both grow by 10 per unit of text
    /// height.
    /// </summary>
    public void WriteFeedPreviewItem(SpacebookEntry entry)
    {
        GameObject prefab = Resources.Load("Spacebook/SpacebookWroteOnWallItem") as GameObject;
        GameObject itemObject = NGUITools.AddChild(this.list.gameObject, prefab);
        itemObject.name = entry.EntryID.ToString();
        itemObject.GetComponent<GUISpacebookItem>().ID = entry.EntryID;
        UILabel[] labels = itemObject.GetComponentsInChildren<UILabel>(true);
        UIButton[] buttons = itemObject.GetComponentsInChildren<UIButton>(true);
        UISprite[] sprites = itemObject.GetComponentsInChildren<UISprite>();
        float textHeight = 1f;
        foreach (UILabel label in labels)
        {
            switch (label.gameObject.name)
            {
                case "NameText":
                    // The message is shown in the names' original case, with no uppercasing.
                    label.text = string.Concat(entry.getCreatorName(), " wrote on ", entry.getTargetNPCName(), "'s timeline.");
                    textHeight = label.relativeSize.y;
                    break;
                case "InfoText":
                    label.text = entry.getTimestamp();
                    break;
            }
        }
        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "NameTextButton":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = entry.TargetNPCIDs[0];
                    break;
            }
        }
        GUIProfilePicture profilePicture = itemObject.GetComponentsInChildren<GUIProfilePicture>(true)[0];
        profilePicture.character = entry.getCreator();
        profilePicture.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
        UISprite statusBackground = null;
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == "StatusBG")
            {
                statusBackground = sprites[i];
            }
        }
        Transform[] transforms = itemObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            Transform child = transforms[i];
            if (child.name == "StatusBottom")
            {
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y - 10f * textHeight, child.localPosition.z);
                float extraHeight = 10f * textHeight;
                BoxCollider boxCollider = itemObject.GetComponent<BoxCollider>();
                boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y + extraHeight, boxCollider.size.z);
                boxCollider.center = new Vector3(boxCollider.center.x, -(boxCollider.size.y / 2f), boxCollider.center.z);
                if (entry.CreatorID == 0)
                {
                    statusBackground.color = new Color(1f, 1f, 0f, 0.15f);
                    statusBackground.transform.localScale = boxCollider.size;
                }
            }
        }
    }

    /// <summary>
    /// Returns the entry text with "[TARGET]" replaced by a generated phrase, wrapped in NGUI
    /// colour tags. The phrase holds the place, item, song, game or job name, then up to four
    /// target names, then an event link when EventID is above -1. Alongside, it appends running
    /// character positions of those pieces to indices, counted without the tags and later shifted
    /// by the placeholder's position.
    /// </summary>
    public string ProcessTargetTexts(SpacebookEntry entry, List<int> indices)
    {
        string text;
        if (!entry.isStationUpdate)
        {
            text = entry.getEntryText();
        }
        else
        {
            // Station updates take their wording from a separate text source but use the same
            // placeholder substitution.
            text = entry.getStationUpdateEntryText();
        }
        string targetText = string.Empty;
        int targetCount = 0;
        if (entry.TargetType == "Checkin")
        {
            targetText = string.Concat(new string[] { targetText, "[CC0000]", GameMain.Instance.locations.getLocation(entry.NonNPCTargetID).Name, "[0B3852]" });
            // A check-in with no companions records 0. With companions, the first index is the
            // place name's length plus the six characters of " with ".
            if (entry.TargetNPCIDs.Count <= 0)
            {
                indices.Add(0);
            }
            else
            {
                targetText = string.Concat(targetText, " with ");
                indices.Add(GameMain.Instance.locations.getLocation(entry.NonNPCTargetID).Name.Length + 6);
            }
        }
        else if (entry.TargetType == "Item")
        {
            // Items and jobs put the name on a new line and record its length.
            targetText = string.Concat(new string[] { targetText, "\n[CC0000]", GameMain.Instance.shopAssets.getAsset(entry.NonNPCTargetID).Name, "[0B3852]" });
            indices.Add(GameMain.Instance.shopAssets.getAsset(entry.NonNPCTargetID).Name.Length);
        }
        else if (entry.TemplateItemID == 4 && entry.TemplateItemCategory == Spacebook.statusCategories.system)
        {
            // Template item 4 in the system category gets a song from the flavour component
            // appended, and its length is recorded.
            string song = GameMain.Instance.flavour.GetSong();
            targetText = targetText + song;
            indices.Add(song.Length);
        }
        else if (entry.TargetType != "Job")
        {
            // Every remaining type except Job records a starting index of 0, which the name
            // indices below build on.
            indices.Add(0);
        }
        else
        {
            string name = GameMain.Instance.jobs.getJob(entry.NonNPCTargetID).Name;
            targetText = string.Concat(new string[] { targetText, "\n[CC0000]", name, "[0B3852]" });
            indices.Add(name.Length);
        }
        // Solo entries with NonNPCTargetID 4 also append a game name from the flavour component.
        if (entry.TargetType == "Solo" && entry.NonNPCTargetID == 4)
        {
            string spacebookGame = GameMain.Instance.flavour.GetSpacebookGame();
            targetText = targetText + spacebookGame;
            indices.Add(spacebookGame.Length);
        }
        // With no targets, only the alone note and the event link can follow.
        if (entry.TargetNPCIDs.Count <= 0)
        {
            if (entry.TargetType == "Group" || entry.TargetType == "Virtuo-Augmento-Deck Program" || entry.TargetType == "Restaurant" || entry.TargetType == "Rare")
            {
                if (entry.TargetNPCIDs.Count == 0 && entry.EventID > -1)
                {
                    SocialEvent @event = GameMain.Instance.events.getEvent(entry.EventID);
                    if (@event.otherAttendees.Count > 0)
                    {
                        targetText = targetText + "...alone. :(";
                        // 12 is the length of the "...alone. :(" text appended above.
                        indices.Add(12);
                    }
                }
            }
            if (entry.EventID > -1)
            {
                // The link adds ".\n" (2 characters) and the 21-character "(click to view event)",
                // which is where the 2 and 21 come from.
                targetText = targetText + ".\n[CC0000](click to view event)[0B3852]";
                if (entry.TargetNPCIDs.Count != 0)
                {
                    indices.Add(indices[indices.Count - 1] + 2);
                    indices.Add(indices[indices.Count - 1] + 21);
                }
                else
                {
                    indices.Add(2);
                    indices.Add(21);
                }
            }
        }
        else
        {
            // At most four names are written, however many targets the entry has.
            targetCount = entry.TargetNPCIDs.Count;
            if (targetCount > 4)
            {
                targetCount = 4;
            }
            // Activity types get " with " before the names; every other type gets nothing added.
            if (entry.TargetType == "Solo" || entry.TargetType == "Group" || entry.TargetType == "Virtuo-Augmento-Deck Program" || entry.TargetType == "Restaurant" || entry.TargetType == "Rare")
            {
                targetText = string.Concat(targetText, " with ");
            }
            else
            {
                targetText = targetText + string.Empty;
            }
            for (int i = 0; i < targetCount; i++)
            {
                string nameText;
                // ID 0 stands for the player, whose name comes from thePlayer; other IDs are
                // looked up in the NPC registry. Each name adds three indices: the end of the
                // first name, the position after the space, and the end of the last name.
                if (entry.TargetNPCIDs[i] != 0)
                {
                    nameText = string.Concat("[CC0000]", GameMain.Instance.npcs.GetNPC(entry.TargetNPCIDs[i]).FirstName, " ");
                    // Example: after a check-in at "Bar" (index 9), the target "Bo Li" adds 11, 12
                    // and 14.
                    indices.Add(indices[indices.Count - 1] + GameMain.Instance.npcs.GetNPC(entry.TargetNPCIDs[i]).FirstName.Length);
                    indices.Add(indices[indices.Count - 1] + 1);
                    nameText = string.Concat(nameText, GameMain.Instance.npcs.GetNPC(entry.TargetNPCIDs[i]).LastName, "[0B3852]");
                    indices.Add(indices[indices.Count - 1] + GameMain.Instance.npcs.GetNPC(entry.TargetNPCIDs[i]).LastName.Length);
                }
                else
                {
                    nameText = string.Concat("[CC0000]", GameMain.Instance.thePlayer.FirstName, " ");
                    indices.Add(indices[indices.Count - 1] + GameMain.Instance.thePlayer.FirstName.Length);
                    indices.Add(indices[indices.Count - 1] + 1);
                    nameText = string.Concat(nameText, GameMain.Instance.thePlayer.LastName, "[0B3852]");
                    indices.Add(indices[indices.Count - 1] + GameMain.Instance.thePlayer.LastName.Length);
                }
                targetText = targetText + nameText;
                // A ", " (2 characters) follows every written name except the last one in the full
                // target list.
                if (i < entry.TargetNPCIDs.Count - 1)
                {
                    targetText = targetText + ", ";
                    indices.Add(indices[indices.Count - 1] + 2);
                }
            }
            if (entry.EventID > -1)
            {
                targetText = targetText + ".\n[CC0000](click to view event)[0B3852]";
                if (entry.TargetNPCIDs.Count != 0)
                {
                    indices.Add(indices[indices.Count - 1] + 2);
                    indices.Add(indices[indices.Count - 1] + 21);
                }
                else
                {
                    indices.Add(2);
                    indices.Add(21);
                }
            }
        }
        // Shifts every index by the position of "[TARGET]" in the text. Example: "Checked in at
        // [TARGET]" has it at 14, so indices 9, 11, 12 and 14 become 23, 25, 26 and 28. Without
        // the placeholder, IndexOf gives -1 and each index drops by one.
        int targetOffset = 0;
        if (text != null)
        {
            targetOffset = text.IndexOf("[TARGET]");
        }
        for (int j = 0; j < indices.Count; j++)
        {
            indices[j] = indices[j] + targetOffset;
        }
        // A null entry text gives an empty string, and the indices are left unshifted.
        string result = string.Empty;
        if (text != null)
        {
            result = text.Replace("[TARGET]", targetText);
        }
        return result;
    }

    /// <summary>
    /// Validator called for each typed character with the text as it was before that character. It
    /// always returns nextChar, so input is never blocked; it only drives the drop-down. Because
    /// the length check sees the old text, searching starts on the fourth keystroke, when three
    /// characters are already there.
    /// </summary>
    private char ProcessNameInput(string currentText, char nextChar)
    {
        UITable resultsTable;
        if (currentText.Length < 3)
        {
            // Clearing the box, to empty or to just a newline, tears down the drop-down and its
            // result list. One or two characters leave things as they are.
            if (currentText.Length == 0 || currentText == string.Empty | currentText == "\n")
            {
                this.searchBox.text = string.Empty;
                this.searchBoxResults.Clear();
                UnityEngine.Object.Destroy(GameObject.Find("NameBox"));
                this.searchOpen = false;
            }
        }
        else
        {
            // The drop-down is created once, 32 units below the search field and 20 units forward
            // on z. Later keystrokes find it again by its "NameBox" name.
            if (!this.searchOpen)
            {
                GameObject dropDownPrefab = Resources.Load("Spacebook/SearchName/NameDropDown") as GameObject;
                GameObject dropDown = NGUITools.AddChild(this.searchObject, dropDownPrefab);
                dropDown.transform.localPosition = new Vector3(0f, -32f, -20f);
                dropDown.name = "NameBox";
                resultsTable = dropDown.GetComponentInChildren<UITable>();
                this.searchBoxResults.Clear();
                this.searchOpen = true;
            }
            else
            {
                resultsTable = GameObject.Find("NameBox").GetComponentInChildren<UITable>();
                this.searchOpen = true;
            }
            // Matches are only ever added while typing. A narrower search keeps the earlier
            // results until the box is cleared or a result is chosen.
            List<NPC> matchedNames = GameMain.Instance.npcs.GetMatchedNames(currentText);
            foreach (NPC npc in matchedNames)
            {
                if (this.searchBoxResults.Contains(npc))
                {
                    continue;
                }
                this.searchBoxResults.Add(npc);
                GameObject resultPrefab = Resources.Load("Spacebook/SearchName/MsgNameSearchResult") as GameObject;
                GameObject result = NGUITools.AddChild(resultsTable.gameObject, resultPrefab);
                // Each result row carries the NPC's ID and shows the full name in capitals.
                result.GetComponent<GUIAttachID>().ID = npc.ID;
                result.GetComponentInChildren<UILabel>().text = npc.GetFullName().ToUpper();
                UIEventListener.Get(result).onClick = new UIEventListener.VoidDelegate(this.SelectNPCName);
            }
            resultsTable.Reposition();
        }
        return nextChar;
    }

    /// <summary>
    /// Reads the ID from the clicked result, closes the search the same way an emptied box does,
    /// and opens that character's profile.
    /// </summary>
    private void SelectNPCName(GameObject go)
    {
        int id = go.GetComponent<GUIAttachID>().ID;
        this.searchBox.text = string.Empty;
        this.searchBoxResults.Clear();
        UnityEngine.Object.Destroy(GameObject.Find("NameBox"));
        this.searchOpen = false;
        base.GetComponent<GUIProfile>().ShowProfilePage(id);
    }

    /// <summary>
    /// Page kinds stored as ints in element 0 of each lastPages entry. GoBackSpacebook casts them
    /// back, so reordering these members changes what stored history reopens.
    /// </summary>
    public enum SpacebookPageIndexes
    {
        Home,
        Profile,
        Notifications,
        MessageView,
        MessageCompose,
        FriendsPage,
        CheckIns,
        EventsList,
        EventItem,
        EventPastPage
    }
}
