/*
 * Runs the full-screen activity screen that plays while time passes at a social event. StartScreen
 * wipes from the main camera to tp2DCam and writes the mood, benefit and attendee summary into
 * LeftText. CheckOnTrigger then either invokes a named ActivitySupportMethods method by reflection
 * or starts ContinueScreen. ContinueScreen queues inactive text items through AddTextItem and
 * AddNPCItem, and DoActivity can queue more. TeletypeText arms three flags that Update treats as a
 * state machine, revealing queued items one character at a time. CloseScreen resets the shared
 * state and BackToMain swaps layers and culling masks to return to the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIActivityScreen : MonoBehaviour
{
    
    public string rightText = string.Empty;       //Holds whole text for the right
    /// <summary>
    /// Filled in Update from the current label's full text just before the label is emptied, then
    /// written back in ever longer prefixes of itself.
    /// </summary>
    private string teleTypeTextString = string.Empty;   //Holds entire string when teletyping

    private AudioSource stationSocialSounds;
    private AudioSource teletype;

    /// <summary>
    /// Items are children of tablePanel and stay inactive until reached, and they are revealed in
    /// insertion order; currentIndex indexes this list.
    /// </summary>
    private List<GameObject> queuedObjectList = new List<GameObject>();

    /// <summary>
    /// Update checks these in order: triggeredTeleType starts the next item, continueTeleType
    /// reveals characters, and finishedAllTeleType runs a one-frame wrap-up once nothing else is
    /// pending.
    /// </summary>
    private bool continueTeleType = false;
    private bool finishedAllTeleType = false;   //To say everything has been teletyped out
    private bool finishedTeleType = false;
    /// <summary>
    /// Set only when an event hosted with HostedBy 0 had every invitee turn up; CloseScreen uses it
    /// to choose the SocialGood or SocialBad sound.
    /// </summary>
    private bool goneWell = false;
    /// <summary>
    /// Keeps the AnimateTexture and TickWheel loops running; ResetScreen clears it, so they end
    /// after their current wait.
    /// </summary>
    private bool inprogress = false;
    private bool triggeredTeleType = false;

    /// <summary>
    /// Seconds not yet turned into characters; the remainder is carried across frames so reveal
    /// speed does not depend on frame rate.
    /// </summary>
    private float deltaTime = 0.0f;

    /// <summary>
    /// Stored by StartScreen, shown in ContinueScreen's first queued line and passed to
    /// DoPlayerAction on close.
    /// </summary>
    private int actionPoints = 0;
    private int currentIndex = 0;  //Index of text currently being teletyped
    private int currentCharacter = 0;   //Current letter from textContent being printed

    /// <summary>
    /// Collider of the item being typed, resized each step to the printed label height.
    /// </summary>
    private BoxCollider currentCollider = null;

    public Camera tp2DCam;
    /// <summary>
    /// Multiplier handed to DoActivity: 0.75, 1.0 or 1.25 depending on the player's happiness.
    /// </summary>
    public double rewardsPercentage = 0.0;

    public GameObject middleObject;
    /// <summary>
    /// Cost worked out in StartScreen but only charged in ContinueScreen, and only for solo or
    /// HostedBy 0 events.
    /// </summary>
    public int spend;

    public UIAnchor orthoAnchor;
    public UIButton continueButton;
    public UIButton skipButton;
    public UIDraggablePanel textPanel; 
    public UIImageButton scrollDownButton;
    public UIImageButton scrollUpButton;

    private UILabel currentLabel = null;
    public UILabel DockingText;
    public UILabel LeftText;
    public UILabel TopMiddleText;
    public UILabel TopMiddleTitleText;

    public UIRoot timepassingUI;
	public UISlider DecorativeWheel;
	
	public UITexture aniTexture;

    private SocialEvent currentEvt;

    public UITable tablePanel;

    // Use this for initialization
    void Start () 
    {
        // Only the scroll buttons are wired here; the skip and continue handlers are bound later,
        // in TeletypeText and ContinueScreen.
        UIEventListener.Get(this.scrollUpButton.gameObject).onClick = this.ScrollUp;
        UIEventListener.Get(this.scrollDownButton.gameObject).onClick = this.ScrollDown;
    }

    /// <summary>
    /// Adds window data to content that needs to be written out.
    /// </summary>
    public void AddTextItem(string texttoadd)
    {
        AddTextItem(texttoadd, Color.white);
    }    

    public void AddTextItem(string texttoadd, Color c)
    {

        // The prefab is instantiated under the table and named with the queue count before the
        // add. For example, the first item is named "0" and the third is named "2", so the names
        // follow queue order.
        GameObject tpTextItem = Resources.Load("Panels/TimePassing/TimePassingTextItem") as GameObject;
        tpTextItem = NGUITools.AddChild(tablePanel.gameObject, tpTextItem);
        tpTextItem.name = string.Empty + queuedObjectList.Count;

        tpTextItem.GetComponentInChildren<UILabel>().color = c;
        tpTextItem.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
        queuedObjectList.Add(tpTextItem);
        tpTextItem.SetActive(false);
    }

    /// <summary>
    /// Adds window data to content that needs to be written out.
    /// </summary>
    public void AddNPCItem(NPC npc, string texttoadd)
    {
        AddNPCItem(npc, texttoadd, Color.white);
    }

    public void AddNPCItem(NPC npc, string texttoadd, Color c)
    {
        // An empty string queues nothing, so the NPC portrait does not appear without text.
        if (texttoadd != string.Empty)
        {
            GameObject tpNPCItem = Resources.Load("Panels/TimePassing/TimePassingNPCItem") as GameObject;
            tpNPCItem = NGUITools.AddChild(tablePanel.gameObject, tpNPCItem);
            tpNPCItem.name = string.Empty + queuedObjectList.Count;

            tpNPCItem.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
            tpNPCItem.GetComponentInChildren<UILabel>().color = c;
            tpNPCItem.GetComponentInChildren<GUIProfilePicture>().character = npc;
            // The portrait is drawn while the item is still active and deactivated only
            // afterwards.
            tpNPCItem.GetComponentInChildren<GUIProfilePicture>().DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);

            queuedObjectList.Add(tpNPCItem);
            tpNPCItem.SetActive(false);
        }
    }

    void ScrollUp(GameObject go)
    {
        textPanel.Scroll(1.0F);
    }

    void ScrollDown(GameObject go)
    {
        textPanel.Scroll(-1.0F);
    }
	
    private IEnumerator ShowScreen()
    {
        // The time-passing root is activated before the wipe so tp2DCam has something to render
        // during it; the normal UI is hidden only once the wipe completes.
        NGUITools.SetActive(this.timepassingUI.gameObject, true);
        yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, this.tp2DCam, 0.5f, GameMain.Instance.meshes));
        NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
    }

    public IEnumerator StartScreen(int actionPoints, SocialEvent evt)
    {

        GameMain.Instance.guiController.windows.CloseEverything();

        //Location
        DockingText.text = GameMain.Instance.flavour.GetDockingShip().ToUpper();

        LeftText.text = string.Empty;


        // Moving the normal UI onto the Default layer and setting the main camera mask to 1, which
        // is layer 0, lets the main camera keep drawing that UI while the wipe transitions away
        // from it.
        foreach (Transform child in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        GameMain.Instance.mainCam.cullingMask = 1;
        
        yield return StartCoroutine(ShowScreen());

        this.stationSocialSounds = GameObject.Find("AmbientBusyPeople").GetComponent<AudioSource>();
        StartCoroutine(GameMain.Instance.PlayClipFadeBackgroundMusic(this.stationSocialSounds));

        this.inprogress = true;
        this.goneWell = false;
        this.currentEvt = evt;
        this.actionPoints = actionPoints;

        continueButton.isEnabled = false;
        skipButton.isEnabled = false;

        if (evt.ActivityType == "Restaurant")
        {
            // A restaurant activity counts as a meal and resets the player's hunger counters.
            GameMain.Instance.thePlayer.HasEatenLately = true;
            GameMain.Instance.thePlayer.DaysSinceLastEaten = 0;

        }
        //Activity details

        this.TopMiddleTitleText.text = this.currentEvt.getActivity().Name.ToUpper();
        this.TopMiddleText.text = this.currentEvt.getActivity().Description.ToUpper();

        this.LeftText.text += "YOU ARE FEELING: [ff6600]" + CharacterSupportMethods.GetAttributeDescriptionText(Character.VariableAttribIndex.Happiness, GameMain.Instance.thePlayer.Happiness) + "[ffffff]. ";

        DockingText.text = GameMain.Instance.locations.getLocation(this.currentEvt.LocationID).Name.ToUpper();

        this.rewardsPercentage = 0.0;

        // For example, happiness 55 takes the last branch, giving 1.25 and the text "BENEFITS ARE
        // AT 125.00%"; happiness -40 or 40 stays at 1.0.
        if (GameMain.Instance.thePlayer.Happiness >= -40 && GameMain.Instance.thePlayer.Happiness <= 40)
        {
            this.rewardsPercentage = 1.0;
        }
        else if (GameMain.Instance.thePlayer.Happiness < -40)
        {
            this.rewardsPercentage = 0.75;
        }
        else if (GameMain.Instance.thePlayer.Happiness > 40)
        {
            this.rewardsPercentage = 1.25;
        }

        this.LeftText.text += "\n[" + "BENEFITS ARE AT " + (this.rewardsPercentage * 100).ToString("n2") + "%]\n";

        // A nonzero HostedBy is looked up as a character and named as host; 0 is the case where
        // no-shows penalise the player below.
        if (this.currentEvt.HostedBy != 0)
        {
            this.LeftText.text += "EVENT HOSTED BY: " + GameMain.Instance.GetCharacter(this.currentEvt.HostedBy).GetFullName().ToUpper() + "\n";
        }

        if (this.currentEvt.otherAttendees.Count > 0)
        {
            int turnedUp = 0;

            foreach (int i in this.currentEvt.otherAttendees)
            {
                Character attendee = GameMain.Instance.GetCharacter(i);

                this.LeftText.text += attendee.GetFullName().ToUpper();

                // An accepted invitation counts toward turnedUp; otherwise the stored reason is
                // shown, and under HostedBy 0 the player loses 10 happiness and the relationship's
                // jealousy is reset.
                if (attendee.GetCharacterEvent(this.currentEvt.ID).Accepted)
                {
                    if (this.currentEvt.HostedBy == 0)
                    {
                        this.LeftText.text += " IS HERE, FEELING " + CharacterSupportMethods.GetAttributeDescriptionText(Character.VariableAttribIndex.Happiness, attendee.Happiness) + ".";
                    }
                    else
                    {
                        this.LeftText.text += " IS HERE, FEELING " + CharacterSupportMethods.GetAttributeDescriptionText(Character.VariableAttribIndex.Happiness, attendee.Happiness) + ".";
                    }
                    turnedUp++;
                }
                else
                {
                    this.LeftText.text += " DIDN'T SHOW UP. ";

                    Relationship rel = GameMain.Instance.relationships.GetRelationship(attendee.ID, this.currentEvt.HostedBy);

                    this.LeftText.text += "(" + attendee.GetCharacterEvent(this.currentEvt.ID).ReasonText.ToUpper() + ") ";

                    if (this.currentEvt.HostedBy == 0)
                    {
                        this.LeftText.text += "[ff0000][-10 HAPPINESS]\n[ffffff]";
                        GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -10, "Hurt that " + attendee.GetFullName() + " didn't show up.");
                        rel.ResetJealousy();
                    }

                }

                this.LeftText.text += "\n";

                // Checked inside the loop, but turnedUp only equals the attendee count after the
                // last attendee has been counted. For example, with 3 invitees who all accepted
                // and CharismaRank 2, the player gains 2*(2+1)=6 of skill 30.
                if (this.currentEvt.HostedBy == 0 && turnedUp == this.currentEvt.otherAttendees.Count && turnedUp >= 3)
                {
                    int valueOfInc = 2 * (GameMain.Instance.thePlayer.CharismaRank + 1);
                    GameMain.Instance.thePlayer.AddSkill(30, valueOfInc, "Hosted succesful activity.");   //gain skill points for hosting an activity everyone comes to
                    this.LeftText.text += "EVERYONE YOU INVITED TURNED UP. SKILL: SCHMOOZING: +" + valueOfInc;

                    Steamworks.DoAchievement("ACH_NEWB_EVENT_SUCCESS");
                    this.goneWell = true;
                }

            }


        }
        else
        {
            this.LeftText.text += "You are here alone.\n";
        }

        rightText = string.Empty;
        
        Activity tmpActivity = currentEvt.getActivity();

        // Only computed here; SpendKarmaCreds runs later in ContinueScreen.
        this.spend = GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds(tmpActivity);
        
        // Starts the teletype phase, either directly or through a trigger method, as a separate
        // coroutine, so it runs alongside the animation StartScreen waits on below.
        this.CheckOnTrigger(this.currentEvt);

        bool isSolo = false;

        if (this.currentEvt.otherAttendees.Count > 0)
        {
            isSolo = false;
        }
        else
        {
            isSolo = true;
        }

        // The integer Range excludes its upper bound, so this gives 0 or 1, and the increment
        // makes the animation set 1 or 2.
        int rnd = UnityEngine.Random.Range(0, 2);
        rnd++;

        yield return StartCoroutine(AnimateTexture(isSolo, rnd));
    }

    /// <summary>
    /// Cycles frames 1 to 4 every 1.5 seconds, for example "Animations/Group/animation2Frame3".
    /// Because the loop test runs after the wait, at least one frame is always loaded.
    /// </summary>
    private IEnumerator AnimateTexture(bool isSolo, int setNo)
    {
        int frame = 1;

        do
        {
            if (isSolo)
            {
                this.aniTexture.mainTexture = Resources.Load("Animations/Solo/animation" + setNo + "Frame" + frame) as Texture;
            }
            else
            {
                this.aniTexture.mainTexture = Resources.Load("Animations/Group/animation" + setNo + "Frame" + frame) as Texture;
            }

            if (frame < 4)
            {
                frame++;
            }
            else
            {
                frame = 1;
            }

            yield return new WaitForSeconds(1.5f);
        } while (this.inprogress);
        
    }

    /// <summary>
    /// Reveals everything at once. It sets finishedAllTeleType so the next Update enables the
    /// continue button, and it puts back the full text of the item that was mid-typing.
    /// </summary>
    void SkipText(GameObject go)
    {
        this.triggeredTeleType = false;
        this.continueTeleType = false;
        this.finishedAllTeleType = true;

        for (int i = 0; i < this.queuedObjectList.Count; i++)
        {
            this.queuedObjectList[i].SetActive(true);

            if (this.currentIndex == i && currentLabel != null)
            {
                currentLabel.text = this.teleTypeTextString;
            }
        }
        this.teletype.Stop();
        // The string form matches how ContinueScreen started TickWheel by name.
        StopCoroutine("TickWheel");
        this.DecorativeWheel.sliderValue = 1;
        this.tablePanel.Reposition(false);

        // The collider of the interrupted item is given its full-text height, the same way Update
        // sizes it.
        if (this.currentLabel != null)
        {
            Vector2 size = this.currentLabel.mFont.CalculatePrintedSize(currentLabel.text, this.currentLabel.supportEncoding, this.currentLabel.symbolStyle);

            // Scale the size by the label's scale
            float scaledH = size.y * this.currentLabel.transform.localScale.y;

            this.currentCollider.size = new Vector3(400f, scaledH, 0.0f);
            this.currentCollider.center = new Vector3(200f, -(scaledH / 2), 0f);
        }
        this.textPanel.Scroll(-1.0F);
    }

    // Update is called once per frame
    void Update()
    {
 
        if (this.triggeredTeleType)
        {
            // Handles the start of one queued item: it grabs the label, stashes its text, blanks
            // it and activates the item, all in one frame before any character is shown.
            this.triggeredTeleType = false;

            GameObject tpTextItemGO = this.queuedObjectList[this.currentIndex];

            // Passing true includes inactive children, which is needed because the item is still
            // inactive at this point.
            this.currentLabel = tpTextItemGO.GetComponentsInChildren<UILabel>(true)[0];
            this.teleTypeTextString = this.currentLabel.text;
            
            this.currentLabel.text = string.Empty;

            tpTextItemGO.SetActive(true);

            this.currentCollider = tpTextItemGO.GetComponent<BoxCollider>();

            this.tablePanel.Reposition(false);

            this.continueTeleType = true;
            this.currentCharacter = 0;
        }
        else if (this.continueTeleType)
        {
            deltaTime += UnityEngine.Time.deltaTime;

            // Converts elapsed time into whole characters. For example, with a 0.05 second delay
            // and 0.12 seconds accumulated, two characters are added and 0.02 seconds carry over.
            while (deltaTime >= Utility.teletypeDelay)
            {
                deltaTime -= Utility.teletypeDelay;
                this.currentCharacter++;
            }

            // Using <= shows the complete string once before moving on; a long frame can push
            // currentCharacter past Length, which goes to the else branch.
            if (this.currentCharacter <= this.teleTypeTextString.Length)
            {
                this.currentLabel.text = this.teleTypeTextString.Substring(0, this.currentCharacter);

                Vector2 size = this.currentLabel.mFont.CalculatePrintedSize(currentLabel.text, this.currentLabel.supportEncoding, this.currentLabel.symbolStyle);

                // Scale the size by the label's scale
                float scaledH = size.y * this.currentLabel.transform.localScale.y;

                this.currentCollider.size = new Vector3(400f, scaledH, 0.0f);
                // The width stays at 400 while the height follows the text, and centring at minus
                // half the height keeps the collider's top edge at the item's origin.
                this.currentCollider.center = new Vector3(200f, -(scaledH / 2), 0f);

                // Scrolling down on every step keeps the newest line in view as the text grows.
                this.textPanel.Scroll(-1.0F);

            }
            else
            {

                //Enforce full string
                if (currentLabel.text.Length < this.teleTypeTextString.Length)
                {
                    currentLabel.text = this.teleTypeTextString;
                }

                this.continueTeleType = false;

                // Either arms the next item with a fresh time budget, or flags completion so the
                // wrap-up runs on the next frame.
                if (this.currentIndex < this.queuedObjectList.Count - 1)
                {
                    this.currentIndex++;
                    this.deltaTime = 0;
                    this.triggeredTeleType = true;
                }
                else
                {
                    this.triggeredTeleType = false;
                    this.finishedAllTeleType = true;
                }
            }
        }
        else if (this.finishedAllTeleType)
        {
            // Runs for a single frame, whether reached by normal completion or after SkipText.
            this.finishedAllTeleType = false;
            this.teletype.Stop();
            //Enables the continue button
            this.continueButton.isEnabled = true;
            this.skipButton.isEnabled = false;

            StopCoroutine("TickWheel");
            this.DecorativeWheel.sliderValue = 1;
        }

    }

    public IEnumerator ContinueScreen()
    {
        continueButton.isEnabled = false;
        skipButton.isEnabled = false;
        // The continue button is rebound before typing starts, but stays disabled until the
        // wrap-up in Update.
        UIEventListener.Get(this.continueButton.gameObject).onClick = this.CloseScreen;

        // This line is queued unconditionally, so the list is never empty when TeletypeText reads
        // index 0.
        this.AddTextItem("ACTION POINTS USED: " + this.actionPoints, Color.white);

        Activity evtActivity = this.currentEvt.getActivity();

        if (this.currentEvt.ActivityType == "Solo" || this.currentEvt.HostedBy == 0)
        {
            if (evtActivity.CostKarmaCreds > 0)
            {
                // The printed amount is whatever SpendKarmaCreds returns for the stored spend.
                this.AddTextItem("YOU SPENT: " + GameMain.Instance.thePlayer.SpendKarmaCreds(this.spend, "Spacebook Event") + " KARMACREDS ON THIS EVENT.");
            }
        }

        // DoActivity receives this screen and can queue its own items, all of which are revealed
        // after this line.
        evtActivity.DoActivity(this.currentEvt, this.rewardsPercentage, this);

        yield return new WaitForSeconds(1.0f);

        // Started by name so that SkipText and Update can stop it with the same string.
        StartCoroutine("TickWheel");

        this.TeletypeText();
    }

    /// <summary>
    /// A generalized out text handling that can fit either the right or left main text areas
    /// </summary>
    private void TeletypeText()
    {
        // Repositions the table, picks one of two teletype sounds at random, restarts from index 0
        // and binds the skip button. Typing itself begins on the next Update, when
        // triggeredTeleType is read.
        this.tablePanel.Reposition();
        //Picks a random teletype sound to play
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            this.teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
        }
        else
        {
            this.teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
        }

        this.teletype.Play();

        this.currentIndex = 0;

        this.deltaTime = 0;

        this.triggeredTeleType = true;

        this.skipButton.isEnabled = true;

        UIEventListener.Get(this.skipButton.gameObject).onClick = this.SkipText;
    }

    /// <summary>
    /// Clears the labels, the teletype state and the queued items. Clearing inprogress makes the
    /// AnimateTexture and TickWheel loops exit after their current wait.
    /// </summary>
    private void ResetScreen()
    {

        //Clear Content
        continueButton.isEnabled = false;
        skipButton.isEnabled = false;

        this.TopMiddleText.text = string.Empty;
        this.TopMiddleTitleText.text = string.Empty;

        DockingText.text = string.Empty;
        this.LeftText.text = string.Empty;
        
        inprogress = false;
        StopCoroutine("AnimateTexture");
        continueTeleType = false;
        finishedAllTeleType = false;
        triggeredTeleType = false;
        currentCollider = null;

        deltaTime = 0.0f;
        currentIndex = 0;

        // The table's children are cleared along with the list, so no stale items are carried into
        // the next activity.
        this.tablePanel.Clear();

        this.queuedObjectList.Clear();



    }

    void CloseScreen(GameObject go)
    {
        // BackToMain yields on the wipe, so the rest of CloseScreen, including the reset, runs
        // before the wipe finishes.
        StartCoroutine(BackToMain());
        ResetScreen();
        GameMain.Instance.aspirationsMgr.RefreshDisplay();
        // The action points stored in StartScreen are spent here, after the screen has closed.
        GameMain.Instance.DoPlayerAction(this.actionPoints, true);
        GameMain.Instance.starfield.ScrollBackground();
        GameMain.Instance.windowZMgr.PositionWindows();
        GameMain.Instance.theSpacebookGUI.gameObject.GetComponent<GUIProfile>().ShowProfilePage(0, false);
        GameMain.Instance.theSpacebookGUI.list.Reposition(true);
        MessageManager.Instance().MessageTable.Reposition();
        this.stationSocialSounds.Stop();
        AudioSource moodSound;


        if (this.goneWell)
        {
            moodSound = GameObject.Find("SocialGood").GetComponent<AudioSource>();
        }
        else
        {
            moodSound = GameObject.Find("SocialBad").GetComponent<AudioSource>();
        }

        moodSound.Play();

        StartCoroutine(GameMain.Instance.FadeBackToBackgroundMusic());

        GameMain.Instance.peripheralInfoPanel.setDisplay();
    }

    /// <summary>
    /// Reverses the layer setup so both cameras draw their UI during the wipe back. Afterwards it
    /// puts the time-passing UI back on its own layer and hides it.
    /// </summary>
    private IEnumerator BackToMain()
    {
        foreach (Transform child in this.timepassingUI.gameObject.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        // Culling mask 1 makes tp2DCam draw the Default layer, which the time-passing UI has just
        // been moved onto.
        this.tp2DCam.cullingMask = 1;
        NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, true);

        foreach (Transform child in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("GUI");
        }

        // The main camera goes back to drawing only the GUI layer, which the normal UI has just
        // been returned to.
        GameMain.Instance.mainCam.cullingMask = 1 << LayerMask.NameToLayer("GUI");

		yield return StartCoroutine (ScreenWipe.use.DoRandomShapeWipe (this.tp2DCam, GameMain.Instance.mainCam, 0.5f, GameMain.Instance.meshes));

        NGUITools.SetActive(tp2DCam.gameObject, true);

        foreach (Transform child in this.timepassingUI.gameObject.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("TimePassing");
        }

        NGUITools.SetActive(this.timepassingUI.gameObject, false);

        // Restores tp2DCam to its own layer for the next time the screen is shown.
        this.tp2DCam.cullingMask = 1 << LayerMask.NameToLayer("TimePassing");
    }

    /// <summary>
    /// Adds 0.01 to the wheel every 0.01 seconds and wraps to 0 after reaching 1, so one turn is
    /// about a hundred steps. Each wait lasts at least a frame, so the real speed depends on frame
    /// rate.
    /// </summary>
    private IEnumerator TickWheel()
    {
        do
        {
            if (this.DecorativeWheel.sliderValue < 1)
            {
                this.DecorativeWheel.sliderValue += 0.01f;
            }
            else
            {
                this.DecorativeWheel.sliderValue = 0;
            }

            yield return new WaitForSeconds(0.01f);
        } while (this.inprogress);
        
    }

    /// <summary>
    /// A Rare activity always runs its trigger. A HostedBy 0 event with invitees runs the trigger
    /// only if at least one invitee accepted and a trigger name is set; every other case goes
    /// straight to ContinueScreen. On the trigger path, this method does not start ContinueScreen.
    /// </summary>
    public void CheckOnTrigger(SocialEvent evt)
    {
        Activity evtActivity = evt.getActivity();

        if (evt.ActivityType == "Rare")
        {
            this.OnTrigger(evtActivity.OnTrigger);
        }
        else if (evt.HostedBy == 0 && evt.otherAttendees.Count > 0)
        {
            List<Character> charsAccepted = new List<Character>();

            foreach (int i in evt.otherAttendees)
            {
                // Scans all of the character's events to find the one for this event ID, and
                // collects that character only if it was accepted.
                foreach (CharacterEvent charEvt in GameMain.Instance.GetCharacter(i).myEvents)
                {
                    if (charEvt.EventID == evt.ID)
                    {
                        if (charEvt.Accepted)
                        {
                            charsAccepted.Add(GameMain.Instance.GetCharacter(i));
                        }
                    }
                }
            }

            if (charsAccepted.Count == 0)
            {
                StartCoroutine(this.ContinueScreen());
                return;
            }

            if (string.IsNullOrEmpty(evtActivity.OnTrigger))
            {
                StartCoroutine(this.ContinueScreen());
            }
            else
            {
                this.OnTrigger(evtActivity.OnTrigger);
            }

        }
        else
        {
            StartCoroutine(this.ContinueScreen());
        }
    }

    /// <summary>
    /// Looks up ActivitySupportMethods by its simple name, builds it with its parameterless
    /// constructor, and calls the public method called name with currentEvt. Because of this,
    /// currentEvt must already be set, which StartScreen does before calling CheckOnTrigger.
    /// </summary>
    private void OnTrigger(string name)
    {
        System.Type classType = System.Type.GetType("ActivitySupportMethods");
        System.Reflection.ConstructorInfo ci = classType.GetConstructor(System.Type.EmptyTypes);
        object classInstance = ci.Invoke(new object[] { });
        System.Reflection.MethodInfo m = classType.GetMethod(name);
        object invokeResult = m.Invoke(classInstance, new object[] { this.currentEvt });
    }

}
