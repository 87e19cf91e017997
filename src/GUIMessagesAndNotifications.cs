/*
 * Builds the in-game messaging and notifications screens as NGUI rows under the list held by the
 * GUISpacebook component, and runs a message composer. ShowNotifications lists pending friend
 * requests, message threads that still have a visible message, and relationship requests, followed
 * by "new" and "delete" buttons. ShowMessageThread draws each visible message in one thread.
 * Viewing it clears that message's unread mark and, for non-story messages, grants the rewards of
 * its template lines. ShowMessagePage builds the compose page and sets the fields that the compose
 * handlers and FixedUpdate share: recipient field, preview table, chosen line IDs and cached
 * buttons. So it must run before any of those handlers. A message is sent once a recipient is
 * chosen and exactly four template lines have been picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIMessagesAndNotifications : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake from the same GameObject. Every page method adds its rows under sb.list,
    /// and most also call its page-closing, history and notification members.
    /// </summary>
    GUISpacebook sb;

    /// <summary>
    /// True while the "ComposeBox" line picker from ShowDropDown exists. ShowDropDown flips it on
    /// each click, and SelectedMessageLine clears it after a pick.
    /// </summary>
    public bool isOpen;
    /// <summary>
    /// True once the "NameBox" dropdown exists, so ProcessNameInput reuses the box instead of
    /// adding another. SelectMessageName clears it when it destroys the box.
    /// </summary>
    public bool nameSearchOpen;

    /// <summary>
    /// Table found by the name "PreviewList" when the compose page is built. It gets one
    /// composed-line row per entry appended to lineItems.
    /// </summary>
    UITable previewGrid;
    /// <summary>
    /// Table inside the NameBox dropdown that holds one search-result row per matched NPC ID.
    /// </summary>
    UITable nameGrid;
    /// <summary>
    /// Recipient input on the compose page. Its GUIAttachID.ID holds the chosen recipient, and
    /// FixedUpdate, SubmitMessage and ReplaceTargetText read it from there rather than from the
    /// typed text.
    /// </summary>
    UIInput namefield;

    /// <summary>
    /// Template item IDs of the chosen lines, in order. The count picks which line position is
    /// offered next and gates sending at exactly 4. It is replaced with a new list each time the
    /// compose page is built.
    /// </summary>
    List<int> lineItems;

    /// <summary>
    /// Cached by ShowMessagePage so FixedUpdate can enable or disable these buttons each step.
    /// </summary>
    UIButton msgInputButton;
    UIButton msgSubmitButton;

    /// <summary>
    /// FixedUpdate tests this with Unity's implicit bool, which is false before the first compose
    /// page is built and after its object is destroyed.
    /// </summary>
    GameObject msgPage;

	// Use this for initialization
	void Awake ()
    {
        // Every page method dereferences sb, so this component must sit on the same GameObject.
        sb = this.GetComponent<GUISpacebook>();

	}

    /// <summary>
    /// Polls the compose page on every physics step and overrides the disabled state
    /// ShowMessagePage sets. With a recipient and 2 lines, the input button is enabled with "CLICK
    /// TO COMPOSE NEXT LINE" and submit is off. With 4 lines, both are enabled and the label reads
    /// "READY TO SEND MESSAGE".
    /// </summary>
    void FixedUpdate()
    {

        if (msgPage)
        {
            // An ID of 0 counts as "no recipient chosen". SelectMessageName writes the chosen ID
            // into this component.
            if (namefield.gameObject.GetComponent<GUIAttachID>().ID != 0)
            {
                msgInputButton.isEnabled = true;

                // At 4 lines the input button stays enabled, but ShowDropDown takes no action at
                // that count, so only submit does anything.
                if (lineItems.Count == 4)
                {
                    msgSubmitButton.isEnabled = true;
                    msgInputButton.GetComponentInChildren<UILabel>().text = "READY TO SEND MESSAGE";
                }
                else
                {
                    msgInputButton.GetComponentInChildren<UILabel>().text = "CLICK TO COMPOSE NEXT LINE";
                    msgSubmitButton.isEnabled = false;
                }

            }
            else
            {
                msgInputButton.isEnabled = false;
                msgSubmitButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Click handler: has sb refresh notification state first, then draws the list as a new visit
    /// rather than a back step.
    /// </summary>
    public void ShowMessages(GameObject go)
    {
        sb.UpdateNotifications();
        ShowNotifications(false);
    }

    /// <summary>
    /// pressedBack true means the page is reached by going back, so the history entry is not added
    /// and sb.pressedBackCount is kept. Rows are added as friend requests, message threads,
    /// relationship requests, then the two buttons, and sb.list.Reposition lays them out.
    /// </summary>
    public void ShowNotifications(bool pressedBack)
    {
        sb.CloseSpacebookPages();
        sb.showMessages = true;

        if (!pressedBack)
        {
            sb.pressedBackCount = 0;
            sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.Notifications,0);
        }

        // The tutorial step is requested only while contextual tutorials are on and the
        // openedNotifications flag is still false.
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedNotifications)
        {
            GameMain.Instance.tutorialController.ShowStep_openedNotifications();
        }

        foreach (int fr in GameMain.Instance.thePlayer.pendingFriendReqs)
        {
            AddNotificationItem(GameMain.Instance.npcs.GetNPC(fr));
        }
        
        // A thread gets a preview row only if it is not hidden and has at least one message whose
        // Deleted flag is false. For example, a thread whose three messages are all deleted gets
        // no row. This guarantee keeps msg non-null inside AddMessagePreviewItem.
        foreach (CharacterSBMsgThread thread in GameMain.Instance.thePlayer.MessageThreads)
        {
            if (!thread.hidden)
            {
                bool cleanThread = false;
                foreach (int messageID in thread.Messages)
                {
                    SpacebookMessageEntry msg = GameMain.Instance.spacebookMessages.GetMessage(messageID);
                    if (!msg.Deleted)
                    {
                        cleanThread = true;
                    }
                }

                if (cleanThread)
                {
                    AddMessagePreviewItem(thread);
                }
            }
        }

        foreach (int relReq in GameMain.Instance.thePlayer.pendingRelationshipReqs)
        {
            AddRelationshipItem(GameMain.Instance.npcs.GetNPC(relReq));
        }
            
        // Both buttons come from the same generic prefab and start at the same local position.
        // Their final placement comes from the Reposition call at the end.
        GameObject newMsg = (GameObject) Resources.Load("Panels/Components/Button");
        newMsg = NGUITools.AddChild(sb.list.gameObject, newMsg);
        newMsg.name = "NewMessageButton";
        // Only this button gets the "TableFirstItem" tag. The delete button below is left
        // untagged.
        newMsg.tag = "TableFirstItem";
        newMsg.GetComponentInChildren<UILabel>().text = "NEW MESSAGE";

        newMsg.transform.localPosition = new Vector3(0, 150, 0);

        UIEventListener.Get(newMsg).onClick = ShowMessagePage;


        GameObject deleteMsgs = (GameObject)Resources.Load("Panels/Components/Button");
        deleteMsgs = NGUITools.AddChild(sb.list.gameObject, deleteMsgs);
        deleteMsgs.name = "DeleteNotificationsButton";
        deleteMsgs.GetComponentInChildren<UILabel>().text = "DELETE MESSAGES";

        deleteMsgs.transform.localPosition = new Vector3(0, 150, 0);

        UIEventListener.Get(deleteMsgs).onClick = DeleteMessages;

        sb.list.Reposition();
    }

    /// <summary>
    /// Nothing is removed from the message store. Each message of every thread gets Deleted = true
    /// and loses its unread mark, each thread gets hidden = true, and the list is then rebuilt
    /// without them.
    /// </summary>
    private void DeleteMessages(GameObject go)
    {
        foreach (CharacterSBMsgThread thread in GameMain.Instance.thePlayer.MessageThreads)
        {
            foreach (int messageID in thread.Messages)
            {
                SpacebookMessageEntry msg = GameMain.Instance.spacebookMessages.GetMessage(messageID);
                msg.Deleted = true;
                // The Contains check means only IDs actually in the unread collection are removed.
                if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(messageID))
                {
                    GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Remove(messageID);
                }
            }
            thread.hidden = true;
        }

        ShowNotifications(false);
    }

    /// <summary>
    /// The clicked delete button's GUIAttachID.ID carries the thread ID set by
    /// AddMessagePreviewItem. The thread is hidden as well as having all its messages flagged, then
    /// the notifications list is rebuilt.
    /// </summary>
    private void DeleteMessageThread(GameObject go)
    {
        int threadID = go.GetComponent<GUIAttachID>().ID;
        CharacterSBMsgThread thread = GameMain.Instance.thePlayer.getMessageThread(threadID);
        foreach (int messageID in thread.Messages)
        {
            SpacebookMessageEntry msg = GameMain.Instance.spacebookMessages.GetMessage(messageID);
            msg.Deleted = true;
            if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(messageID))
            {
                GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Remove(messageID);
            }
        }
        thread.hidden = true;

        ShowNotifications(false);
    }

    /// <summary>
    /// ID holds the thread and otherUsefulNumber holds the message. ShowMessageThread sets both on
    /// each row's delete button. Only this message is flagged, and the thread is not hidden even if
    /// it now has no visible message.
    /// </summary>
    private void DeleteIndividualMessage(GameObject go)
    {
        int threadID = go.GetComponent<GUIAttachID>().ID;
        int messageID = go.GetComponent<GUIAttachID>().otherUsefulNumber;
        
        if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(messageID))
        {
            GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Remove(messageID);
        }

        SpacebookMessageEntry msg = GameMain.Instance.spacebookMessages.GetMessage(messageID);
        msg.Deleted = true;

        // The same button is passed on. ShowMessageThread(GameObject) reads its ID, which is the
        // thread ID, so the same thread is redrawn, and this is recorded as a new visit.
        ShowMessageThread(go);
    }

    /// <summary>
    /// Builds one row for a pending friend request. The row is named after the NPC ID, the sender's
    /// name is shown in upper case, and the "CreatorName" button's GUIProfileManager gets the NPC
    /// ID.
    /// </summary>
    private void AddNotificationItem(NPC npc)
    {
        GameObject GUIpreview = Resources.Load("Spacebook/NotificationItem") as GameObject;

        GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
        newGUI.name = npc.ID.ToString();

        UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
        UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();

        GUIProfilePicture pic = newGUI.GetComponentInChildren<GUIProfilePicture>();
        pic.character = npc;
        pic.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);

        foreach (UILabel l in labels)
        {
            switch (l.gameObject.name)
            {
                case "CreatorNameText":
                    l.text = npc.GetFullName().ToUpper();
                    break;

                // InfoText keeps whatever text the prefab supplies.
                case "InfoText":
                    break;
            }
        }

        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "CreatorName":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = npc.ID;
                    break;
            }
        }
    }

    /// <summary>
    /// Like AddNotificationItem, but the row root's GUIProfileManager also gets the NPC ID. The
    /// name goes into the label on an object named "CreatorName" instead of "CreatorNameText".
    /// </summary>
    private void AddRelationshipItem(NPC npc)
    {
        GameObject GUIpreview = Resources.Load("Spacebook/RelationshipNotificationItem") as GameObject;

        GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
        newGUI.GetComponent<GUIProfileManager>().ID = npc.ID;
        newGUI.name = npc.ID.ToString();

        UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
        UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();

        foreach (UILabel l in labels)
        {
            switch (l.gameObject.name)
            {
                case "CreatorName":
                    l.text = npc.GetFullName().ToUpper();
                    break;

                case "InfoText":
                    break;
            }
        }

        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "CreatorName":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = npc.ID;
                    break;
            }
        }

        GUIProfilePicture pic = newGUI.GetComponentInChildren<GUIProfilePicture>();
        pic.character = npc;
        pic.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
    }

    /// <summary>
    /// The loop leaves msg as the last non-deleted message in thread order, and sets unread if any
    /// non-deleted message is still in the unread collection. Example: with messages [10, 11, 12],
    /// where 12 is deleted and 10 is unread, the preview uses 11 and still pulses as unread.
    /// </summary>
    private void AddMessagePreviewItem(CharacterSBMsgThread thread)
    {
        GameObject GUIpreview = Resources.Load("Spacebook/Messages/MessageItem") as GameObject;

        GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
        newGUI.name = thread.ThreadID.ToString();

        UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
        UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();
        UISprite[] sprites = newGUI.GetComponentsInChildren<UISprite>();

        // The name label uses the thread's FriendID, while the picture further down uses
        // msg.SenderID, and these need not be the same character.
        NPC player = GameMain.Instance.npcs.GetNPC(thread.FriendID);
        SpacebookMessageEntry msg = null;
        bool unread = false;
        for (int i = 0; i < thread.Messages.Count; i++)
        {
            if (!GameMain.Instance.spacebookMessages.GetMessage(thread.Messages[i]).Deleted)
            {
                msg = GameMain.Instance.spacebookMessages.GetMessage(thread.Messages[i]);
                if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(msg.EntryID))
                {
                    unread = true;
                }
            }
        }

        // An unread row's background ping-pongs between white and yellow over 1.5 seconds. A read
        // row loses its background sprite component, though not its GameObject.
        for (int s = 0; s < sprites.Length; s++)
        {
            if (sprites[s].name == "PreviewBackground")
            {
                if (unread)
                {
                    TweenColor tc = TweenColor.Begin(sprites[s].gameObject, 1.5f, Color.yellow);
                    tc.from = Color.white;
                    tc.style = UITweener.Style.PingPong;
                }
                else
                {
                    Destroy(sprites[s]);
                }
            }
        }

        foreach (UILabel l in labels)
        {
            switch (l.gameObject.name)
            {
                case "FromNameText":
                    l.text = player.GetFullName();
                    break;

                case "PreviewText":
                    l.text = msg.getPreviewText();
                    break;

                case "InfoText":
                    l.text = msg.getTimestamp();
                    break;
            }
        }

        foreach (UIButton button in buttons)
        {
            switch (button.gameObject.name)
            {
                case "FromName":
                    button.gameObject.GetComponent<GUIProfileManager>().ID = thread.FriendID;
                    break;

                case "TextButton":
                    button.gameObject.GetComponent<GUIAttachID>().ID = thread.ThreadID;
                    UIEventListener.Get(button.gameObject).onClick = ShowMessageThread;
                    break;

                case "DeleteMsgButton":
                    button.gameObject.GetComponent<GUIAttachID>().ID = thread.ThreadID;
                    // otherUsefulNumber is filled here, but DeleteMessageThread reads only the
                    // thread ID.
                    button.gameObject.GetComponent<GUIAttachID>().otherUsefulNumber = msg.EntryID;
                    UIEventListener.Get(button.gameObject).onClick = DeleteMessageThread;
                    break;
            }
        }

        // Passing true includes inactive children, so the first GUIProfilePicture is found even if
        // it is hidden.
        GUIProfilePicture pic = newGUI.GetComponentsInChildren<GUIProfilePicture>(true)[0];
        pic.character = GameMain.Instance.GetCharacter(msg.SenderID);
        pic.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
    }

    /// <summary>
    /// Click handler for a preview row's TextButton, whose GUIAttachID.ID holds the thread ID.
    /// </summary>
    public void ShowMessageThread(GameObject go)
    {
        int tID = go.GetComponent<GUIAttachID>().ID;
        ShowMessageThread(tID, false);
    }

    /// <summary>
    /// Draws each non-deleted message as a row named "A_" plus its ID, then a reply button named
    /// "Z_NewMessageButton". Drawing a message also consumes its unread mark, so viewing the thread
    /// counts as reading it.
    /// </summary>
    public void ShowMessageThread(int ID, bool pressedBack)
    {
        sb.CloseSpacebookPages();
        sb.showMessages = true;

        if (!pressedBack)
        {
            sb.pressedBackCount = 0;
            sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.MessageView, ID);
        }

        CharacterSBMsgThread thread = GameMain.Instance.thePlayer.getMessageThread(ID);
        foreach (int messageID in thread.Messages)
        {
            SpacebookMessageEntry msg = GameMain.Instance.spacebookMessages.GetMessage(messageID);
            // The sender is looked up for every message, deleted or not.
            Character c = GameMain.Instance.GetCharacter(msg.SenderID);
            if (!msg.Deleted)
            {
                float backgroundHeight = 0;
                // Story messages use their own prefab and, unlike ordinary messages below, grant
                // no template rewards when first read.
                if (msg.isStoryMsg)
                {
                    GameObject GUIpreview = Resources.Load("Spacebook/Messages/StoryMessageItem") as GameObject;

                    GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
                    newGUI.name = "A_" + messageID;

                    UISprite[] sprites = newGUI.GetComponentsInChildren<UISprite>();
                    UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
                    UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();

                    foreach (UILabel l in labels)
                    {
                        switch (l.gameObject.name)
                        {
                            case "FromNameText":
                                l.text = c.GetFullName();
                                break;

                            case "PreviewText":
                                l.text = msg.getText();
                                // The height is read after the text is set, so it reflects the
                                // full message. It is used only for unread rows, where the
                                // background's y scale becomes backgroundHeight * 20; for example,
                                // 3 gives 60.
                                backgroundHeight = l.relativeSize.y;
                                break;

                            case "InfoText":
                                l.text = msg.getTimestamp();
                                break;
                        }
                    }

                    foreach (UIButton button in buttons)
                    {
                        switch (button.gameObject.name)
                        {
                            case "FromName":
                                button.gameObject.GetComponent<GUIProfileManager>().ID = c.ID;
                                break;

                            case "DeleteMsgButton":
                                button.gameObject.GetComponent<GUIAttachID>().ID = thread.ThreadID;
                                button.gameObject.GetComponent<GUIAttachID>().otherUsefulNumber = messageID;
                                UIEventListener.Get(button.gameObject).onClick = DeleteIndividualMessage;
                                break;

                            // This turns the text button into a profile link: a GUIProfileManager
                            // gets the sender ID, the thread-ID component is removed, and a
                            // UIButtonMessage is added that calls "ClickProfile" on click.
                            case "TextButton":
                                button.gameObject.AddComponent<GUIProfileManager>().ID = c.ID;
                                Destroy(button.gameObject.GetComponent<GUIAttachID>());
                                button.gameObject.AddComponent<UIButtonMessage>().functionName = "ClickProfile";
                                break;
                        }
                    }

                    GUIProfilePicture pic = newGUI.GetComponentsInChildren<GUIProfilePicture>(true)[0];
                    pic.character = GameMain.Instance.GetCharacter(msg.SenderID);
                    pic.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);

                    bool unread = false;
                    UISprite bg = null;
                    for (int s = 0; s < sprites.Length; s++)
                    {
                        if (sprites[s].name == "PreviewBackground")
                        {
                            bg = sprites[s];
                        }
                    }

                    // Removing the ID here means the next redraw of this thread shows the message
                    // as read.
                    if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(messageID))
                    {
                        GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Remove(messageID);
                        unread = true;
                    }

                    if (unread)
                    {
                        // bg is the last sprite named "PreviewBackground". This branch relies on
                        // the prefab having one.
                        bg.transform.localScale = new Vector3(bg.transform.localScale.x, backgroundHeight * 20, bg.transform.localScale.z);

                        TweenColor tc = TweenColor.Begin(bg.gameObject, 1.5f, Color.yellow);
                        tc.from = Color.white;
                        tc.style = UITweener.Style.PingPong;
                    }
                    else
                    {
                        Destroy(bg);
                    }
                }
                else
                {
                    GameObject GUIpreview = Resources.Load("Spacebook/Messages/MessageItem") as GameObject;

                    GameObject newGUI = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
                    newGUI.name = "A_" + messageID;

                    UISprite[] sprites = newGUI.GetComponentsInChildren<UISprite>();
                    UILabel[] labels = newGUI.GetComponentsInChildren<UILabel>();
                    UIButton[] buttons = newGUI.GetComponentsInChildren<UIButton>();

                    foreach (UILabel l in labels)
                    {
                        switch (l.gameObject.name)
                        {
                            case "FromNameText":
                                l.text = c.GetFullName();
                                break;

                            case "PreviewText":
                                l.text = msg.getText();
                                backgroundHeight = l.relativeSize.y;
                                break;

                            case "InfoText":
                                l.text = msg.getTimestamp();
                                break;
                        }
                    }

                    foreach (UIButton button in buttons)
                    {
                        switch (button.gameObject.name)
                        {
                            case "FromName":
                                button.gameObject.GetComponent<GUIProfileManager>().ID = c.ID;
                                break;

                            case "DeleteMsgButton":
                                button.gameObject.GetComponent<GUIAttachID>().ID = thread.ThreadID;
                                button.gameObject.GetComponent<GUIAttachID>().otherUsefulNumber = messageID;
                                UIEventListener.Get(button.gameObject).onClick = DeleteIndividualMessage;
                                break;

                            case "TextButton":
                                button.gameObject.AddComponent<GUIProfileManager>().ID = c.ID;
                                Destroy(button.gameObject.GetComponent<GUIAttachID>());
                                button.gameObject.AddComponent<UIButtonMessage>().functionName = "ClickProfile";
                                break;
                        }
                    }

                    GUIProfilePicture pic = newGUI.GetComponentsInChildren<GUIProfilePicture>(true)[0];
                    pic.character = c;
                    pic.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);

                    bool unread = false;
                    UISprite bg = null;
                    for (int s = 0; s < sprites.Length; s++)
                    {
                        if (sprites[s].name == "PreviewBackground")
                        {
                            bg = sprites[s];
                        }
                    }

                    // Rewards are tied to the unread mark, which is removed just above, so each
                    // message pays out at most once. For each template line, TargetInfluence goes
                    // to DoRewards, and the values of the "Strength" rewards in
                    // RelationshipInfluence are summed. Example: values 2 and 3 plus one other
                    // type give totalRelMod = 5.
                    if (GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Contains(messageID))
                    {
                        GameMain.Instance.thePlayer.mySpacebook.UnreadMessages.Remove(messageID);
                        unread = true;

                        int totalRelMod = 0;
                        for (int i = 0; i < msg.TemplateLineIDs.Length; i++)
                        {
                            GameMain.Instance.thePlayer.DoRewards(GameMain.Instance.messageTemplates.getItem(msg.TemplateLineIDs[i]).TargetInfluence, "Read Spacebook Message from " + c.GetFullName());

                            foreach (Reward r in GameMain.Instance.messageTemplates.getItem(msg.TemplateLineIDs[i]).RelationshipInfluence)
                            {
                                if (r.Type == "Strength")
                                {
                                    totalRelMod += r.Value;
                                }
                            }
                        }
                        // The summed change is applied once, to the relationship between the
                        // sender and character 0, and it runs even when the total is 0.
                        GameMain.Instance.relationships.GetRelationship(msg.SenderID, 0).AdjustStrength(totalRelMod, "Looked at their message", msg.SenderID, true);
                    }

                    if (unread)
                    {
                        bg.transform.localScale = new Vector3(bg.transform.localScale.x, backgroundHeight * 20, bg.transform.localScale.z);

                        TweenColor tc = TweenColor.Begin(bg.gameObject, 1.5f, Color.yellow);
                        tc.from = Color.white;
                        tc.style = UITweener.Style.PingPong;
                    }
                    else
                    {
                        Destroy(bg);
                    }
                }            
            }
        }

        // The reply button carries the thread's FriendID in a newly added GUIAttachID, which
        // ShowReplyPage passes on to SelectMessageName.
        GameObject newMsg = (GameObject)Resources.Load("Panels/Components/Button");
        newMsg = NGUITools.AddChild(sb.list.gameObject, newMsg);
        newMsg.name = "Z_NewMessageButton";
        newMsg.GetComponentInChildren<UILabel>().text = "MESSAGE " + GameMain.Instance.npcs.GetNPC(thread.FriendID).FirstName.ToUpper();

        newMsg.transform.localPosition = new Vector3(0, 150, 0);

        newMsg.AddComponent<GUIAttachID>().ID = thread.FriendID;
        UIEventListener.Get(newMsg).onClick = ShowReplyPage;

        sb.list.Reposition();

        // This runs after the loop so the unread marks just removed are reflected.
        sb.UpdateNotifications();
    }

    /// <summary>
    /// The compose page must be built first, because SelectMessageName writes into namefield,
    /// msgPage, previewGrid and lineItems, which that build sets up.
    /// </summary>
    public void ShowReplyPage(GameObject go)
    {
        ShowMessagePage(false);
        SelectMessageName(go);
    }

    public void ShowMessagePage(GameObject go)
    {
        ShowMessagePage(false);
    }

    /// <summary>
    /// Gated by CheckPlayerAction(1, false); if that fails, only the not-enough-actions notice is
    /// shown. Each build gives a fresh lineItems list and disabled input and submit buttons, which
    /// FixedUpdate then enables.
    /// </summary>
    public void ShowMessagePage(bool pressedBack)
    {
        if(GameMain.Instance.CheckPlayerAction(1, false))
        {
            sb.CloseSpacebookPages();
            sb.showMessages = true;

            if (!pressedBack)
            {
                sb.pressedBackCount = 0;
				sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.MessageCompose, 0);			
            }

            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedMessageCompose)
            {
                GameMain.Instance.tutorialController.ShowStep_openedMessageCompose();
            }

            GameObject GUIpreview = Resources.Load("Spacebook/Messages/NewMessagePage") as GameObject;

            msgPage = NGUITools.AddChild(sb.list.gameObject, GUIpreview);
            msgPage.name = "NewMessagePage";

            namefield = msgPage.GetComponentInChildren<UIInput>();

            UILabel[] labels = msgPage.GetComponentsInChildren<UILabel>();
            UIButton[] buttons = msgPage.GetComponentsInChildren<UIButton>();

            // GameObject.Find returns an active scene object with this name, which here is
            // expected inside the page just added.
            previewGrid = GameObject.Find("PreviewList").GetComponent<UITable>();
            lineItems = new List<int>();

            foreach (UIButton button in buttons)
            {
                if (button.name == "MessageInput")
                {
                    UIEventListener.Get(button.gameObject).onClick = ShowDropDown;
                    button.isEnabled = false;
                    msgInputButton = button;
                }
                else if (button.name == "MessageSumitButton")
                {
                    UIEventListener.Get(button.gameObject).onClick = SubmitMessage;
                    button.isEnabled = false;
                    msgSubmitButton = button;
                }
            }

            // NGUI runs the validator for each typed character. It is used here to drive the name
            // search and returns the character unchanged.
            namefield.validator = ProcessNameInput;

            sb.list.Reposition();
        }
        else
        {
            GameMain.Instance.playerActions.NotEnoughActionsNotice();
        }
    }

    /// <summary>
    /// Toggles the line picker below the input button. It offers the templates for position Count +
    /// 1, keyed on the previous line's ID, or 0 for the first line. Example: with lineItems [7],
    /// getItems(2, 7) is requested. With 4 lines, nothing happens.
    /// </summary>
    private void ShowDropDown(GameObject go)
    {
        if (lineItems.Count < 4)
        {
            if (!isOpen)
            {
                GameObject GUIpreview = Resources.Load("Spacebook/Messages/ComposePanel") as GameObject;

                GameObject newGUI = NGUITools.AddChild(go.transform.parent.gameObject, GUIpreview);
                newGUI.transform.localPosition = new Vector3(0, -15, 0);
                newGUI.name = "ComposeBox";

                int lastItemID = 0;
                if (lineItems.Count > 0)
                {
                    lastItemID = lineItems[lineItems.Count - 1];
                }

                List<SBMessageTemplateItem> items = GameMain.Instance.messageTemplates.getItems(lineItems.Count + 1, lastItemID);

                for (int i = 0; i < items.Count; i++)
                {
                    GameObject GUImsgItem = Resources.Load("Spacebook/Messages/MessageLine") as GameObject;

                    // Each option is added under the picker's UIGrid and keeps its template ID for
                    // SelectedMessageLine.
                    GameObject newGUImsgItem = NGUITools.AddChild(newGUI.GetComponentInChildren<UIGrid>().gameObject, GUImsgItem);

                    newGUImsgItem.GetComponentInChildren<UILabel>().text = ReplaceTargetText(items[i].Text);
                    newGUImsgItem.GetComponent<GUIAttachID>().ID = items[i].ID;
                    UIEventListener.Get(newGUImsgItem.gameObject).onClick = SelectedMessageLine;
                }
            }
            else
            {
                // A second click closes the picker, and isOpen flips in both branches.
                Destroy(GameObject.Find("ComposeBox"));
            }

            isOpen = !isOpen;
        }
        else if (lineItems.Count == 4)
        {

        }
            
    }

    /// <summary>
    /// Appends the picked template to the preview table and to lineItems, with [TARGET] already
    /// filled in for the current recipient, then closes the picker.
    /// </summary>
    private void SelectedMessageLine(GameObject go)
    {
        int tempID = go.GetComponent<GUIAttachID>().ID;
        SBMessageTemplateItem item = GameMain.Instance.messageTemplates.getItem(tempID);

        GameObject GUImsgItem = Resources.Load("Spacebook/Messages/MessageComposedLine") as GameObject;

        GameObject newGUImsgItem = NGUITools.AddChild(previewGrid.gameObject , GUImsgItem);

        newGUImsgItem.GetComponentInChildren<UILabel>().text = ReplaceTargetText(item.Text);
        newGUImsgItem.GetComponent<GUIAttachID>().ID = tempID;
        UIEventListener.Get(newGUImsgItem.gameObject).onClick = DeleteMessageLine;

        lineItems.Add(tempID);

        previewGrid.Reposition();

        Destroy(GameObject.Find("ComposeBox"));
        isOpen = false;
    }

    /// <summary>
    /// Only the last chosen line can be removed. Each line's options depend on the line before it,
    /// so removing only the last keeps the chain valid. Example: with lineItems [3, 8, 5], clicking
    /// 8's row does nothing and clicking 5's row removes it.
    /// </summary>
    private void DeleteMessageLine(GameObject go)
    {
        int templateID = go.GetComponent<GUIAttachID>().ID;

        int indexOfItem = lineItems.IndexOf(templateID);

        if (indexOfItem == lineItems.Count - 1)
        {
            lineItems.Remove(templateID);

            Destroy(go);
        }
    }

    /// <summary>
    /// The recipient check looks at the typed text, but the ID sent is the one on namefield's
    /// GUIAttachID. FixedUpdate enables this button only with a nonzero ID and 4 lines.
    /// </summary>
    private void SubmitMessage(GameObject go)
    {
        if (namefield.text != string.Empty)
        {
            int targetID = namefield.gameObject.GetComponent<GUIAttachID>().ID;
            GameMain.Instance.spacebookMessages.SendMessage(0, targetID, lineItems.ToArray(), false, -1);

            // The sent-message voice clip is found as a scene object named after the VOFiles enum
            // member and is passed to the popup.
            AudioSource voSource = GameObject.Find(VOManager.VOFiles.messageSent.ToString()).GetComponent<AudioSource>();
            GameMain.Instance.guiController.windows.CreateNoticePopup("Your message has been sent to " + GameMain.Instance.npcs.GetNPC(targetID).GetFullName() + " ", voSource);

            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.sentMessage)
            {
                GameMain.Instance.tutorialController.ShowStep_sentMessage();
            }

            ShowNotifications(false);

            // The player action is consumed only after a successful send. Opening the compose page
            // only checked that one was available.
            GameMain.Instance.DoPlayerAction();


        }
        else
        {
            GameMain.Instance.guiController.windows.CreateNoticePopup("You haven't selected a recipient.");
        }
    }

    /// <summary>
    /// currentText is the text before nextChar is added, so the search starts when the fourth
    /// character is typed. For example, typing 'c' after "Ali" searches "Ali". Matching rows are
    /// refreshed or added; no rows are removed here.
    /// </summary>
    private char ProcessNameInput(string currentText, char nextChar)
    {
        if (currentText.Length > 2)
        {
            if (!nameSearchOpen)
            {
                GameObject GUIpreview = Resources.Load("Spacebook/SearchName/NameDropDown") as GameObject;

                GameObject newGUI = NGUITools.AddChild(namefield.transform.parent.gameObject, GUIpreview);
                newGUI.transform.localPosition = new Vector3(0, -32, 0);
                newGUI.name = "NameBox";

                nameGrid = newGUI.GetComponentInChildren<UITable>();
                nameSearchOpen = true;
            }
            else
            {
                // Reuses the existing dropdown by name instead of stacking another.
                nameGrid = GameObject.Find("NameBox").GetComponentInChildren<UITable>();
                nameSearchOpen = true;
            }

            List<NPC> npcs = GameMain.Instance.npcs.GetMatchedNames(currentText);

            foreach (NPC npc in npcs)
            {
                // Despite its name, newEntry is true when a row for this NPC already exists, and
                // only that row's label and handler are refreshed.
                bool newEntry = false;
                for (int i = 0; i < nameGrid.transform.childCount; i++)
                {
                    if (nameGrid.transform.GetChild(i).GetComponent<GUIAttachID>().ID == npc.ID)
                    {
                        newEntry = true;
                        GameObject searchItem = nameGrid.transform.GetChild(i).gameObject;
                        searchItem.GetComponent<GUIAttachID>().ID = npc.ID;
                        searchItem.GetComponentInChildren<UILabel>().text = npc.GetFullName().ToUpper();
                        UIEventListener.Get(searchItem.gameObject).onClick = SelectMessageName;
                        break;
                    }
                }

                if (!newEntry)
                {
                    GameObject GUImsgItem = Resources.Load("Spacebook/SearchName/MsgNameSearchResult") as GameObject;

                    GameObject newGUImsgItem = NGUITools.AddChild(nameGrid.gameObject, GUImsgItem);
                    newGUImsgItem.GetComponent<GUIAttachID>().ID = npc.ID;

                    newGUImsgItem.GetComponentInChildren<UILabel>().text = npc.GetFullName().ToUpper();
                    UIEventListener.Get(newGUImsgItem.gameObject).onClick = SelectMessageName;
                }
            }

            nameGrid.Reposition();
        }

        // Returning nextChar unchanged accepts every character.
        return nextChar;
    }

    /// <summary>
    /// The guard skips IDs below 0 and a missing compose page. Changing the recipient clears the
    /// old picture, the composed lines and lineItems, because their [TARGET] text was filled in for
    /// the previous recipient.
    /// </summary>
    private void SelectMessageName(GameObject go)
    {
        int ID = go.GetComponent<GUIAttachID>().ID;
        if (ID > -1 && namefield != null)
        {
            namefield.text = GameMain.Instance.GetCharacter(ID).GetFullName().ToUpper();
            namefield.gameObject.GetComponent<GUIAttachID>().ID = ID;
            Destroy(GameObject.Find("NameBox"));
            nameSearchOpen = false;

            GUIProfilePicture pic = msgPage.GetComponentInChildren<GUIProfilePicture>();
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // stable while these loops run.
            for (int i = 0; i < pic.transform.childCount; i++)
            {
                Destroy(pic.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < previewGrid.transform.childCount; i++)
            {
                Destroy(previewGrid.transform.GetChild(i).gameObject);
            }

            lineItems.Clear();

            pic.character = GameMain.Instance.GetCharacter(ID);
            pic.DrawProfilePicture(GUIProfilePicture.picSizes.Large, true);
        }
    }

    /// <summary>
    /// Replaces every "[TARGET]" with the first name of the recipient stored on namefield, so a
    /// recipient must be chosen before lines are picked. FixedUpdate enables the input button only
    /// after that.
    /// </summary>
    protected string ReplaceTargetText(string entryText)
    {
        int ID = namefield.gameObject.GetComponent<GUIAttachID>().ID;
        string newEntryText = entryText.Replace("[TARGET]", GameMain.Instance.GetCharacter(ID).FirstName);

        return (newEntryText);
    }
}
