/*
 * Runs the full-screen work-shift sequence. StartScreen fills the header labels, wipes from the
 * main camera to a separate work camera, and starts DoJob, which pays the shift, rolls a random
 * job event, adjusts relationships and queues each result as a hidden table row. TeletypeText then
 * hands over to FixedUpdate, a flag-driven state machine that reveals the rows one at a time,
 * character by character; SkipText can jump straight to the end. When all rows are shown the End
 * button is enabled, and CloseScreen wipes back, clears the shared state through ResetScreen and
 * refreshes the main game displays. The inprogress flag keeps the looping wheel and animation
 * coroutines running while the shift screen is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIWorkScreen : MonoBehaviour {
    public BoxCollider rightTextCollider;
    public Camera workScreen2DCam;
    /// <summary>
    /// Wage multiplier for the shift, set by DoJob from the player's happiness band or master
    /// status: about 0.8, 1.0 or 1.25.
    /// </summary>
    public double rewardsPercentage;
    public GameObject middleObject;
    public UIAnchor orthoAnchor;
    public UIButton EndButton;
    public UIButton SkipButton;
    public UIDraggablePanel textPanel;
    public UIImageButton scrollDownButton;
    public UIImageButton scrollUpButton;
    public UILabel DockingText;
    public UILabel JobDescriptionText;
    public UILabel JobTitleText;
    public UILabel LeftText;
    public UILabel LocationText;
    public UILabel LunchText;
    public UILabel PSAText;
    public UIRoot workScreenUI;
    public UISlider DecorativeWheel;
    public UITable tablePanel;
    public UITexture aniTexture;
    /// <summary>
    /// Assigned only when a random job event plays its music; CloseScreen stops it if it is set.
    /// </summary>
    private AudioSource randomHappeningMusic;
    private AudioSource teletype;
    /// <summary>
    /// Typewriter flags read by FixedUpdate: triggeredTeleType prepares the row at currentIndex,
    /// continueTeleType types that row, and finishedAllTeleType runs the one-time finishing step.
    /// </summary>
    private bool continueTeleType;
    private bool finishedAllTeleType;
    private bool triggeredTeleType;
    /// <summary>
    /// True when the shift raised relationships; CloseScreen uses it to choose the end sound.
    /// </summary>
    private bool goneWell = false;
    /// <summary>
    /// Keeps TickWheel and AnimateTexture looping; StartScreen sets it and ResetScreen clears it.
    /// </summary>
    private bool inprogress = false;
    private BoxCollider currentCollider;
    /// <summary>
    /// Time in seconds accumulated toward the next revealed character.
    /// </summary>
    private float deltaTime;
    private int currentIndex = 0;
    /// <summary>
    /// 0 means no random job event, 1 a positive event and 2 a negative event.
    /// </summary>
    private int randomHappening = 0;
    /// <summary>
    /// Number of characters of teleTypeTextString shown so far.
    /// </summary>
    private int currentCharacter;
    private UILabel currentLabel;
    /// <summary>
    /// Full text of the row being typed; its label is blanked and then refilled from this string.
    /// </summary>
    private string teleTypeTextString = string.Empty;
    /// <summary>
    /// Rows created by DoJob, in display order; each stays hidden until the typewriter reaches it.
    /// </summary>
    private List<GameObject> queuedObjectList = new List<GameObject>();

    /// <summary>
    /// Only the scroll buttons are wired here; End and Skip get their handlers when a shift starts.
    /// </summary>
    private void Start() {
        UIEventListener.Get(this.scrollUpButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.ScrollUp);
        UIEventListener.Get(this.scrollDownButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.ScrollDown);
    }

    /// <summary>
    /// Instantiates the text-row prefab under the table, names it after its index in the queue, and
    /// queues it hidden so the typewriter can reveal it later. The text is uppercased, and the
    /// color goes to the first label found in the row.
    /// </summary>
    private void AddTextItem(string texttoadd, Color c) {
        GameObject row = Resources.Load("Panels/TimePassing/TimePassingTextItem") as GameObject;
        row = NGUITools.AddChild(this.tablePanel.gameObject, row);
        row.name = string.Empty + this.queuedObjectList.Count;
        row.GetComponentInChildren<UILabel>().color = c;
        row.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
        this.queuedObjectList.Add(row);
        row.SetActive(false);
    }

    /// <summary>
    /// Works like AddTextItem, but the row also draws the NPC's profile picture at the small-medium
    /// size.
    /// </summary>
    private void AddNPCItem(NPC npc, string texttoadd) {
        GameObject row = Resources.Load("Panels/TimePassing/TimePassingNPCItem") as GameObject;
        row = NGUITools.AddChild(this.tablePanel.gameObject, row);
        row.name = string.Empty + this.queuedObjectList.Count;
        row.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
        row.GetComponentInChildren<GUIProfilePicture>().character = npc;
        row.GetComponentInChildren<GUIProfilePicture>().DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
        this.queuedObjectList.Add(row);
        row.SetActive(false);
    }

    private void ScrollUp(GameObject go) {
        this.textPanel.Scroll(1f);
    }

    private void ScrollDown(GameObject go) {
        this.textPanel.Scroll(-1f);
    }

    /// <summary>
    /// Puts every normal UI object on the Default layer and limits the main camera to mask 1, which
    /// is layer 0 (Default), so the main camera shows the normal UI while the wipe to the work
    /// camera runs. The normal UI is hidden only after the half-second wipe finishes, so it stays
    /// visible while it is being wiped away.
    /// </summary>
    private IEnumerator ShowScreen() {
        Transform[] allGUIChildren = GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>();
        for (int i = 0; i < allGUIChildren.Length; i++) {
            Transform child = allGUIChildren[i];
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        GameMain.Instance.mainCam.cullingMask = 1;
        NGUITools.SetActive(this.workScreenUI.gameObject, true);
        yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, this.workScreen2DCam, 0.5f, GameMain.Instance.meshes));
        NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
    }

    /// <summary>
    /// Entry point for a shift. inprogress is set first so that the wheel and animation coroutines
    /// started below keep looping. The happiness limits of 40 and -40 used to choose the music
    /// match the bands that DoJob uses for pay.
    /// </summary>
    public void StartScreen() {
        this.inprogress = true;
        this.PSAText.text = GameMain.Instance.flavour.GetPSA().ToUpper();
        this.DockingText.text = GameMain.Instance.flavour.GetDockingShip().ToUpper();
        this.LeftText.text = string.Empty;
        this.LunchText.text = GameMain.Instance.flavour.GetFood().ToUpper();

        // Started by name so that the StopCoroutine("TickWheel") calls in SkipText and FixedUpdate
        // can stop it.
        this.StartCoroutine("TickWheel");
        this.StartCoroutine(this.ShowScreen());

        // The first shift always plays animation set 1. Later shifts pick a set from 1 to 10,
        // because the int form of Range(0, 10) returns 0 through 9 and one is added.
        if (!GameMain.Instance.thePlayer.EverWorked)
        {
            GameMain.Instance.thePlayer.EverWorked = true;
            this.StartCoroutine(this.AnimateTexture(1));
        }
        else
        {
            int numOfAnimations = UnityEngine.Random.Range(0, 10);
            numOfAnimations += 1;
            this.StartCoroutine(this.AnimateTexture(numOfAnimations));
        }

        Job job = GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID);
        this.JobTitleText.text = job.Name.ToUpper();
        this.JobDescriptionText.text = job.Description.ToUpper();
        this.LeftText.text += "YOU ARRIVE AT WORK FEELING: [ff6600]" + CharacterSupportMethods.GetAttributeDescriptionText(Character.VariableAttribIndex.Happiness, GameMain.Instance.thePlayer.Happiness) + "[ffffff].\n";
        this.LocationText.text = GameMain.Instance.locations.getLocation(job.LocationID).Name.ToUpper();

        // The End button stays disabled until FixedUpdate has revealed every queued row.
        UIEventListener.Get(this.EndButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.CloseScreen);
        this.EndButton.isEnabled = false;

        this.StartCoroutine(this.DoJob());

        AudioSource currentSound;
        // Example: Happiness 50 plays the happy clip, -50 plays the sad one, and any value from
        // -40 to 40 plays the neutral one.
        if (GameMain.Instance.thePlayer.Happiness > 40) {
            currentSound = GameObject.Find("ToWorkHappy").GetComponent<AudioSource>();
        } else if (GameMain.Instance.thePlayer.Happiness < -40) {
            currentSound = GameObject.Find("ToWorkSad").GetComponent<AudioSource>();
        } else {
            currentSound = GameObject.Find("ToWorkNeutral").GetComponent<AudioSource>();
        }
        this.StartCoroutine(GameMain.Instance.PlayClipFadeBackgroundMusic(currentSound));
    }

    /// <summary>
    /// Works out the shift's results, queues them as hidden rows and then starts the typewriter. It
    /// always queues at least the work-outcomes heading, the wage row and the social-outcomes
    /// heading, so FixedUpdate's first lookup of row 0 finds a row.
    /// </summary>
    private IEnumerator DoJob() {
        this.textPanel.ResetPosition();
        this.rewardsPercentage = 0.0;
        int relationships = 0;
        // Example: Happiness -50 gives pay of about 0.8 and a relationship change of -5; Happiness
        // 10 gives 1.0 and +2; Happiness 60 gives 1.25 and +2. Master level then sets pay to 1.25
        // without changing the relationship change.
        if (GameMain.Instance.thePlayer.Happiness >= -40 && GameMain.Instance.thePlayer.Happiness <= 40) {
            this.rewardsPercentage = 1.0;
            relationships = 2;
        } else if (GameMain.Instance.thePlayer.Happiness < -40) {
            this.rewardsPercentage = 0.800000011920929;
            relationships = -5;
        } else if (GameMain.Instance.thePlayer.Happiness > 40) {
            this.rewardsPercentage = 1.25;
            relationships = 2;
        }
        if (GameMain.Instance.thePlayer.myJob.isMaster) {
            this.rewardsPercentage = 1.25;
            // The n2 format prints two decimals, so a multiplier of 1.25 shows as 125.00%.
            this.LeftText.text += "YOU ARE AT MASTER LEVEL. YOUR EFFICIENCY IS AT " + (this.rewardsPercentage * 100.0).ToString("n2") + "%";
        } else {
            this.LeftText.text += "YOUR EFFICIENCY IS AT " + (this.rewardsPercentage * 100.0).ToString("n2") + "%";
        }
        Job job = GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID);
        this.AddTextItem("WORK OUTCOMES", Color.cyan);
        // The job's rewards are scaled by rewardsPercentage, and the string DoRewards returns
        // becomes the row's text.
        this.AddTextItem(GameMain.Instance.thePlayer.DoRewards(this.rewardsPercentage, job.Reward, "Shift as " + job.Name, true), Color.white);
        Relationship bossRelationship = GameMain.Instance.relationships.GetRelationship(0, GameMain.Instance.thePlayer.myJob.BossID());
        // Random.Range(0, 100) returns 0 to 99, so a roll of 25 or less gives a 26% chance of an
        // event. The side roll splits that evenly, about 13% positive and 13% negative. If the
        // chosen list is empty, nothing is added and randomHappening stays 0.
        int diceRoll = UnityEngine.Random.Range(0, 100);
        if (diceRoll <= 25) {
            int sideRoll = UnityEngine.Random.Range(0, 100);
            int outcomeIndex;
            if (sideRoll >= 50) {
                if (job.OutcomesPositive.Count > 0) {
                    this.AddTextItem("\nSPECIAL OCCURENCE\n", Color.magenta);
                    outcomeIndex = UnityEngine.Random.Range(0, job.OutcomesPositive.Count);
                    this.AddTextItem(job.OutcomesPositive[outcomeIndex].Description, Color.white);
                    // Event rewards are applied at full value and are not scaled by the shift's
                    // efficiency.
                    this.AddTextItem("You gain: " + GameMain.Instance.thePlayer.DoRewards(1.0, job.OutcomesPositive[outcomeIndex].OutcomeRewards, "Random job event " + job.Name, false), Color.white);
                    this.randomHappening = 1;
                }
            } else if (job.OutcomesNegative.Count > 0) {
                this.AddTextItem("\nSPECIAL OCCURENCE\n", Color.magenta);
                outcomeIndex = UnityEngine.Random.Range(0, job.OutcomesNegative.Count);
                this.AddTextItem(job.OutcomesNegative[outcomeIndex].Description, Color.white);
                this.AddTextItem("You gain: " + GameMain.Instance.thePlayer.DoRewards(1.0, job.OutcomesNegative[outcomeIndex].OutcomeRewards, "Random job event " + job.Name, false), Color.white);
                this.randomHappening = 2;
            }
        }
        this.AddTextItem("\nSOCIAL OUTCOMES\n", Color.cyan);
        NPC boss = GameMain.Instance.npcs.GetNPC(GameMain.Instance.thePlayer.myJob.BossID());
        // Copied into a new list so that removing the boss and adding underlings does not change
        // the records' own list.
        List<int> coworkers = new List<int>(GameMain.Instance.stationJobRecords.GetWorkersJob(job.JobID));
        if (boss != null) {
            // The boss is removed here so it gets only the boss adjustment and not a second one as
            // a coworker.
            coworkers.Remove(boss.ID);
            string note = bossRelationship.AdjustStrength((double)relationships, "Job Shift", 0, true);
            this.AddNPCItem(boss, note);
            GameMain.Instance.thePlayer.AddCharacterSeenToday(GameMain.Instance.thePlayer.myJob.BossID());
        }
        // For a top-level job, the workers of the underling job also count as coworkers.
        if (job.isCategoryTopLevel) {
            coworkers.AddRange(GameMain.Instance.stationJobRecords.GetWorkersJob(job.UnderlingJobID));
        }
        foreach (int coworkerID in coworkers) {
            NPC npc = GameMain.Instance.npcs.GetNPC(coworkerID);
            // Coworker IDs that have no NPC are skipped.
            if (npc != null) {
                string coworkerRel = GameMain.Instance.relationships.GetRelationship(0, coworkerID).AdjustStrength((double)relationships, "Job Shift", 0, false);
                this.AddNPCItem(npc, coworkerRel);
                GameMain.Instance.thePlayer.AddCharacterSeenToday(coworkerID);
            }
        }
        string notice = string.Empty;
        // goneWell is false only in the unhappy band, where relationships is -5.
        if (relationships > 0) {
            notice = "++" + relationships + " RELATIONSHIPS WITH ALL COWORKERS.";
            this.goneWell = true;
        } else {
            notice = "-" + relationships + " RELATIONSHIPS WITH ALL COWORKERS.";
            this.goneWell = false;
        }
        MessageManager.Instance().DisplayMessage(notice, Color.yellow);
        // Waits one second after the message before posting the update and starting the
        // typewriter.
        yield return new WaitForSeconds(1f);
        GameMain.Instance.playerActions.UpdateJobShiftSpacebook();
        this.TeletypeText();
        yield break;
    }

    /// <summary>
    /// Shows frames 1 to 4 of the chosen animation set in a cycle, loaded by resource path, every
    /// 1.5 seconds. The loop ends at the first check after inprogress has been cleared.
    /// </summary>
    private IEnumerator AnimateTexture(int setNo) {
        int frame = 1;
        do {
            this.aniTexture.mainTexture = (Texture)Resources.Load("Animations/Work/animation" + setNo + "Frame" + frame);
            if (frame < 4) {
                frame++;
            } else {
                frame = 1;
            }
            yield return new WaitForSeconds(1.5f);
        } while (this.inprogress);
        yield break;
    }

    /// <summary>
    /// Jumps to the end of the typewriter. It clears the typing flags and sets finishedAllTeleType,
    /// so the next FixedUpdate runs the finishing step that enables End and disables Skip. Every
    /// row is shown: rows not yet reached still hold their full text, and the row being typed gets
    /// its saved full text back.
    /// </summary>
    private void SkipText(GameObject go) {
        this.triggeredTeleType = false;
        this.continueTeleType = false;
        this.finishedAllTeleType = true;
        for (int i = 0; i < this.queuedObjectList.Count; i++) {
            this.queuedObjectList[i].SetActive(true);
            if (this.currentIndex == i && this.currentLabel != null) {
                if (this.teleTypeTextString != null || this.teleTypeTextString != string.Empty) {
                    this.currentLabel.text = this.teleTypeTextString;
                }
            }
        }
        this.teletype.Stop();
        this.StopCoroutine("TickWheel");
        this.DecorativeWheel.sliderValue = 1f;
        this.tablePanel.Reposition(false);
        if (currentLabel != null) {
            // Resizes the current row's collider to the printed height of the full text, the same
            // way FixedUpdate does while typing.
            Vector2 printedSize = this.currentLabel.font.CalculatePrintedSize(currentLabel.text, this.currentLabel.supportEncoding, this.currentLabel.symbolStyle);
            float localYScale = printedSize.y * this.currentLabel.transform.localScale.y;
            this.currentCollider.size = new Vector3(400f, localYScale, 0f);
            this.currentCollider.center = new Vector3(200f, -(localYScale / 2f), 0f);
        }
        this.textPanel.Scroll(-1f);
        if (this.randomHappening == 1) {
            this.randomHappeningMusic = GameObject.Find("AtWorkGood").GetComponent<AudioSource>();
            this.randomHappeningMusic.Play();
        } else if (this.randomHappening == 2) {
            this.randomHappeningMusic = GameObject.Find("AtWorkGood").GetComponent<AudioSource>();
            this.randomHappeningMusic.Play();
        }
    }

    /// <summary>
    /// Starts the typewriter at row 0 by setting triggeredTeleType for FixedUpdate, and picks one
    /// of two typing sounds at random. Skip is enabled only here, so SkipText cannot run before the
    /// rows are queued.
    /// </summary>
    private void TeletypeText() {
        this.tablePanel.Reposition();
        if (UnityEngine.Random.Range(0, 2) == 0) {
            this.teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
        } else {
            this.teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
        }
        this.teletype.Play();
        this.currentIndex = 0;
        this.deltaTime = 0f;
        this.triggeredTeleType = true;
        UIEventListener.Get(this.SkipButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.SkipText);
        this.SkipButton.isEnabled = true;
    }

    /// <summary>
    /// Typewriter state machine that runs one branch per fixed step: the trigger branch prepares
    /// the row at currentIndex, the continue branch reveals characters, and the finished branch
    /// runs once and clears its own flag. Inside FixedUpdate, Time.deltaTime returns the fixed time
    /// step.
    /// </summary>
    private void FixedUpdate() {
        if (this.triggeredTeleType) {
            this.triggeredTeleType = false;
            GameObject row = this.queuedObjectList[this.currentIndex];
            // Takes the first label, including inactive ones, because the row is still inactive at
            // this point.
            this.currentLabel = row.GetComponentsInChildren<UILabel>(true)[0];
            this.teleTypeTextString = this.currentLabel.text;
            // The label is blanked before the row is activated, so the full text never flashes on
            // screen.
            this.currentLabel.text = string.Empty;
            row.SetActive(true);
            this.currentCollider = row.GetComponent<BoxCollider>();
            this.tablePanel.Reposition(false);
            this.continueTeleType = true;
            this.currentCharacter = 0;
        } else if (this.continueTeleType) {
            // Turns elapsed time into characters. Example: with a delay of 0.05 s and 0.12 s
            // accumulated, two characters are added and 0.02 s carries over to the next step.
            this.deltaTime += Time.deltaTime;
            while (this.deltaTime >= Utility.teletypeDelay) {
                this.deltaTime -= Utility.teletypeDelay;
                this.currentCharacter++;
            }
            // When currentCharacter equals the length, the whole string is shown; the next step
            // then takes the else branch.
            if (this.currentCharacter <= this.teleTypeTextString.Length) {
                this.currentLabel.text = this.teleTypeTextString.Substring(0, this.currentCharacter);
                Vector2 printedSize = this.currentLabel.font.CalculatePrintedSize(currentLabel.text, this.currentLabel.supportEncoding, this.currentLabel.symbolStyle);
                float localYScale = printedSize.y * this.currentLabel.transform.localScale.y;
                // A width of 400 with a center of x 200 and y at minus half the height makes the
                // box extend right and down from the row's origin, so it covers the printed text.
                this.currentCollider.size = new Vector3(400f, localYScale, 0f);
                this.currentCollider.center = new Vector3(200f, -(localYScale / 2f), 0f);
                this.textPanel.Scroll(-1f);
            } else {
                // A long time step can push currentCharacter past the end in one step and skip the
                // final substring; in that case the whole text is shown here.
                if (this.currentLabel.text.Length < this.teleTypeTextString.Length) {
                    this.currentLabel.text = this.teleTypeTextString;
                }
                this.continueTeleType = false;
                // Moves to the next row and restarts its timing, or marks the end once the last
                // row is done.
                if (this.currentIndex < this.queuedObjectList.Count - 1) {
                    this.currentIndex++;
                    this.deltaTime = 0f;
                    this.triggeredTeleType = true;
                } else {
                    this.triggeredTeleType = false;
                    this.finishedAllTeleType = true;
                }
            }
        } else if (this.finishedAllTeleType) {
            this.finishedAllTeleType = false;
            this.teletype.Stop();
            this.EndButton.isEnabled = true;
            this.SkipButton.isEnabled = false;
            this.StopCoroutine("TickWheel");
            this.DecorativeWheel.sliderValue = 1f;
            if (this.randomHappening == 1) {
                this.randomHappeningMusic = GameObject.Find("AtWorkGood").GetComponent<AudioSource>();
                this.randomHappeningMusic.Play();
            } else if (this.randomHappening == 2) {
                this.randomHappeningMusic = GameObject.Find("AtWorkGood").GetComponent<AudioSource>();
                this.randomHappeningMusic.Play();
            }
        }
    }

    /// <summary>
    /// Returns the shift state to what StartScreen expects: flags off, index and event cleared,
    /// labels blank, and every queued row removed from both the table and the list. Clearing
    /// inprogress ends the looping coroutines at their next check.
    /// </summary>
    private void ResetScreen() {
        this.inprogress = false;
        this.StopCoroutine("AnimateTexture");
        this.EndButton.isEnabled = false;
        this.SkipButton.isEnabled = false;
        this.continueTeleType = false;
        this.finishedAllTeleType = false;
        this.goneWell = false;
        this.inprogress = false;
        this.triggeredTeleType = false;
        this.currentCollider = null;
        this.deltaTime = 0f;
        this.currentIndex = 0;
        this.randomHappening = 0;
        this.JobTitleText.text = string.Empty;
        this.JobDescriptionText.text = string.Empty;
        this.DockingText.text = string.Empty;
        this.PSAText.text = string.Empty;
        this.LunchText.text = string.Empty;
        this.tablePanel.Clear();
        this.queuedObjectList.Clear();
    }

    /// <summary>
    /// Fills the decorative slider by 0.01 per wait and wraps from full back to 0, so one full turn
    /// takes about a hundred waits; it keeps looping while inprogress is set.
    /// </summary>
    private IEnumerator TickWheel() {
        do {
            if (this.DecorativeWheel.sliderValue < 1f) {
                this.DecorativeWheel.sliderValue += 0.01f;
            } else {
                this.DecorativeWheel.sliderValue = 0f;
            }
            yield return new WaitForSeconds(0.01f);
        } while (this.inprogress);
        yield break;
    }

    /// <summary>
    /// BackToMain is started before ResetScreen, so the wipe captures the screen while it still has
    /// its content. goneWell is copied before ResetScreen sets it to false.
    /// </summary>
    private void CloseScreen(GameObject go) {
        this.StartCoroutine(this.BackToMain());
        bool wentWell = this.goneWell;
        this.ResetScreen();
        GameMain.Instance.aspirationsMgr.RefreshDisplay();
        GameMain.Instance.DoPlayerAction(0, true);
        GameMain.Instance.starfield.ScrollBackground();
        GameMain.Instance.theSpacebookGUI.list.Reposition();
        AudioSource currentSound;
        if (wentWell == true) {
            currentSound = GameObject.Find("EndWorkGood").GetComponent<AudioSource>();
        } else {
            currentSound = GameObject.Find("EndWorkBad").GetComponent<AudioSource>();
        }
        // Set only after a random event has played its music.
        if (this.randomHappeningMusic != null) {
            this.randomHappeningMusic.Stop();
        }
        currentSound.Play();
        StartCoroutine(GameMain.Instance.FadeBackToBackgroundMusic());
        MessageManager.Instance().MessageTable.Reposition();
        GameMain.Instance.peripheralInfoPanel.setDisplay();
    }

    /// <summary>
    /// Reverses ShowScreen. The work UI moves to the Default layer that the work camera shows, and
    /// the normal UI is reactivated on the GUI layer, the only layer the main camera renders, so
    /// each camera shows its own UI during the wipe. After the wipe, the work UI goes back to the
    /// TimePassing layer and is hidden, and the work camera is limited to that layer again.
    /// </summary>
    private IEnumerator BackToMain() {
        Transform[] workUIChildren = this.workScreenUI.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < workUIChildren.Length; i++) {
            Transform child = workUIChildren[i];
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        this.workScreen2DCam.cullingMask = 1;
        NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, true);
        Transform[] normalUIChildren = GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>();
        for (int i = 0; i < normalUIChildren.Length; i++) {
            Transform child = normalUIChildren[i];
            child.gameObject.layer = LayerMask.NameToLayer("GUI");
        }
        GameMain.Instance.mainCam.cullingMask = 1 << LayerMask.NameToLayer("GUI");
        yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(this.workScreen2DCam, GameMain.Instance.mainCam, 0.5f, GameMain.Instance.meshes));
        NGUITools.SetActive(this.workScreen2DCam.gameObject, true);
        Transform[] workUIChildrenAfterWipe = this.workScreenUI.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < workUIChildrenAfterWipe.Length; i++) {
            Transform child = workUIChildrenAfterWipe[i];
            child.gameObject.layer = LayerMask.NameToLayer("TimePassing");
        }
        NGUITools.SetActive(this.workScreenUI.gameObject, false);
        this.workScreen2DCam.cullingMask = 1 << LayerMask.NameToLayer("TimePassing");
        yield break;
    }
}
