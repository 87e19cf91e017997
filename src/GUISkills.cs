/*
 * Builds the skills and interests window. ShowSkillsPanel opens the panel, and
 * PopulateSkillInterestPanel adds the content prefab and wires its two tab checkboxes. Those tabs
 * call DisplaySkillsList or DisplayInterestsList, which refill the shared table t with one row per
 * game skill or interest. Clicking a row calls ShowSkillDetail or ShowInterestDetail. Both reuse
 * or create a single window named SkillInfoWindow and fill it with progress values plus buttons
 * that lead to activities, the S.H.O.P. window or the career tree. The fields ContentPanel, t,
 * skillButton and interestButton are set only on the open-and-populate path, so the list methods
 * depend on it having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUISkills : GUIWindowsPanels
{

    /// <summary>
    /// Child panel named WindowContentPanel inside the skills window; it is found in
    /// ShowSkillsPanel and is the parent for the content prefab.
    /// </summary>
    protected UIPanel ContentPanel;
    /// <summary>
    /// Table holding the list rows; both list methods clear and refill it, so the skills tab and
    /// the interests tab share it.
    /// </summary>
    protected UITable t;

    /// <summary>
    /// Tab buttons taken from the content prefab's checkboxes; each list method passes true to
    /// UpdateColor for its own tab and false for the other.
    /// </summary>
    protected UIButton skillButton;
    protected UIButton interestButton;

    public GUISkills()
    {

    }

    //main

    public void ShowSkillsPanel()
    {
        UIPanelX thePanel = new UIPanelX();
        thePanel = SetupWindow("Skills Panel");
        thePanel.leftwindow = true;
        // The first UILabel found anywhere in the window is taken as its title.
        UILabel windowTitle = thePanel.GetComponentInChildren<UILabel>();
        windowTitle.text = "SKILLS AND INTERESTS";

        // An open friends window is closed through the Z window manager before this panel is
        // registered with the X window manager.
        if (GameObject.Find("FriendsOfWindow") != null)
        {
            GameObject theFriendsWindow = GameObject.Find("FriendsOfWindow");
            GameMain.Instance.windowZMgr.ClosePanel(theFriendsWindow.GetComponent<UIPanel>());
        }

        GameMain.Instance.windowXMgr.AddPanel(thePanel);

        // The content panel is picked by name from all child panels; if several match, the last
        // one wins.
        UIPanel[] panels = thePanel.GetComponentsInChildren<UIPanel>();
        for (var i = 0; i < panels.Length; i++)
        {
            if (panels[i].name == "WindowContentPanel")
            {
                ContentPanel = panels[i];
            }
        }

        // PopulateSkillInterestPanel runs only when a content panel is known, and it is what sets
        // t and both tab buttons.
        if (ContentPanel != null)
        {
            PopulateSkillInterestPanel();
        }
    }

    /// <summary>
    /// Rebuilds the table as the skills tab: it clears the old rows, marks the skills tab, may show
    /// a tutorial step, then adds one SkillItem row per game skill with the player's level and XP.
    /// It is reached through the SkillButton checkbox by method name, so renaming it breaks the
    /// wiring set in PopulateSkillInterestPanel.
    /// </summary>
    private void DisplaySkillsList()
    {

        // Destroy is deferred until the end of the frame, so childCount and the indices stay fixed
        // during this loop; deactivating first hides each old row at once.
        for (int i = 0; i < t.transform.childCount; i++)
        {
            Transform child = t.transform.GetChild(i);
            NGUITools.SetActive(child.gameObject, false);
            Destroy(child.gameObject);
        }

        skillButton.UpdateColor(true, true);
        interestButton.UpdateColor(false, true);

        // The tutorial step is shown only while contextual tutorials are on and the skills tab is
        // not yet marked as opened.
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedSkills)
        {
            GameMain.Instance.tutorialController.ShowStep_openedSkills();
        }

        // Every defined skill gets a row, whether or not the player has learned it; unlearned ones
        // keep level 0 and show as not learned.
        foreach (Skills skill in GameMain.Instance.skills.Skills)
        {
            GameObject prefab = Resources.Load("Panels/Skills/SkillItem") as GameObject;
            GameObject skillItemContainer = NGUITools.AddChild(t.gameObject, prefab);
            skillItemContainer.name = skill.name;
            // Only z is changed, to -10; the x and y that AddChild gave are kept.
            skillItemContainer.transform.localPosition = new Vector3(skillItemContainer.transform.localPosition.x, skillItemContainer.transform.localPosition.y, -10f);

            //get the values
            int theSkillLevel = 0;
            float theSkillXP = 0;
            float theSkillXPNeeded = 0;

            // The attached ID is what ShowSkillDetail reads from the clicked row to find the
            // skill.
            GUIAttachID attach = skillItemContainer.AddComponent<GUIAttachID>();
            attach.ID = skill.skillID;

            UIEventListener.Get(skillItemContainer).onClick = ShowSkillDetail;


            //find the character's level and xp for this skill
            foreach (CharacterSkill cs in GameMain.Instance.thePlayer.mySkills)
            {
                // If several player entries share this ID, the last one wins; with none, the zero
                // defaults remain.
                if (cs.SkillID == skill.skillID)
                {
                    theSkillLevel = cs.SkillLevel;
                    theSkillXP = cs.SkillXP;
                    theSkillXPNeeded = cs.XPNeeded;
                }
            }

            //now set some values
            UILabel[] temp = skillItemContainer.GetComponentsInChildren<UILabel>();
            // The first slider in the row shows XP divided by XP needed, e.g. 30 of 120 gives
            // 0.25; when XP needed is 0 the slider is set to 0 instead of dividing.
            UISlider progressSlider = skillItemContainer.GetComponentInChildren<UISlider>();

            foreach (UILabel lbl in temp)
            {
                if (lbl.name == "NameLabel")
                {
                    lbl.text = skill.name.ToUpper();
                }
                else if (lbl.name == "LvlLabel")
                {
                    lbl.text = theSkillLevel.ToString();
                }
                else if (lbl.name == "XPLabel")
                {
                    if (theSkillLevel > 0) //if the skill is learned
                    {
                        // For example, 30 XP with 120 needed shows "30 OF 120 XP".
                        lbl.text = theSkillXP + " OF " + theSkillXPNeeded + " XP";
                    }
                    else
                    {
                        // The bracketed hex prefix is an NGUI color tag, so this text is drawn
                        // red.
                        lbl.text = "[FF0000]NOT LEARNED";
                    }
                    
                }
            }

            //set slider values
            progressSlider.sliderValue = theSkillXPNeeded > 0 ? theSkillXP / theSkillXPNeeded : 0f;
        }


        // The table is repositioned once, after all rows are added, so they are laid out together.
        t.Reposition(true);

    }

    /// <summary>
    /// Fills the single skill info window for the row that was clicked, reading the skill ID from
    /// its GUIAttachID. It shows name, level and XP as the list does. It then adds buttons for the
    /// skill's activities, S.H.O.P. items and jobs, in that order.
    /// </summary>
    public void ShowSkillDetail(GameObject go)
    {
        //if the top window is the career tree, close it
        if (GameMain.Instance.windowZMgr.TopPanel() != null)
        {
            // Only a top panel named Career Tree is closed; any other top panel stays open.
            if (GameMain.Instance.windowZMgr.TopPanel().name == "Career Tree")
            {
                GameMain.Instance.guiController.windows.CloseTopWindow();

            }
        }

        GameObject infoWindow;
        UITable infoTable;

        // Only one info window exists. When found by name it is reused and its table emptied;
        // otherwise it is created under mainPanel and registered with the Z manager.
        // ShowInterestDetail uses the same name, so skill and interest details replace each other.
        if (GameObject.Find("SkillInfoWindow"))
        {
            infoWindow = GameObject.Find("SkillInfoWindow");
            infoTable = infoWindow.GetComponentInChildren<UITable>();

            //clear the table
            for (int i = 0; i < infoTable.transform.childCount; i++)
            {
                Transform child = infoTable.transform.GetChild(i);
                NGUITools.SetActive(child.gameObject, false);
                Destroy(child.gameObject);
            }
        }
        else
        {
            GameObject prefab = Resources.Load("Panels/Skills/SkillInfoWindow") as GameObject;
            infoWindow = NGUITools.AddChild(this.mainPanel.gameObject, prefab);
            infoWindow.name = "SkillInfoWindow";
            GameMain.Instance.windowZMgr.AddPanel(infoWindow.GetComponent<UIPanel>());
        }

        // The first slider in the info window shows the same XP ratio as the list row.
        UISlider theSkillSlider = infoWindow.GetComponentInChildren<UISlider>();

        //get the skill by the ID from the passed GameObject
        int theSkillID = go.GetComponent<GUIAttachID>().ID;

        //get the values
        int theSkillLevel = 0;
        float theSkillXP = 0;
        float theSkillXPNeeded = 0;

        Skills theSkill = GameMain.Instance.skills.GetSkill(theSkillID);

        //find the character's level and xp for this skill

        foreach (CharacterSkill cs in GameMain.Instance.thePlayer.mySkills)
        {
            if (cs.SkillID == theSkill.skillID)
            {
                theSkillLevel = cs.SkillLevel;
                theSkillXP = cs.SkillXP;
                theSkillXPNeeded = cs.XPNeeded;
            }

        }

        // These lists become the buttons below: activities in green, S.H.O.P. items in magenta,
        // then jobs in the prefab's label color.
        List <Job> theJobs = theSkill.GetSkillJobs();

        List <Activity> theActivities = theSkill.GetSkillActivities();

        List <Asset> theItems = theSkill.GetSkillSHOPItems();

        //now set some values
        UILabel[] temp = infoWindow.GetComponentsInChildren<UILabel>();

        foreach (UILabel lbl in temp)
        {
            if (lbl.name == "TitleLabel")
            {
                lbl.text = "SKILL: " + theSkill.name.ToUpper();
            }
            else if (lbl.name == "NameLabel")
            {
                lbl.text = theSkill.name.ToUpper();
            }
            else if (lbl.name == "LvlLabel")
            {
                lbl.text = theSkillLevel.ToString();
            }
            else if (lbl.name == "XPLabel")
            {
                if (theSkillLevel > 0) //if the skill is learned
                {

                    lbl.text = theSkillXP + " OF " + theSkillXPNeeded + " XP";
                }
                else
                {

                    lbl.text = "[FF0000]NOT LEARNED";
                }
            }
        }

        theSkillSlider.sliderValue = theSkillXPNeeded > 0 ? theSkillXP / theSkillXPNeeded : 0f;
        
        // Read again here because the creation branch above does not assign infoTable.
        infoTable = infoWindow.GetComponentInChildren<UITable>();

        // The first UIButton in the window is taken as its close button and wired to closeZWindow.
        UIButton skillClose = infoWindow.GetComponentInChildren<UIButton>();

        UIEventListener.Get(skillClose.gameObject).onClick = closeZWindow;

        for (int i = 0; i < theActivities.Count; i ++)
        {
            GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
            GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);


            tempButton.transform.localPosition = new Vector3(0, 0, -10f);
            tempButton.GetComponentInChildren<UILabel>().text = "EVENT: " + theActivities[i].Name;
            tempButton.GetComponentInChildren<UILabel>().color = Color.green;

            // The button prefab is expected to carry GUIAttachActivityInfo; the activity ID and
            // type are stored on it before the click goes to ShowActivity.
            tempButton.GetComponent<GUIAttachActivityInfo>().ActivityID = theActivities[i].ID;
            tempButton.GetComponent<GUIAttachActivityInfo>().ActivityType = theActivities[i].Type;

            UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.theSpacebookGUI.ShowActivity;

        }

        for (int i = 0; i < theItems.Count; i ++)
        {
            GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
            GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);


            tempButton.transform.localPosition = new Vector3(0, 0, -10f);
            tempButton.GetComponentInChildren<UILabel>().color = Color.magenta;
            tempButton.GetComponentInChildren<UILabel>().text = "S.H.O.P. Item: " + theItems[i].Name;

            // Every item button opens the general S.H.O.P. window; no item ID is attached to it.
            UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.guiController.launchSHOPWindow;

        }

        for (int i = 0; i < theJobs.Count; i++)
        {
            GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
            GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);

            tempButton.transform.localPosition = new Vector3(0, 0, -10f);
            tempButton.GetComponentInChildren<UILabel>().text = "Job: " + theJobs[i].Name;
            
            // Job buttons open the career tree with no job attached; the Career Tree check at the
            // top of this method closes that window when another skill is clicked.
            UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.guiController.launchCareerTree;
        }

        infoTable.Reposition();
    }

    /// <summary>
    /// Rebuilds the table as the interests tab. It closes a Career Tree on top, clears the rows,
    /// marks the interests tab and may show a tutorial step. It then adds one row per game interest
    /// showing its share of the player's total interest value. It is reached through the
    /// InterestButton checkbox by method name.
    /// </summary>
    private void DisplayInterestsList()
    {

        //if the top window is the career tree, close it
        if (GameMain.Instance.windowZMgr.TopPanel() != null)
        {
            if (GameMain.Instance.windowZMgr.TopPanel().name == "Career Tree")
            {
                GameMain.Instance.guiController.windows.CloseTopWindow();

            }
        }

        //clear the table
        for (int i = 0; i < t.transform.childCount; i++)
        {
            Transform child = t.transform.GetChild(i);
            NGUITools.SetActive(child.gameObject, false);
            Destroy(child.gameObject);
        }

        // The tutorial step is shown only while contextual tutorials are on and interests are not
        // yet marked as opened.
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedInterests)
        {
            GameMain.Instance.tutorialController.ShowStep_openedInterests();
        }

        interestButton.UpdateColor(true, true);
        skillButton.UpdateColor(false, true);

        // Sum of all the player's interest values; each row's share is its own value over this
        // total.
        float CharInterestsTotal = 0;

        #region Interests'value/total

        foreach (CharacterInterest ci in GameMain.Instance.thePlayer.myInterests)
        {
            CharInterestsTotal = CharInterestsTotal + (float)ci.Value;
        }

        #endregion

        foreach (Interests theInterest in GameMain.Instance.interests.Interests)
        {
            // Rows reuse the SkillItem prefab; the level labels are blanked below since interests
            // have no level.
            GameObject prefab = Resources.Load("Panels/Skills/SkillItem") as GameObject;
            GameObject InterestItemContainer = NGUITools.AddChild(t.gameObject, prefab);
            UIFilledSprite theFilled = InterestItemContainer.GetComponentInChildren<UIFilledSprite>();

            InterestItemContainer.transform.localPosition = new Vector3(InterestItemContainer.transform.localPosition.x, InterestItemContainer.transform.localPosition.y, -10f);

            //get the interest xp
            float theInterestXPTop = 0;
            float theInterestXPBottom = CharInterestsTotal;
            float theInterestXPPercent = 0;

            //find this interest's share of the character's interest xp
            foreach (CharacterInterest ci in GameMain.Instance.thePlayer.myInterests)
            {
                // For example, values 30, 10 and 60 give a total of 100, so the interest with 30
                // gets 0.3, shown as "30.0%" and as a slider at 0.3. An interest the player has no
                // entry for stays at 0.
                if (ci.InterestID == theInterest.interestID)
                {
                    theInterestXPTop = (float)ci.Value;
                    theInterestXPPercent = theInterestXPTop / theInterestXPBottom;
                }
            }

            //now set some values

            UILabel[] temp = InterestItemContainer.GetComponentsInChildren<UILabel>();
            UISlider progressSlider = InterestItemContainer.GetComponentInChildren<UISlider>();

            foreach (UILabel lbl in temp)
            {
                if (lbl.name == "NameLabel")
                {
                    lbl.text = theInterest.Name.ToUpper();
                }
                else if (lbl.name == "LvlLabel" || lbl.name == "Label")
                {
                    lbl.text = string.Empty; 
                }
                else if (lbl.name == "XPLabel")
                {
                    // The n1 format gives one decimal place, so a share of 0.3 prints as 30.0.
                    lbl.text = (theInterestXPPercent * 100).ToString("n1") + "%";
                }
            }

            GUIAttachID attach = InterestItemContainer.AddComponent<GUIAttachID>();
            attach.ID = theInterest.interestID;

            // The row name holds 1 minus the share, so a share of 0.75 gives "0.25" and a share of
            // 0 gives "1"; ordering names ascending puts larger shares first.
            InterestItemContainer.name = (1 - theInterestXPPercent).ToString();

            UIEventListener.Get(InterestItemContainer).onClick = ShowInterestDetail;


            //set slider values
            progressSlider.sliderValue = theInterestXPPercent;
            // Only the player's top interest gets its filled sprite colored blue; others keep the
            // prefab color.
            if (GameMain.Instance.thePlayer.IsTopInterest(theInterest.interestID))
            {
                theFilled.color = Color.blue;
            }

        }

        t.Reposition(true);

    }

    /// <summary>
    /// Fills the shared SkillInfoWindow for a clicked interest row. It recomputes that interest's
    /// share the same way DisplayInterestsList does, so the detail matches the row. It then adds
    /// event and S.H.O.P. item buttons, or one fixed S.H.O.P. button for interest 9.
    /// </summary>
    public void ShowInterestDetail(GameObject go)
    {
        GameObject infoWindow;
        UITable infoTable;

        //if it already exists, clear it out and update it, otherwise spawn a new one
        if (GameObject.Find("SkillInfoWindow"))
        {
            infoWindow = GameObject.Find("SkillInfoWindow");
            infoTable = infoWindow.GetComponentInChildren<UITable>();

            //clear the table
            for (int i = 0; i < infoTable.transform.childCount; i++)
            {
                Transform child = infoTable.transform.GetChild(i);
                NGUITools.SetActive(child.gameObject, false);
                Destroy(child.gameObject);
            }
        }
        else
        {
            GameObject prefab = Resources.Load("Panels/Skills/SkillInfoWindow") as GameObject;
            infoWindow = NGUITools.AddChild(this.mainPanel.gameObject, prefab);
            infoWindow.name = "SkillInfoWindow";
            GameMain.Instance.windowZMgr.AddPanel(infoWindow.GetComponent<UIPanel>());
            infoTable = infoWindow.GetComponentInChildren<UITable>();
        }

        //get ID
        int theInterestID = go.GetComponent<GUIAttachID>().ID;
        //get the Interest
        Interests theInterest = GameMain.Instance.interests.getInterest(theInterestID);

        //get the interest xp
        float theInterestXPTop = 0;
        float theInterestXPBottom = 0;

        //get the total value of the character's interests
        float CharInterestsTotal = 0;

        // The total covers every interest the player has, not only the clicked one.
        foreach (CharacterInterest ci in GameMain.Instance.thePlayer.myInterests)
        {
            CharInterestsTotal = CharInterestsTotal + (float)ci.Value;
        }

        //find this interest's share of the character's interest xp
        theInterestXPBottom = CharInterestsTotal;

        float xpPercentValue = 0;

        foreach (CharacterInterest ci in GameMain.Instance.thePlayer.myInterests)
        {
            if (ci.InterestID == theInterest.interestID)
            {
                theInterestXPTop = (float)ci.Value;
                xpPercentValue = theInterestXPTop / theInterestXPBottom;
            }
        }

        //set slider values
        UISlider progressSlider = infoWindow.GetComponentInChildren<UISlider>();
        UIFilledSprite theFilled = infoWindow.GetComponentInChildren<UIFilledSprite>();

        // The slider takes the raw share, from 0 to 1.
        progressSlider.sliderValue = xpPercentValue;
        // As in the list, only the top interest's filled sprite is turned blue.
        if (GameMain.Instance.thePlayer.IsTopInterest(theInterest.interestID))
        {
            theFilled.color = Color.blue;
        }

        UILabel[] temp = infoWindow.GetComponentsInChildren<UILabel>();

        foreach (UILabel lbl in temp)
        {
            if (lbl.name == "TitleLabel")
            {
                lbl.text = "INTEREST: " + theInterest.Name.ToUpper();
            }
            else if (lbl.name == "NameLabel")
            {
                lbl.text = theInterest.Name.ToUpper();
            }
            else if (lbl.name == "LvlLabel" || lbl.name == "WindowLabel")
            {
                // Level text and the WindowLabel are blanked because an interest has no level.
                lbl.text = string.Empty;
            }
            else if (lbl.name == "XPLabel")
            {
                lbl.text = (xpPercentValue * 100).ToString("n1") + "%";
            }
        }


        // Re-reading the table keeps it valid for both the reused and the newly created window.
        infoTable = infoWindow.GetComponentInChildren<UITable>();

        // As in ShowSkillDetail, the first UIButton found is the one wired to close the window.
        UIButton buttonClose = infoWindow.GetComponentInChildren<UIButton>();

        UIEventListener.Get(buttonClose.gameObject).onClick = closeZWindow;

        // ID 9 gets one fixed S.H.O.P. button in place of the interest's own activity and item
        // lists.
        if (theInterestID == 9) //special case: items
        {
            GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
            GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);
            tempButton.transform.localPosition = new Vector3(0, 0, -10f);
            tempButton.GetComponentInChildren<UILabel>().color = Color.magenta;
            tempButton.GetComponentInChildren<UILabel>().text = "ANY ITEM FROM THE S.H.O.P. (EXCEPT FOOD)";
            UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.guiController.launchSHOPWindow;
        }
        else
        {
            List<Activity> theActivities = theInterest.GetInterestActivities();
            List<Asset> theSHOPItems = theInterest.GetInterestSHOPItems();
            //create the activity buttons and add them to the table
            for (int i = 0; i < theActivities.Count; i++)
            {
                GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
                GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);


                tempButton.transform.localPosition = new Vector3(0, 0, -10f);
                tempButton.GetComponentInChildren<UILabel>().text = "EVENT: " + theActivities[i].Name;
                tempButton.GetComponentInChildren<UILabel>().color = Color.green;

                // These values ride on the prefab's GUIAttachActivityInfo component to
                // ShowActivity, the same as the skill detail buttons.
                tempButton.GetComponent<GUIAttachActivityInfo>().ActivityID = theActivities[i].ID;
                tempButton.GetComponent<GUIAttachActivityInfo>().ActivityType = theActivities[i].Type;

                UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.theSpacebookGUI.ShowActivity;

            }

            for (int i = 0; i < theSHOPItems.Count; i++)
            {
                GameObject prefab = Resources.Load("Panels/Components/ExampleActivityButton") as GameObject;
                GameObject tempButton = NGUITools.AddChild(infoTable.gameObject, prefab);


                tempButton.transform.localPosition = new Vector3(0, 0, -10f);
                tempButton.GetComponentInChildren<UILabel>().color = Color.magenta;
                tempButton.GetComponentInChildren<UILabel>().text = "S.H.O.P. Item: " + theSHOPItems[i].Name;
                // Item buttons carry no item data; each opens the general S.H.O.P. window.
                UIEventListener.Get(tempButton.gameObject).onClick = GameMain.Instance.guiController.launchSHOPWindow;
            }
        }
        infoTable.Reposition();
    }

    /// <summary>
    /// Adds the SkillContent prefab to the content panel and wires its two tab checkboxes. It then
    /// keeps the tab buttons and the table in fields for the list methods. It must run before
    /// either tab is clicked.
    /// </summary>
    private void PopulateSkillInterestPanel()
    {
        GameObject prefab = Resources.Load("Panels/Skills/SkillContent") as GameObject;
        prefab = NGUITools.AddChild(ContentPanel.gameObject, prefab);

        UICheckbox[] checks = ContentPanel.GetComponentsInChildren<UICheckbox>();

        foreach (UICheckbox ch in checks)
        {
            // UICheckbox calls the method named in functionName on eventReceiver as a message.
            // That is how the private list methods are reached, so these strings must match the
            // method names exactly.
            ch.eventReceiver = this.gameObject;
            if (ch.name == "SkillButton")
            {
                ch.functionName = "DisplaySkillsList";
                skillButton = ch.GetComponent<UIButton>();
            }
            else if (ch.name == "InterestButton")
            {
                ch.functionName = "DisplayInterestsList";
                interestButton = ch.GetComponent<UIButton>();
            }

        }
        // t is the first table under the content panel, the one both list methods clear and fill.
        t = ContentPanel.GetComponentInChildren<UITable>();
    }


}
