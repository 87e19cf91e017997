/*
 * Builds the profile page of one character in the Spacebook screen and wires the buttons that act
 * on it. ShowProfilePage(int, bool) clears the Spacebook list and instantiates the top section. It
 * fills labels that differ for living and dead characters, then adds interests, relationship and
 * friend controls, mutual friends and one page of timeline entries. ID 0 is handled as the
 * player's own profile throughout. Every click delegate checks GameMain's action gate, changes
 * relationship or Spacebook state, then redraws through ShowProfilePage using the stored
 * profileShowingID. Redraws keep the current timeline page; only the GameObject overload resets
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIProfile : MonoBehaviour
{
    /// <summary>
    /// Taken from the same GameObject in Awake; every render depends on it for the list container,
    /// notifications, history and feed writing.
    /// </summary>
    private GUISpacebook sb;
    /// <summary>
    /// Character whose profile was last drawn; redraws, paging, the tooltip, the timeline post
    /// panel and the relationship delegates all read it.
    /// </summary>
    public int profileShowingID;
    /// <summary>
    /// Timeline page index, where 0 shows the last 20 entries of the character's list and higher
    /// numbers reach further toward index 0.
    /// </summary>
    protected int profilePageNo;
    /// <summary>
    /// Highest valid page index, recomputed on each render as floor(totalItems / 20); the paging
    /// handlers clamp against the value from the last render.
    /// </summary>
    protected int profilePageTotal;

    private void Awake()
    {
        // Awake runs before any click can reach this component, so sb is set before
        // ShowProfilePage uses it.
        sb = base.GetComponent<GUISpacebook>();
    }

    public void ShowSpacebookProfileGoBack(GameObject g)
    {
        // Since going "back", going back in time... (toward 0)
        profilePageNo++;
        // Clamping keeps the next render's end index at or above zero; with 56 items the total is
        // 2, so a third click on page 2 stays on page 2.
        if (profilePageNo > profilePageTotal)
            profilePageNo = profilePageTotal;

        ShowProfilePage(profileShowingID);
    }

    public void ShowSpacebookProfileGoForward(GameObject g)
    {
        // Lower page numbers move toward the end of the entry list, and the page cannot go below
        // 0.
        profilePageNo--;
        if (profilePageNo < 0)
            profilePageNo = 0;

        ShowProfilePage(profileShowingID);
    }

    /// <summary>
    /// Entry point for clicks: resets paging to the first page, then reads the target ID from an
    /// attached GUIAttachID; a sender without one opens the player's own profile.
    /// </summary>
    public void ShowProfilePage(GameObject go)
    {
        profilePageNo = 0;

        if (go.GetComponent<GUIAttachID>() != null)
            ShowProfilePage(go.GetComponent<GUIAttachID>().ID);
        else
        {
            ShowProfilePage(0);

            // The player-profile tutorial step fires only on this path, so opening the player's
            // profile by calling the int overload directly does not trigger it.
            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.openedProfilePlayer)
            {
                GameMain.Instance.tutorialController.ShowStep_openedProfilePlayer();
            }
        }
    }

    /// <summary>
    /// Treated as a forward navigation, so the page is recorded in the visited history.
    /// </summary>
    public void ShowProfilePage(int ID)
    {
        ShowProfilePage(ID, false);
    }

    /// <summary>
    /// pressedBack is true when the call comes from history navigation; then the page is not added
    /// to the history again and pressedBackCount is left as it is.
    /// </summary>
    public void ShowProfilePage(int ID, bool pressedBack)
    {
        sb.UpdateNotifications();
        // Existing Spacebook pages are closed before new children are added to sb.list, and the
        // list is repositioned at the end once everything has been added.
        sb.CloseSpacebookPages();
        sb.showProfile = true;
        if (!pressedBack)
        {
            sb.pressedBackCount = 0;
            // Add this profile to the list of pages visited 
            // so we can come back here.
            sb.AddVisitedPage((int)GUISpacebook.SpacebookPageIndexes.Profile, ID);
        }

        profileShowingID = ID;
        // Fetched before the ID check because the player's own character (ID 0) is used for the
        // rest of the page as well.
        Character character = GameMain.Instance.GetCharacter(ID);
        if (ID != 0)
        {
            // NPC CareerRank is compared with the player's TotalRank in three disjoint bands, so
            // at most one of these tutorial steps fires per render. With a player rank of 5, rank
            // 7 or more is higher, 4 to 6 is the same band, and 3 or less is lower.
            if (character.CareerRank > (GameMain.Instance.thePlayer.TotalRank + 1)
                && GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.openedProfileNPCHigherRank)
            {
                GameMain.Instance.tutorialController.ShowStep_openedProfileNPCHigherRank();
            }

            if (character.CareerRank <= (GameMain.Instance.thePlayer.TotalRank + 1)
                && character.CareerRank >= (GameMain.Instance.thePlayer.TotalRank - 1)
                && GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.openedProfileNPCSameRank)
            {
                GameMain.Instance.tutorialController.ShowStep_openedProfileNPCSameRank();
            }

            if (character.CareerRank < (GameMain.Instance.thePlayer.TotalRank - 1)
                && GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.openedProfileNPCLowerRank)
            {
                GameMain.Instance.tutorialController.ShowStep_openedProfileNPCLowerRank();
            }
        }

        // Top Section
        GameObject profileTop = Resources.Load("Spacebook/ProfilePageTop") as GameObject;
        // The top section is a new child of the list on every render.
        GameObject instantiatedProfileTop =
            NGUITools.AddChild(sb.list.gameObject, profileTop);
        instantiatedProfileTop.name = "Top";
        // Only the z coordinate is changed to -10; x and y keep their prefab values.
        instantiatedProfileTop.transform.localPosition
            = new Vector3(instantiatedProfileTop.transform.localPosition.x,
                instantiatedProfileTop.transform.localPosition.y, -10.0f);

        // These component arrays are gathered once from the top prefab and then matched by
        // GameObject name in the passes below, so renaming a child in the prefab silently stops it
        // being filled or wired.
        UILabel[] aboutLabels = instantiatedProfileTop.GetComponentsInChildren<UILabel>();
        UIButton[] buttons = instantiatedProfileTop.GetComponentsInChildren<UIButton>();
        UIImageButton[] imgButtons = instantiatedProfileTop.GetComponentsInChildren<UIImageButton>();
        UISprite[] sprites = instantiatedProfileTop.GetComponentsInChildren<UISprite>();

        // The true argument includes inactive children, and the first profile picture found is
        // used.
        GUIProfilePicture profPic = instantiatedProfileTop.GetComponentsInChildren<GUIProfilePicture>(true)[0];
        profPic.character = character;
        profPic.DrawProfilePicture(GUIProfilePicture.picSizes.Large, true);
        if (character.isDead)
        {
            // Dead characters get a gray tint on the profile picture texture.
            profPic.GetComponentInChildren<UITexture>().color = Color.gray;
        }

        // Relationship widgets are parented to this scene object found by name. The accept and
        // reject delegates clear its children before redrawing.
        GameObject relationshipPrefabs = GameObject.Find("RelationshipPrefabs");
        // Relationship status codes used below: 0 shows as single and looking, 1 as single and not
        // looking, 2 as in a relationship, with the partner drawn separately.
        int relationshipShowingStatus = character.RelationshipStatus;
        bool otherWaitingForReq = false;
        bool iAmWaitingForReq = false;
        // The two checks use opposite argument orders: CheckRelationshipReq(ID, 0) sets
        // otherWaitingForReq and CheckRelationshipReq(0, ID) sets iAmWaitingForReq.
        if (GameMain.Instance.spacebook.CheckRelationshipReq(ID, 0))
        {
            otherWaitingForReq = true;
        }
        if (GameMain.Instance.spacebook.CheckRelationshipReq(0, ID))
        {
            iAmWaitingForReq = true;
        }

        // Do not display personal information for the dead!
        if (!character.isDead)
        {
            // Labels
            foreach (UILabel label in aboutLabels)
            {
                switch (label.gameObject.name)
                {
                    case "AboutLabel":
                        // Any positive ID shows the character's fixed attribute description in
                        // quotes; the player's profile shows the player's own description line
                        // instead.
                        if (profileShowingID > 0)
                        {
                            label.text = "\"" + character.GetFixedAttrDesc() + "\"";
                        }
                        else
                        {
                            label.text = GameMain.Instance.thePlayer.ProfileDescriptionLine;
                        }
                        break;
                    // For NPC profiles the label keeps its prefab text; only the player's profile
                    // gets this prompt.
                    case "UpdateLabel":
                        if (profileShowingID == 0)
                        {
                            label.text = "WHAT'S ON YOUR MIND?";
                        }
                        break;

                    case "NameLabel":
                        label.text = character.GetFullName().ToUpper();
                        break;
                    case "RankLabel":
                        // The player's rank is shown as TotalRank while NPCs show CareerRank,
                        // matching the two fields compared in the rank bands.
                        if (character.ID == 0)
                        {
                            label.text = character.TotalRank.ToString();
                        }
                        else
                        {
                            label.text = character.CareerRank.ToString();
                        }
                        break;
                    case "AgeLabel":
                        label.text = character.Age.ToString();
                        break;
                    case "SpeciesLabel":
                        label.text = character.SpeciesLabel.ToUpper();
                        break;
                    // Cleared only on the player's profile; NPC profiles keep the prefab text, and
                    // the mutual friend pictures are added further down.
                    case "MutualFriendsLabel":
                        if (profileShowingID == 0)
                        {
                            label.text = string.Empty;
                        }
                        break;
                    case "InterestedInLabel":
                        label.text = character.InterestedInLabel.ToUpper();
                        break;
                    case "OccupationLabel":
                        // The job name comes from the job table by the character's JobID.
                        Job job = GameMain.Instance.jobs.getJob(character.myJob.JobID);
                        label.text = job.Name.ToUpper();
                        break;
                    // Shows how many of the character's top interests match the player's top
                    // interests, for example "(2 MATCHING)".
                    case "InterestsNoLabel":
                        label.text = "("
                            + CharacterSupportMethods.MatchInterestsNumber(
                                    character.GetTopInterests(),
                                    GameMain.Instance.thePlayer.GetTopInterests())
                            + " MATCHING)";
                        break;
                    case "RelationshipText":
                        // Cleared first so that any status code other than 0, 1 or 2 leaves the
                        // label empty.
                        label.text = string.Empty;
                        if (relationshipShowingStatus == 0)
                        {
                            label.text = "SINGLE AND LOOKING";
                        }
                        else if (relationshipShowingStatus == 1)
                        {
                            label.text = "SINGLE, NOT LOOKING";
                        }
                        else if (relationshipShowingStatus == 2)
                        {
                            label.text = "IN A RELATIONSHIP WITH";
                        }
                        break;
                }
            }

            // The RankBG sprite is tinted with the same three rank bands as the tutorial checks:
            // translucent red for higher, green for within one rank, dark gray for lower.
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name == "RankBG")
                {
                    // Determine whether or not this NPC is someone the player can befriend/romance
                    // by color coding the rank sprite
                    if (character.CareerRank > (GameMain.Instance.thePlayer.TotalRank + 1))
                    {
                        // NPC Rank is higher than the player, cannot friend.
                        sprites[i].color = new Color(1, 0, 0, 0.3f);
                    }
                    else if (character.CareerRank <= (GameMain.Instance.thePlayer.TotalRank + 1)
                        && character.CareerRank >= (GameMain.Instance.thePlayer.TotalRank - 1))
                    {
                        // NPC Rank is of interest to the player.
                        sprites[i].color = new Color(0, 1, 0, 0.3f);
                    }
                    else if (character.CareerRank < (GameMain.Instance.thePlayer.TotalRank - 1))
                    {
                        // NPC Rank is beneath the player.
                        sprites[i].color = new Color(0.1f, 0.1f, 0.1f, 0.3f);
                    }
                }
            }
        }
        else
        {
            // Dead characters keep name, species, interest preference and the NPC description,
            // while age, rank, occupation and relationship are replaced with fixed text.
            foreach (UILabel label in aboutLabels)
            {
                switch (label.gameObject.name)
                {
                    case "AboutLabel":
                        if (profileShowingID > 0)
                        {
                            label.text = "\"" + character.GetFixedAttrDesc() + "\"";
                        }
                        else
                        {
                            // Unlike the living branch, the player's own description is not shown
                            // here.
                            label.text = string.Empty;
                        }
                        break;
                    case "UpdateLabel":
                        if (profileShowingID == 0)
                        {
                            label.text = "WHAT'S ON YOUR MIND?";
                        }
                        break;
                    case "NameLabel":
                        label.text = character.GetFullName().ToUpper();
                        break;
                    case "AgeLabel":
                        label.text = "N/A";
                        break;
                    case "SpeciesLabel":
                        label.text = character.SpeciesLabel.ToUpper();
                        break;
                    case "RankLabel":
                        label.text = "N/A";
                        break;
                    case "MutualFriendsLabel":
                        if (profileShowingID == 0)
                        {
                            label.text = string.Empty;
                        }
                        break;
                    case "InterestedInLabel":
                        label.text = character.InterestedInLabel.ToUpper();
                        break;
                    case "OccupationLabel":
                        label.text = "NOT AVAILABLE DUE TO TECHNICAL ERROR AND/OR UNTIMELY DEATH";
                        break;
                    // Matches a child named InterestsLabel, while the living branch fills one
                    // named InterestsNoLabel.
                    case "InterestsLabel":
                        label.text = "N/A";
                        break;
                    case "RelationshipText":
                        label.text = "UNAVAILABLE";
                        break;
                }
            }
        }

        // Interests
        GameObject interests = GameObject.Find("Interests");
        // The interest list is filled only when a scene object named Interests exists; otherwise
        // this section is skipped.
        if (interests)
        {
            List<CharacterInterest> topInterestCharacters =
                character.GetTopInterests();

            // One button per top interest, stacked 25 units apart downward, so the third interest
            // sits at y = -50.
            for (int i = 0; i < topInterestCharacters.Count; i++)
            {
                // The prefab is loaded inside the loop and replaced by its instantiated copy in
                // the same variable.
                GameObject profileInterestButton =
                    Resources.Load("Panels/Components/ProfileInterestButton") as GameObject;
                profileInterestButton =
                    NGUITools.AddChild(interests, profileInterestButton);
                profileInterestButton.transform.localPosition =
                    new Vector3(0, -(i * 25), 0);

                UILabel label =
                    profileInterestButton.GetComponentInChildren<UILabel>();
                label.text =
                    GameMain.Instance.interests.getInterest(topInterestCharacters[i].InterestID).Name.ToUpper();

                // color if the player also likes this interest
                if (GameMain.Instance.thePlayer.IsTopInterest(
                    topInterestCharacters[i].InterestID))
                {
                    label.color = new Color(0f, 0.5f, 0f, 1f);
                }
                else
                {
                    label.color = Color.black;
                }

                // The interest ID is attached so that the shared ShowInterestDetail handler can
                // tell which interest was clicked.
                profileInterestButton.AddComponent<GUIAttachID>().ID
                        = topInterestCharacters[i].InterestID;

                UIEventListener.Get(profileInterestButton).onClick
                    = ((GUISkills)GameMain.Instance.guiController.GetComponent(typeof(GUISkills))).ShowInterestDetail;
            }
        }

        // "SingleWith" prefabs.
        if (relationshipShowingStatus == 2)
        {
            // Status 2 draws the partner's picture by adding a GUIProfilePicture component to the
            // RelationshipPrefabs object itself.
            Character singleWith
                = GameMain.Instance.GetCharacter(character.RelationshipWith);
            GUIProfilePicture singleWithProfilePicture
                = relationshipPrefabs.AddComponent<GUIProfilePicture>();
            singleWithProfilePicture.character = singleWith;
            singleWithProfilePicture.DrawProfilePictureRelationships();

            // The breakup button appears when the partner is the player or when the player views
            // their own profile; its handler breaks up with the player's current partner, whatever
            // profile is shown.
            if (singleWith == GameMain.Instance.thePlayer || ID == 0)
            {
                profileTop = Resources.Load("Panels/Components/RelationshipBreakupButton") as GameObject;
                GameObject instantiatedProfileTopLabel =
                    NGUITools.AddChild(relationshipPrefabs, profileTop);
                instantiatedProfileTopLabel.transform.localPosition = new Vector3(60f, -30f, 0f);

                UIEventListener.Get(instantiatedProfileTopLabel.gameObject).onClick =
                    this.SendRelationshipBreakupDelegate;
            }
        }

        // A pending request from the viewed character takes priority: only the accept and reject
        // pair is shown, and the request button below is skipped.
        if (otherWaitingForReq)
        {
            profileTop = Resources.Load("Panels/Components/RelationshipDecision") as GameObject;
            GameObject instantiatedProfileTopLabel =
                NGUITools.AddChild(relationshipPrefabs, profileTop);

            // With a partner picture already drawn, the decision widget is moved to y = 60.
            if (relationshipShowingStatus == 2)
                instantiatedProfileTopLabel.transform.localPosition = new Vector3(0f, 60f, 0f);

            UIImageButton[] labels =
                instantiatedProfileTopLabel.GetComponentsInChildren<UIImageButton>();
            foreach (UIImageButton label in labels)
            {
                if (label.name == "AcceptRelationshipButton")
                {
                    // Both buttons carry the viewed ID, although their delegates read
                    // profileShowingID instead.
                    label.GetComponentInChildren<GUIAttachID>().ID = ID;
                    UIEventListener.Get(label.gameObject).onClick =
                        AcceptRelationshipDelegate;

                    // The ping-pong tween loops the button sprite between white and green for 0.5
                    // s each way; the reject button does the same with red.
                    TweenColor tween
                        = TweenColor.Begin(label.GetComponentInChildren<UISprite>().gameObject, 0.5f, Color.green);
                    tween.from = Color.white;
                    tween.style = UITweener.Style.PingPong;
                }
                else if (label.name == "RejectRelationshipButton")
                {
                    label.GetComponentInChildren<GUIAttachID>().ID = ID;
                    UIEventListener.Get(label.gameObject).onClick =
                        RejectRelationshipDelegate;

                    TweenColor tween
                        = TweenColor.Begin(label.GetComponentInChildren<UISprite>().gameObject, 0.5f, Color.red);
                    tween.from = Color.white;
                    tween.style = UITweener.Style.PingPong;
                }
            }
        }
        else if (relationshipShowingStatus == 0
            && character.ID > 0
            && GameMain.Instance.relationships.GetRelationship(0, ID) != null
            && GameMain.Instance.relationships.GetRelationship(0, ID).isSpacebookFriends)
        {
            profileTop = Resources.Load("Panels/Components/RelationshipRequest") as GameObject;
            GameObject instantiatedProfileTopLabel =
                NGUITools.AddChild(relationshipPrefabs, profileTop);

            UIImageButton label =
                instantiatedProfileTopLabel.GetComponentInChildren<UIImageButton>();
            // If the player already sent a request, the button shows it as pending and its
            // UIImageButton is disabled.
            if (iAmWaitingForReq)
            {
                label.GetComponentInChildren<UILabel>().text =
                    "RELATIONSHIP REQUEST PENDING";
                label.enabled = false;
            }
            else
            {
                UIEventListener.Get(label.gameObject).onClick =
                    SendRelationshipRequest;
                label.enabled = true;
            }
        }

        // Buttons
        foreach (UIButton uiButton in buttons)
        {
            // GenderButton is the only button wired here: it shows the short gender label and
            // shows the detailed one as a hover tooltip.
            switch (uiButton.gameObject.name)
            {
                case "GenderButton":
                    uiButton.GetComponentInChildren<UILabel>().text
                        = character.GenderLabel.ToUpper();
                    UIEventListener.Get(uiButton.gameObject).onHover
                        = this.OnGenderToolTip;
                    break;
            }
        }

        // SBUpdateBox is found by name in the scene and reused in three ways: a status update
        // toggle on the player's profile, removed for the dead, and a timeline post toggle for
        // living NPCs.
        GameObject sbUpdateBox =
            GameObject.Find("SBUpdateBox");
        if (ID == 0)
        {
            UIButton newStatusButton =
                sbUpdateBox.GetComponentInChildren<UIButton>();

            UIEventListener.Get(newStatusButton.gameObject).onClick =
                this.toggleStatusUpdate;
        }
        else if (character.isDead)
        {
            Object.Destroy(sbUpdateBox);
        }
        else
        {
            sbUpdateBox.GetComponentInChildren<UILabel>().text =
                "WRITE ON THEIR TIMELINE";
            UIButton newTimelinePostButton =
                sbUpdateBox.GetComponentInChildren<UIButton>();

            UIEventListener.Get(newTimelinePostButton.gameObject).onClick =
                this.toggleTimelinePost;
        }

        foreach (UIImageButton uiImageButton in imgButtons)
        {
            // Friend state is checked in order: a request the player sent shows PENDING with no
            // click handler, a request from the NPC shows ACCEPT plus a reject button, an existing
            // friendship shows REMOVE, and anything else shows the add action.
            if (uiImageButton.gameObject.name
                == "AddRemoveFriendBtn")
            {
                // NPCs cannot remove/add themselves, nor can we remove/add the dead.
                if (ID == 0 || character.isDead)
                {
                    // Object.Destroy takes effect at the end of the frame, so the lines below
                    // still run on this button during this call.
                    Object.Destroy(uiImageButton.gameObject);
                }

                // The ID is attached for the add, remove and accept delegates, which read it back
                // with GetComponent.
                uiImageButton.gameObject.AddComponent<GUIAttachID>().ID
                        = ID;

                if (GameMain.Instance.spacebook.CheckFriendReq(0, ID))
                {
                    uiImageButton.GetComponentInChildren<UILabel>().text = "PENDING";
                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = null;
                    uiImageButton.GetComponentInChildren<UISprite>().color = Color.white;
                }
                else if (GameMain.Instance.spacebook.CheckFriendReq(ID, 0))
                {
                    uiImageButton.GetComponentInChildren<UILabel>().text = "ACCEPT";
                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = AcceptFriendDelegate;
                    uiImageButton.GetComponentInChildren<UISprite>().spriteName
                        = "SBAcceptFriendBtnNormal";
                    uiImageButton.GetComponentInChildren<UISprite>().color
                        = Color.green;

                    uiImageButton.normalSprite
                        = "SBAcceptFriendBtnNormal";
                    uiImageButton.hoverSprite
                        = "SBAcceptFriendBtnActive";

                    // show the 'reject friend' button as well.
                    GameObject profileButtons
                        = GameObject.Find("ProfileButtons");
                    GameObject rejectPrefab
                        = Resources.Load("Spacebook/RemoveFriendBtn") as GameObject;
                    GameObject rejectButton
                        = NGUITools.AddChild(profileButtons, rejectPrefab);
                    rejectButton.name = "RejectButton";
                    rejectButton.gameObject.AddComponent<GUIAttachID>().ID
                        = ID;
                    rejectButton.GetComponentInChildren<UILabel>().text = "REJECT";
                    rejectButton.transform.localPosition
                        = new Vector3(0f, -40f, -5f);

                    UIEventListener.Get(rejectButton.gameObject).onClick
                        = RejectFriendDelegate;

                    // Accept and reject pulse green and red with 0.5 s ping-pong color tweens that
                    // start from white.
                    TweenColor tween
                        = TweenColor.Begin(uiImageButton.GetComponentInChildren<UISprite>().gameObject, 0.5f, Color.green);
                    tween.from = Color.white;
                    tween.style = UITweener.Style.PingPong;

                    TweenColor tween2
                        = TweenColor.Begin(rejectButton.GetComponentInChildren<UISprite>().gameObject, 0.5f, Color.red);
                    tween2.from = Color.white;
                    tween2.style = UITweener.Style.PingPong;

                }
                else if (GameMain.Instance.relationships.GetRelationship(0, ID)
                    != null
                    && GameMain.Instance.relationships.GetRelationship(0, ID).isSpacebookFriends)
                {
                    uiImageButton.GetComponentInChildren<UILabel>().text
                        = "REMOVE";
                    uiImageButton.GetComponentInChildren<UISprite>().spriteName
                        = "SBRejectFriendBtnNormal";
                    uiImageButton.GetComponentInChildren<UISprite>().color
                        = Color.white;
                    uiImageButton.normalSprite
                        = "SBRejectFriendBtnNormal";
                    uiImageButton.hoverSprite
                        = "SBRejectFriendBtnActive";

                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = RemoveFriendDelegate;
                }
                else
                {
                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = AddFriendDelegate;
                }
            }
            else if (uiImageButton.gameObject.name
                    == "AllFriendsBtn")
            {
                // The friends list and message buttons only make sense for other characters, so
                // they are removed from the player's own profile.
                if (profileShowingID != 0)
                {
                    uiImageButton.gameObject.AddComponent<GUIAttachID>().ID
                        = character.ID;
                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = base.GetComponent<GUIFriends>().ShowFriendsOf;
                }
                else
                {
                    Object.Destroy(uiImageButton.gameObject);
                }
            }
            else if (uiImageButton.gameObject.name
                    == "SendMessageBtn")
            {
                if (profileShowingID != 0)
                {
                    uiImageButton.gameObject.AddComponent<GUIAttachID>().ID
                        = character.ID;
                    UIEventListener.Get(uiImageButton.gameObject).onClick
                        = base.GetComponent<GUIMessagesAndNotifications>().ShowReplyPage;
                }
                else
                {
                    Object.Destroy(uiImageButton.gameObject);
                }
            }
        }

        if (profileShowingID != 0)
        {
            //mutual friends
            GameObject mutualFriends
                = GameObject.Find("MutualFriendsList");
            UIGrid grid
                = mutualFriends.GetComponent<UIGrid>();
            List<Character> mutualFriendsList
                    = GameMain.Instance.relationships.GetMutualSpacebookFriendsFor(
                        0, ID);
            foreach (Character c in mutualFriendsList)
            {
                GameObject spacebookUserPrefab =
                    (GameObject) Resources.Load("Panels/Components/SpacebookUserPrefab");
                spacebookUserPrefab =
                    NGUITools.AddChild(grid.gameObject, spacebookUserPrefab);
                spacebookUserPrefab.name = "Mutual Friend";
                GUIProfilePicture spacebookUserProfilePic
                        = spacebookUserPrefab.GetComponent<GUIProfilePicture>();
                spacebookUserProfilePic.character = c;
                spacebookUserProfilePic.DrawProfilePicture(
                    GUIProfilePicture.picSizes.Small, true);

                // Stops once the grid holds at least six children, so at most six mutual friends
                // are shown when the grid starts empty.
                if (grid.transform.GetChildCount() >= 6)
                {
                    break; // no need to go through the entire friends list
                }
            }
        }

        // Now do all the timeline stuff.
        int itemIndex;
        // The page count comes from the full entry count, including entries the filter below
        // skips, so a page can show fewer than 20 items.
        int totalItems =
            GameMain.Instance.spacebook.getStatusesAndTagsFor(ID).Count;
        // For 56 entries the total is floor(2.8) = 2, giving three pages (0, 1, 2); for exactly 40
        // entries it is 2 as well, and page 2 then has an end index of 0 and writes no entries.
        double floorDiv = System.Math.Floor((double)totalItems / 20);
        // e.g. (x div y == 1.2) == 1 (floorDiv)
        profilePageTotal = (int)floorDiv;
        // End index (exclusive) for this page: with 56 entries, page 0 ends at 56, page 1 at 36
        // and page 2 at 16.
        int currentlyShowingStatusUpdate = totalItems - 20 * profilePageNo; // e.g. 36
        // Each page shows up to 20 entries; only the page nearest index 0 can be shorter.
        if (currentlyShowingStatusUpdate > 20)
        {
            // e.g. 20
            itemIndex = 20;
        }
        else
        {
            // e.g. 16
            itemIndex = currentlyShowingStatusUpdate;
        }

        // e.g. if the current page had been the last page, the
        // x index would go: (36-16) until (36), where 36 was the max.
        for (int i = currentlyShowingStatusUpdate - itemIndex; i < currentlyShowingStatusUpdate; i++)
        {
            // Iterates from low to high index, so the page is written in list order, oldest index
            // first.
            SpacebookEntry entry
                = GameMain.Instance.spacebook.getStatusesAndTagsFor(ID)[i];

            // Since this is in GUIProfile, this page is the timeline for an NPC.
            // So show any status updates this NPC has made, along with tagging
            // or messages sent (to the player) by this NPC.
            if (!entry.isStationUpdate)
            {
                // StatusOrWallPost 0 entries by this character are written in full and value 1
                // entries as previews, while a value 1 entry by someone else is written in full
                // when it tags this character as an NPC target.
                if (entry.CreatorID == ID
                    && entry.StatusOrWallPost == 0)
                {
                    // NPC Status
                    sb.WriteFeedItem(entry);
                }
                else if (entry.CreatorID == ID
                    && entry.StatusOrWallPost == 1)
                {
                    // NPC Status Preview
                    sb.WriteFeedPreviewItem(entry);
                }
                else if (entry.TargetType == "NPC"
                       && entry.TargetNPCIDs.Contains(ID)
                       && entry.StatusOrWallPost == 1)
                {
                    // Status Updates that this character is tagged in
                    // (are they really posting this or are they being posted to?)
                    sb.WriteFeedItem(entry);
                }
                else if (entry.TargetNPCIDs.Contains(ID))
                {
                    // Non-public status updates that are intended for this NPC
                    //   (and are by the player)
                    sb.WriteFeedItem(entry);
                }
            }
        }

        // Navigation appears only when there is more than one page. The object's name "-1" is a
        // fixed child name under sb.list.
        if (profilePageTotal > 0)
        {
            GameObject pageNavigation =
                Resources.Load("Spacebook/PageNavigation") as GameObject;
            pageNavigation =
                NGUITools.AddChild(sb.list.gameObject, pageNavigation);
            pageNavigation.name = "-1";

            UIButton[] buttonsLocal =
                pageNavigation.GetComponentsInChildren<UIButton>();
            UILabel[] labelsLocal =
                pageNavigation.GetComponentsInChildren<UILabel>();
            foreach (UIButton uiButton in buttonsLocal)
            {
                if (uiButton.gameObject.name == "NextButton")
                {
                    // NextButton moves to the next higher page index and PrevButton back toward
                    // page 0, matching the GoBack and GoForward clamps.
                    UIEventListener.Get(uiButton.gameObject).onClick =
                        this.ShowSpacebookProfileGoBack;
                }
                else if (uiButton.gameObject.name == "PrevButton")
                {
                    UIEventListener.Get(uiButton.gameObject).onClick =
                        this.ShowSpacebookProfileGoForward;
                }
            }
            for (int i = 0; i < labelsLocal.Length; i++)
            {
                if (labelsLocal[i].gameObject.name == "PageLabel")
                {
                    // Shown one-based, so page index 1 of total 2 reads "Page 2 of 3".
                    labelsLocal[i].text =
                        "Page " + (profilePageNo + 1) + " of " + (profilePageTotal + 1);
                }
            }
        }

        // Lays out every child added to the list during this render.
        sb.list.Reposition();
    }

    /// <summary>
    /// Toggles the status update icon panel: it opens when no object named StatusUpdateIcons
    /// exists, and closes through the window manager when one does.
    /// </summary>
    private void toggleStatusUpdate(GameObject go)
    {
        GameObject statusUpdateIcons
                    = GameObject.Find("StatusUpdateIcons");

        if (statusUpdateIcons == null)
        {
            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.clickedUpdateStatus)
            {
                GameMain.Instance.tutorialController.ShowStep_clickedUpdateStatus();
            }

            statusUpdateIcons
                    = Resources.Load("Spacebook/StatusUpdateIcons") as GameObject;
            statusUpdateIcons
                = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject,
                statusUpdateIcons);
            // The fixed name lets the next click find this instance with GameObject.Find and close
            // it instead of opening a second one.
            statusUpdateIcons.name = "StatusUpdateIcons";
            GameMain.Instance.windowZMgr.AddPanel(
                statusUpdateIcons.GetComponent<UIPanel>());
        }
        else
        {
            GameMain.Instance.windowZMgr.ClosePanel(
                statusUpdateIcons.GetComponent<UIPanel>());
        }
    }

    /// <summary>
    /// Same toggle pattern as the status update panel, but the panel posts to the wall of the
    /// currently shown character.
    /// </summary>
    private void toggleTimelinePost(GameObject go)
    {
        GameObject timelinePostIcons = GameObject.Find("TimelinePostIcons");

        if (timelinePostIcons == null)
        {
            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial
                && !GameMain.Instance.playerTutorialProgress.clickedPostTimeline)
            {
                GameMain.Instance.tutorialController.ShowStep_clickedPostTimeline();
            }

            timelinePostIcons
                = Resources.Load("Spacebook/TimelinePostIcons") as GameObject;
            timelinePostIcons
                = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject,
                timelinePostIcons);
            timelinePostIcons.name = "TimelinePostIcons";
            GUITimelinePost GUITLPost
                = timelinePostIcons.GetComponentInChildren<GUITimelinePost>();
            // The post target is fixed to the character shown when the panel opens.
            GUITLPost.wallOwnerID = profileShowingID;
            GUITLPost.writeLabel.text =
                "POST TO " + GameMain.Instance.GetCharacter(profileShowingID).FirstName.ToUpper() + "'S TIMELINE.";
            GameMain.Instance.windowZMgr.AddPanel(
                timelinePostIcons.GetComponent<UIPanel>());
        }
        else
        {
            GameMain.Instance.windowZMgr.ClosePanel(
                timelinePostIcons.GetComponent<UIPanel>());
        }
    }

    /// <summary>
    /// Looks up the shown character again on each hover event; passing null when the hover ends
    /// hides the tooltip.
    /// </summary>
    private void OnGenderToolTip(GameObject go, bool show)
    {
        string genderLabel = string.Empty;

        int ID = profileShowingID;
        Character character = GameMain.Instance.GetCharacter(ID);
        genderLabel = character.GenderLabelDetailed.ToUpper();

        UITooltip.ShowText(show ? genderLabel : null);
    }

    /// <summary>
    /// Every delegate below runs only when CheckPlayerAction allows it and calls DoPlayerAction
    /// afterward, except where noted.
    /// </summary>
    private void AddFriendDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            int ID = go.GetComponent<GUIAttachID>().ID;
            // The page is redrawn only if the request was sent, but the voice line and the player
            // action happen either way.
            if (GameMain.Instance.spacebook.SendFriendRequest(0, ID))
            {
                ShowProfilePage(profileShowingID);
            }

            // Random.Range with int bounds returns 0 or 1, so one of the two consecutive voice
            // enum values from friendRequestSent1 plays.
            int vo = Random.Range(0, 2);
            GameMain.Instance.VOMgr.PlayVO((VOManager.VOFiles)((int)VOManager.VOFiles.friendRequestSent1 + vo));

            GameMain.Instance.DoPlayerAction();
        }
    }

    private void RemoveFriendDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            int ID = go.GetComponent<GUIAttachID>().ID;

            // Friendship is removed before the redraw, so the button returns to its add state.
            GameMain.Instance.relationships.RemoveSpacebookFriendship(0, ID);
            ShowProfilePage(profileShowingID);

            GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.friendRemoved);

            GameMain.Instance.DoPlayerAction();
        }
    }

    private void SendRelationshipRequest(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            // you can only romance npcs
            int ID = profileShowingID;
            // DoPlayerAction and the redraw happen only when the request succeeds; a failure shows
            // a notice popup and does not call DoPlayerAction.
            if (GameMain.Instance.spacebook.SendRelationshipRequest(0, ID))
            {
                int pick = Random.Range(0, 2);
                GameMain.Instance.VOMgr.PlayVO((VOManager.VOFiles)((int)VOManager.VOFiles.relationshipRequestSent1 + pick));

                GameMain.Instance.DoPlayerAction();

                ShowProfilePage(profileShowingID);
            }
            else
            {
                GameMain.Instance.guiController.windows.CreateNoticePopup(
                    "[Something went wrong.]");
            }
        }
    }

    private void SendRelationshipBreakupDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            // Breaks up with the player's current partner by relationship, not by the shown
            // profile's ID.
            GameMain.Instance.relationships.BreakupRelationship(0, GameMain.Instance.thePlayer.RelationshipWith);
            GameMain.Instance.DoPlayerAction();
            ShowProfilePage(profileShowingID);
        }
    }

    private void AcceptFriendDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            int ID = go.GetComponent<GUIAttachID>().ID;

            // The ID comes from the clicked button, so the reject button's own GUIAttachID also
            // works for RejectFriendDelegate.
            GameMain.Instance.relationships.ApproveSpacebookFriendRequest(ID, 0);
            Character npc = GameMain.Instance.npcs.GetNPC(ID);
            MessageManager.Instance().DisplayMessage(npc, "is now your Spacebook friend!", Color.green);
            GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.spacebookFriendNew);
            // Assumes a scene object named Triumph1 with an AudioSource for the success sound.
            AudioSource triumphSound = GameObject.Find("Triumph1").GetComponent<AudioSource>();
            triumphSound.Play();

            ShowProfilePage(profileShowingID);

            GameMain.Instance.DoPlayerAction();
        }
    }

    private void RejectFriendDelegate(GameObject go)
    {

        if (GameMain.Instance.CheckPlayerAction())
        {
            int ID = go.GetComponent<GUIAttachID>().ID;

            // Make sure it works properly with reject as well.
            // (This really just also prevents the request.)
            GameMain.Instance.relationships.RejectSpacebookFriendRequest(ID, 0);

            ShowProfilePage(profileShowingID);

            GameMain.Instance.DoPlayerAction();
        }
    }

    private void AcceptRelationshipDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            // Uses the shown profile rather than the clicked button's attached ID.
            int ID = profileShowingID;

            // accept
            GameMain.Instance.relationships.ApproveRelationshipRequest(
                ID, 0);

            // remove the two sprites.
            Transform tr = GameObject.Find("RelationshipPrefabs").transform;
            // Object.Destroy is deferred to the end of the frame, so the child count stays fixed
            // during this loop and every child gets queued for removal before the redraw adds new
            // ones.
            for (int i = 0; i < tr.GetChildCount(); i++)
            {
                Object.Destroy(tr.GetChild(i).gameObject);
            }

            // redraw the page to show the relationship status button.
            ShowProfilePage(profileShowingID);

            GameMain.Instance.DoPlayerAction();
        }
    }

    private void RejectRelationshipDelegate(GameObject go)
    {
        if (GameMain.Instance.CheckPlayerAction())
        {
            int ID = profileShowingID;

            // deny
            GameMain.Instance.relationships.RejectRelationshipRequest(
                ID, 0);

            // remove the two sprites.
            Transform tr = GameObject.Find("RelationshipPrefabs").transform;
            // Same cleanup as accepting: clear the decision widgets and partner picture children,
            // then redraw.
            for (int i = 0; i < tr.GetChildCount(); i++)
            {
                Object.Destroy(tr.GetChild(i).gameObject);
            }

            // redraw the page to show the relationship status button.
            ShowProfilePage(profileShowingID);

            GameMain.Instance.DoPlayerAction();
        }
    }
}
