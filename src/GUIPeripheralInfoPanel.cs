/*
 * Keeps the top-left character overlay in step with the player: setDisplay copies names, action
 * counts, ranks, attributes, KarmaCreds and relationship state into its labels and sliders, and
 * setTimeDisplay writes the station day and date. AdjustAttributeDisplay shows a signed change
 * next to the happiness or health bar and raises a flag. Update then fades that bar's colour and
 * clears the change label, using one shared deltaTime timer. Happiness is handled first and health
 * waits until it finishes. Start wires hover tooltips on both attribute bars, and OnTooltip reads
 * the attribute index from a GUIAttachID on the hovered bar.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Controls the Character Stats Overlay at the top-left of the display
/// </summary>
public class GUIPeripheralInfoPanel : MonoBehaviour
{

    public UILabel NameLabel;
    public UILabel DateLabel;
    public UILabel DayLabel;
    public UILabel ActionsLabel;
    public UILabel actionsText;
    public UISlider ActionsRemaining;

    public UILabel careerRankLabel;
    public UILabel charismaRankLabel;
    public UILabel overallRankLabel;
    public UILabel overallTextLabel;

    public UISlider charismaProgress;
    public UISlider HappinessBar;
    public UISlider PhysicalBar;
    public UILabel HappinessLabel;
    public UILabel PhysicalLabel;
    public UILabel KarmaCredsLabel;

    public UILabel HappinessNumber;
    public UILabel HealthNumber;

    /// <summary>
    /// Seconds elapsed in the current highlight. Only one highlight runs at a time, because
    /// happiness and health share this single timer.
    /// </summary>
    float deltaTime = 0.0f;
    /// <summary>
    /// How long, in seconds, a change label stays on screen after an attribute changes.
    /// </summary>
    float TimeForTransition = 8.0f;
    bool changeHappiness = false;
    bool changeHealth = false;
    /// <summary>
    /// A change highlight starts from the highlighted colour and fades to this normal colour.
    /// </summary>
    public Color normalAttributeBarColour;      // the color of attribute bars
    public Color highlightedAttributeBarColour; // the color of attributeBar when a stat changes

    public UISprite actionsCircle;
    public UILabel relationshipStatus;
    public GameObject relationshipOverlay;
    public GameObject relationshipIcon;

    Color defaultColor = new Color(0.031f, 0.255f, 0.314f, 1.0f);

	// Use this for initialization
	void Start ()
	{
        // add the listeners

        UIEventListener.Get(HappinessBar.gameObject).onHover = OnTooltip;
        // OnTooltip reads a GUIAttachID from each bar, so both bar objects need one holding their
        // attribute index.
        UIEventListener.Get(PhysicalBar.gameObject).onHover = OnTooltip;


	}
	
    /// <summary>
    /// Converts an attribute value to a new scale
    /// </summary>
    double ConvertForDisplay(double value)
    {
        // person ranges from -100 to 100
        double temp = value;
        // Shifts and scales onto 0 to 1: -100 gives 0, 0 gives 0.5, and 100 gives 1, ready for a
        // slider value.
        temp += 100;
        temp /= 200;
        return temp;
    }
    void OnTooltip(GameObject go, bool show)
    {
        int ID = go.GetComponent<GUIAttachID>().ID;

        // The tooltip text takes the form "Attribute: <name> ( <value> / 100 )", followed by a
        // white line describing that value.
        string txt = "Attribute: " + CharacterSupportMethods.GetAttributeName(ID) + " ( " + GameMain.Instance.thePlayer.getAttributeValue(ID) + " / 100 )";
        // The description is computed from the value of the hovered bar's attribute.
        txt += "\n[FFFFFF]YOU ARE " + CharacterSupportMethods.GetAttributeDescriptionText((Character.VariableAttribIndex)ID, GameMain.Instance.thePlayer.getAttributeValue(ID));
        UITooltip.ShowText(show ? txt : null);
    }
    /// <summary>
    /// adjusts attribute display
    /// </summary>
    /// <param name="attrID"></param>
    /// <param name="val"></param>
    public void AdjustAttributeDisplay(int attrID, int val)
    {
        // if showing contextual windows and not displaying attribute change window then show
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial &&
            !GameMain.Instance.playerTutorialProgress.attributesChanged)
        {
            // Plays the attribute tutorial step once, while contextual tutorials are on.
            GameMain.Instance.tutorialController.ShowStep_attributesChanged();
        }
        string temp;
        // Only positive changes get an added plus sign: 5 shows "+5", 0 shows "0", and -3 already
        // carries its minus and shows "-3".
        if (val > 0)
        {
            temp = "+" + val.ToString();
        }
        else
        {
            temp = val.ToString();
        }
        // Only happiness and health are displayed, and any other attribute index is ignored.
        switch (attrID)
        {
            case (int)Character.VariableAttribIndex.Happiness:
                // If this highlight is already running, setting the flag again does not reset
                // deltaTime, so the fade carries on from where it was.
                changeHappiness = true;
                HappinessLabel.text = temp;
                break;

            case (int)Character.VariableAttribIndex.Health:
                changeHealth = true;
                PhysicalLabel.text = temp;
                break;
        }
    }

    void Update()
    {
        if (changeHappiness)
        {
            deltaTime += Time.deltaTime;
            UpdateAttributeBarColour(HappinessBar.foreground, HappinessLabel);
            // If health changes while happiness is highlighting, the health highlight waits and
            // then starts with the timer reset, so it runs its full length.
            if (deltaTime >= TimeForTransition) { changeHappiness = false; deltaTime = 0.0f; }
        }
        else if (changeHealth)
        {
            deltaTime += Time.deltaTime;
            UpdateAttributeBarColour(PhysicalBar.foreground, PhysicalLabel);
            if (deltaTime >= TimeForTransition) changeHealth = false;
        }
        else
        {
            // The timer also resets when neither highlight is running.
            deltaTime = 0.0f;
        }
    }
    private void UpdateAttributeBarColour(Transform fg, UILabel label)
    {
        if (deltaTime < TimeForTransition)
        {
            // Color.Lerp clamps its factor to 0..1, so the colour reaches the normal shade after
            // the first second and stays there for the remaining seconds.
            fg.GetComponent<UIFilledSprite>().color = Color.Lerp(highlightedAttributeBarColour, normalAttributeBarColour, deltaTime);
        }
        else
        {
            // Reached on the frame deltaTime first passes TimeForTransition, because Update adds
            // the frame time before calling here. Update then clears the flag, so the change label
            // is emptied once at the end.
            label.text = string.Empty;
        }
    }


    /// <summary>
    /// sets the display to update the player panel
    /// </summary>
    public void setDisplay()
    {

        NameLabel.text = GameMain.Instance.thePlayer.FirstName.ToUpper() + " " + GameMain.Instance.thePlayer.LastName.ToUpper();


        double tempslider;
        // with no actions you get one row of actions but no action count see ActionCircle
        if (GameMain.Instance.thePlayer.ShouldIgnoreWork)
        {
            // The slider shows the share of the maximum used today; for example, 3 actions out of
            // 10 gives 0.3.
            tempslider = (double)GameMain.Instance.thePlayer.TodayActions / (double)(GameMain.Instance.thePlayer.MaxActions);
            ActionsLabel.text = GameMain.Instance.thePlayer.TodayActions.ToString();
            actionsText.text = "ACTIONS TODAY";

        }
        else
        {
            // Before work starts, the slider is fixed at one action's share, for example 1/10 =
            // 0.1, and the label reads "1".
            tempslider = 1.0 / (double)(GameMain.Instance.thePlayer.MaxActions);
            ActionsLabel.text = "1";
            actionsText.text = "BEFORE WORK";
        }
        ActionsRemaining.sliderValue = (float)tempslider;

        overallRankLabel.text = GameMain.Instance.thePlayer.TotalRank.ToString();
        careerRankLabel.text = GameMain.Instance.thePlayer.CareerRank.ToString();
        charismaRankLabel.text = GameMain.Instance.thePlayer.CharismaRank.ToString();

        if (GameMain.Instance.thePlayer.CharismaRank < GameMain.Instance.MaxCharismaRank)
        {
            // The progress fraction is XP over XP needed; for example, 40 of 100 gives 0.4 on a
            // green fill.
            charismaProgress.sliderValue = (float)GameMain.Instance.thePlayer.CharismaXP / (float)GameMain.Instance.thePlayer.CharismaXPNeeded;
            if (charismaProgress.GetComponentInChildren<UIFilledSprite>() != null)
            {
                charismaProgress.GetComponentInChildren<UIFilledSprite>().color = Color.green;
            }
        }
        else
        {

            if (charismaProgress.GetComponentInChildren<UIFilledSprite>() != null)
            {
                charismaProgress.GetComponentInChildren<UIFilledSprite>().color = Color.magenta;
            }
            // At the maximum charisma rank, the bar is shown full in magenta and the rank label
            // turns yellow.
            charismaProgress.sliderValue = 1f;
            charismaRankLabel.color = Color.yellow;
        }

        overallTextLabel.text = GameMain.Instance.thePlayer.GetTotalRankText();

        // Total ranks below 14 display white, and 14 and above display yellow.
        if (GameMain.Instance.thePlayer.TotalRank < 14)
        {
            overallRankLabel.color = Color.white;
        }
        else
        {
            overallRankLabel.color = Color.yellow;
        }

        // Removes the previous partner picture on every refresh. A new one is created only in the
        // dating branch below.
        Destroy(relationshipIcon);
        if (GameMain.Instance.thePlayer.RelationshipStatus == (int)RelationshipType.seeking)
        {
            relationshipStatus.text = "YOU ARE NOT IN A RELATIONSHIP.";
        }
        else if (GameMain.Instance.thePlayer.RelationshipStatus == (int)RelationshipType.notSeeking)
        {
            relationshipStatus.text = "RELATIONSHIP MAP";
        }
        else if (GameMain.Instance.thePlayer.RelationshipStatus == (int)RelationshipType.dating)
        {
            int relWith = GameMain.Instance.thePlayer.RelationshipWith;
            Character committedTo = GameMain.Instance.GetCharacter(relWith);
            // The three newlines leave room for the partner picture built below, before the
            // interaction line is added.
            relationshipStatus.text = "YOU ARE IN A RELATIONSHIP WITH\n\n\n";
            bool seenToday = false;
            foreach (CharacterSeenToday csT in GameMain.Instance.thePlayer.peopleSeenToday)
            {
                // The partner counts as seen if any entry in peopleSeenToday has their ID.
                if (csT.ID == relWith) seenToday = true;
            }
            if (seenToday)
            {
                relationshipStatus.text += "[FFFFFF]YOU HAVE INTERACTED TODAY.";
            }
            else
            {
                relationshipStatus.text += "[CCC000]YOU HAVE NOT INTERACTED TODAY.";
            }

            GameObject picPrefab = Resources.Load("Panels/Components/SpacebookUserPrefab") as GameObject;
            // Instantiates the profile prefab under the relationship overlay and draws the
            // partner's small picture with their name.
            relationshipIcon = NGUITools.AddChild(relationshipOverlay, picPrefab);
            relationshipIcon.name = "RelPic";
            GUIProfilePicture profilePic = relationshipIcon.GetComponent<GUIProfilePicture>();
            profilePic.character = committedTo;
            GameObject titlePic = profilePic.DrawProfilePicture(GUIProfilePicture.picSizes.Small, true);
            profilePic.ShowName(24);
            titlePic.transform.localPosition = new Vector3(0f, 0f, -10f);
            relationshipIcon.transform.localPosition = new Vector3(8f, -6f, -10f);
        }
        // sliders 0 - 1, from -100 - 100
        HappinessBar.sliderValue = (float)ConvertForDisplay(GameMain.Instance.thePlayer.Happiness);
        PhysicalBar.sliderValue = (float)ConvertForDisplay(GameMain.Instance.thePlayer.Health);

        KarmaCredsLabel.text = GameMain.Instance.thePlayer.WealthKarmaCreds.ToString();
        HappinessNumber.text = GameMain.Instance.thePlayer.Happiness.ToString();
        HealthNumber.text = GameMain.Instance.thePlayer.Health.ToString();

        // don't show the sleep button if you have not started work yet.
        if (GameMain.Instance.thePlayer.TodayActions > 0)
        {
            // Once any action has been taken, the sleep button is hidden, the action display is
            // shown, and the circle's pulse tweens are removed.
            NGUITools.SetActive(GameMain.Instance.guiController.sleepButton.gameObject, false);
            NGUITools.SetActive(GameMain.Instance.guiController.actionsRemaining, true);

            actionsCircle.color = Color.white;
            // Restores the circle's resting colour and scale, because removing a tween leaves the
            // circle at whatever value it had reached.
            actionsCircle.transform.localScale = new Vector3(124, 124, 1);
            Destroy(actionsCircle.GetComponent<TweenColor>());
            Destroy(actionsCircle.GetComponent<TweenScale>());


        }
        else
        {
            NGUITools.SetActive(GameMain.Instance.guiController.sleepButton.gameObject, true);
            NGUITools.SetActive(GameMain.Instance.guiController.actionsRemaining, false);
            // With no actions yet, the circle pulses back and forth between white and green every
            // 0.8 seconds, and between scale 124 and 155 every 0.5 seconds.
            TweenColor alpha = TweenColor.Begin(actionsCircle.gameObject, 0.8f, Color.green);
            alpha.from = Color.white;
            alpha.style = UITweener.Style.PingPong;

            TweenScale scale = TweenScale.Begin(actionsCircle.gameObject, 0.5f, new Vector3(155.0f, 155.0f, 1.0f));
            scale.from = new Vector3(124.0f, 124.0f, 1.0f);
            scale.style = UITweener.Style.PingPong;

        }






    }

    /// <summary>
    /// Updates the day number in GMC
    /// </summary>
    public void setTimeDisplay()
    {
        // Update main text labels
        DayLabel.text = "\"" + GameMain.Instance.theStation.stationTime.DayOfWeek.ToString().ToUpper() + "\"";
        // Builds the date as the day number, the upper-cased month abbreviation from the "MMM"
        // format and the year, separated by spaces.
        DateLabel.text = GameMain.Instance.theStation.stationTime.Date.Day + " " +
                             GameMain.Instance.theStation.stationTime.Date.ToString("MMM").ToUpper() + " " +
                             GameMain.Instance.theStation.stationTime.Date.Year;
    }

    private void PopulateNotifications()
    {
        // Builds one text line per entry in the player's myAdjustments list.
        List<string> notifications = new List<string>();

        foreach (Adjustment item in GameMain.Instance.thePlayer.myAdjustments)
        {
            string adjName = string.Empty;
            string adjText = string.Empty;

            // TypeField picks how the adjustment is named. An unmatched type leaves the name
            // empty, so only the value and reason appear.
            if (item.TypeField == "Skill")
            {
                adjName = "Skill: " + GameMain.Instance.skills.SkillName(item.TypeID);

            }
            else if (item.TypeField == "Attribute")
            {
                adjName = (CharacterSupportMethods.GetAttributeName(item.TypeID));
            }
            else if (item.TypeField == "Relationship")
            {
                adjName = "Relationship with " + GameMain.Instance.npcs.GetNPC(item.TypeID).GetFullName();
            }
            else if (item.TypeField == "Job")
            {
                adjName = "Job XP";
            }
            // Positive values get a plus sign; for example, a value of 5 on a Job entry reads "+5
            // JOB XP (reason)".
            if (item.Value > 0)
            {
                adjText = "+" + item.Value + " " + adjName.ToUpper() + " (" + item.Reason + ")";
            }
            else
            {
                adjText = item.Value + " " + adjName.ToUpper() + " (" + item.Reason + ")";

            }
            notifications.Add(adjText);
        }

    }
}
