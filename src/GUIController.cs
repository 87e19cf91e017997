/*
 * Drives the main in-game HUD: it wires NGUI click and hover handlers in Start, then opens or
 * closes panels, tooltips, saving, sleeping and quitting through GameMain's shared singletons.
 * Four left-side panels (Spacebook, career, skills, inventory) are tracked by showing flags that
 * FixedUpdate turns into a pressed button sprite. Opening any of the other three hides Spacebook
 * first, and closing one through its button brings Spacebook back. Saving runs SaveGame, which
 * builds the window, then CheckSave, then ConfirmSave, with the filename passed between them in a
 * GUIAttachID component.
 */
using UnityEngine;
using System.Collections;

public class GUIController : MonoBehaviour
{

    public GUIWindowsPanels windows;

	public UIImageButton saveGameButton;
	public UIImageButton quitGameButton;
	public UIImageButton careerButton;
	public UIImageButton skillsButton;
	public UIImageButton spacebookButton;
	public UIImageButton inventoryButton;
	public UIImageButton personalLogButton;
    public UIImageButton sleepButton;
    public UIButton buyActionsButton;
    public UIButton careerRankButton;
    public UIButton charismaRankButton;
    public UIButton karmaCredsButton;
    public UIButton totalRankButton;
    public UIButton storyButton, relationshipButton;
    public UISprite storyButtonBG;
		

	/// <summary>
	/// These four flags are cleared together by ClearLeftShowingFlags and read by FixedUpdate; the
	/// career, skills and inventory toggles also use them to decide whether a click closes or
	/// opens.
	/// </summary>
	public bool showingCareerPanel = false;
	public bool showingSkillPanel = false;
	public bool showingSpacebookPanel = false;
	public bool showingInventory = false;

	public Texture2D texture;
	
	public GameObject actionsRemaining;
	public UIRoot normal2DUI;
	public GameObject coverBottom;
	public UIPanel mainPanel;
	
	public UITexture CorridorBackground;
	/// <summary>
	/// Set when SaveGame builds the save window and cleared by ConfirmSave after closing it, so a
	/// non-null value means this controller still owns an open save window.
	/// </summary>
	public UIPanel SaveGameWindow;
		
	public GameObject dayObject;

    // Use this for initialization
    private void Start()
    {
		UIEventListener.Get(careerButton.gameObject).onClick = launchCareerWindow;
		UIEventListener.Get(skillsButton.gameObject).onClick = launchSkillsWindow;
        UIEventListener.Get(spacebookButton.gameObject).onClick = OpenSpacebookWindow;
        
		UIEventListener.Get(saveGameButton.gameObject).onClick = SaveGame;
        UIEventListener.Get(quitGameButton.gameObject).onClick = QuitToMenu;
		UIEventListener.Get(personalLogButton.gameObject).onClick = launchPersonalLog;
		UIEventListener.Get(inventoryButton.gameObject).onClick = launchInventoryWindow;
		UIEventListener.Get(sleepButton.gameObject).onClick = GoToSleep;
        UIEventListener.Get(buyActionsButton.gameObject).onClick = BuyActions;
        UIEventListener.Get(relationshipButton.gameObject).onClick = launchRelationshipWindow;
        UIEventListener.Get(careerRankButton.gameObject).onClick = launchCareerTree;
        // careerRankButton gets both a click handler (the career tree) and a hover tooltip.
        UIEventListener.Get(careerRankButton.gameObject).onHover = OnTooltipCareerRank;
        UIEventListener.Get(charismaRankButton.gameObject).onHover = OnTooltipCharismaRank;
        UIEventListener.Get(dayObject).onHover = OnTooltipDayObject;
        UIEventListener.Get(totalRankButton.gameObject).onHover = OnTooltipTotalRank;
        UIEventListener.Get(karmaCredsButton.gameObject).onHover = OnTooltipKarmaCreds;
        UIEventListener.Get(coverBottom).onHover = FakeHover;

		UIEventListener.Get(storyButton.gameObject).onClick = launchStoryWindow;
		// The story button is enabled and green only in story mode once triggeredStory is set;
		// every other case greys it out. With no station, the button and the flags are left
		// untouched.
		if(GameMain.Instance.theStation != null)
		{
			if(GameMain.Instance.theStation.isStoryMode)
			{
				if(!GameMain.Instance.theStation.triggeredStory)
				{
					storyButton.isEnabled = false;
					storyButtonBG.color = new Color(0.4f, 0.4f, 0.4f);
				}
				else
				{
					storyButton.isEnabled = true;
					storyButtonBG.color = Color.green;
				}
			}
			else
			{
				storyButton.isEnabled = false;
				storyButtonBG.color = new Color(0.4f, 0.4f, 0.4f);
			}
            // Marks Spacebook as the open left panel, so FixedUpdate shows its button as pressed
            // from the first frame.
            ClearLeftShowingFlags();
            showingSpacebookPanel = true;
        }	
    }
	
	/// <summary>
	/// Re-applies the pressed sprite on every fixed step, so any other change to that sprite is
	/// overwritten while the flag stays set. If several flags were true, only the first in the
	/// order Spacebook, career, skills, inventory is highlighted; nothing here restores normal
	/// sprites.
	/// </summary>
	private void FixedUpdate()
	{
		if(showingSpacebookPanel)
		{
			spacebookButton.target.spriteName = spacebookButton.pressedSprite;
		}
		else if(showingCareerPanel)
		{
			careerButton.target.spriteName = careerButton.pressedSprite;
		}
		else if(showingSkillPanel)
		{
			skillsButton.target.spriteName = skillsButton.pressedSprite;
		}
		else if (showingInventory)
		{
			inventoryButton.target.spriteName = inventoryButton.pressedSprite;
		}
	}
	
	/// <summary>
	/// Only the four left-panel flags and their sprites are reset here; the relationship and story
	/// windows are not tracked by flags.
	/// </summary>
	public void ClearLeftShowingFlags()
	{
		showingSkillPanel = false;
		showingSpacebookPanel = false;
		showingCareerPanel = false;
		showingInventory = false;
		
		careerButton.target.spriteName = careerButton.normalSprite;
		skillsButton.target.spriteName = skillsButton.normalSprite;
		spacebookButton.target.spriteName = spacebookButton.normalSprite;
		inventoryButton.target.spriteName = inventoryButton.normalSprite;

    }
    private void OnTooltipCareerRank(GameObject go, bool show)
    {
        string info = "You current career rank is " + GameMain.Instance.thePlayer.CareerRank + ". Click to see the career tree.";
        // On hover exit null is passed instead of the text.
        UITooltip.ShowText(show ? info : null);
    }
    private void OnTooltipCharismaRank(GameObject go, bool show)
    {
        string info = "Your current charisma rank is " + GameMain.Instance.thePlayer.CharismaRank + ". You have " + GameMain.Instance.thePlayer.CharismaXP + " / " + GameMain.Instance.thePlayer.CharismaXPNeeded +" XP";
        UITooltip.ShowText(show ? info : null);
    }
    private void OnTooltipTotalRank(GameObject go, bool show)
    {
        string info = "Your total rank is " + GameMain.Instance.thePlayer.TotalRank + " (career rank " + GameMain.Instance.thePlayer.CareerRank + " + charisma rank " + GameMain.Instance.thePlayer.CharismaRank + ")";
        UITooltip.ShowText(show ? info : null);
    }
    private void OnTooltipKarmaCreds(GameObject go, bool show)
    {
        // The wage comes from the job table, looked up by the player's current JobID. The text is
        // built on hover exit too, even though it is then discarded.
        string info = "You currently have " + GameMain.Instance.thePlayer.WealthKarmaCreds.ToString() + " KarmaCreds. You are earning " + GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID).Wage().ToString() + " KarmaCreds per job shift.";
        UITooltip.ShowText(show ? info : null);
    }
    private void OnTooltipDayObject(GameObject go, bool show)
    {
        string info = "The Federation has not been known to take kindly to accusations of Terran ethnocentricism, and often boasts of having MANY non-Human alliances.";
        UITooltip.ShowText(show ? info : null);
    }
    private void FakeHover(GameObject go, bool show)
    {
        
    }

    /// <summary>
    /// Sleeping advances the day only when no actions are left: TodayActions 0 calls
    /// ForwardNextDay, while 2 shows the refusal notice.
    /// </summary>
    private void GoToSleep(GameObject go)
    {
        if (GameMain.Instance.thePlayer.TodayActions <= 0)
        {
            GameMain.Instance.ForwardNextDay();
        }
        else
            windows.CreateNoticePopup("Sorry, you cannot sleep yet.");
    }

    private void BuyActions(GameObject go)
    {
        GameMain.Instance.playerActions.BuyMoreActions(go);
    }

    //--- LAUNCH WINDOW WITH BUTTON CLICK ---
    public void launchPersonalLog(GameObject go)
    {
        // Each toggle finds its window by exact GameObject name, so the name given when the panel
        // is created must match this string for a second click to close it.
        GameObject thiswindow = GameObject.Find("PersonalLogWindow");
        if (thiswindow != null)
        {
            GameMain.Instance.windowZMgr.ClosePanel(thiswindow.GetComponent<UIPanel>());
        }
        else
        {
            GetComponent<GUIPersonalLog>().ShowLogPanel();
        }
    }

    //for button switching flags etc.
    //if career button pressed, it opens up the window 

    public void launchCareerWindow(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("Career Panel");
        // Closing needs both the flag and a live window; if the flag is set but the window is
        // gone, the else branch opens it again. After closing, Spacebook is reopened so the left
        // side is never left empty.
        if (showingCareerPanel && thiswindow != null)
        {
            GameMain.Instance.windowXMgr.ClosePanel((UIPanelX)thiswindow.GetComponent<UIPanel>());
            showingCareerPanel = false;
            OpenSpacebookWindow(go);
        }
        else 
        {
            // Spacebook is hidden before the career panel is shown, and its button sprite is reset
            // at the same time.
            forceCloseSpacebookWindow();
            GetComponent<GUICareer>().ShowCareerPanel();
            showingCareerPanel = true;
        }
    }

    public void launchCareerTree(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("Career Tree");
        if (thiswindow != null)
        {
            GameMain.Instance.windowZMgr.ClosePanel(thiswindow.GetComponent<UIPanel>());
        }
        else
        {
            GetComponent<GUICareer>().ShowCareerTree(go);
        }
    }

    public void launchRelationshipWindow(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("RelMap");
        if (thiswindow == null)
        {
			// Other X-managed panels are closed first, so the relationship map opens alone.
			GameMain.Instance.windowXMgr.CloseAllXPanels();
			
			GameObject prefabWindow = Resources.Load("Panels/RelationshipMap") as GameObject;
			GameObject newWindow = NGUITools.AddChild(mainPanel.gameObject, prefabWindow);
			// Renaming the instance lets the next click find it as "RelMap" and take the close
			// branch.
			newWindow.name = "RelMap";
			
			newWindow.AddComponent<DrawRelationshipTree>();
			UIPanelX panel = newWindow.GetComponent<UIPanelX>();
			// leftwindow false registers the map as a non-left panel with the X manager.
			panel.leftwindow = false;
			GameMain.Instance.windowXMgr.AddPanel(panel);
        }
        else
        {
			GameMain.Instance.windowXMgr.ClosePanel((UIPanelX)thiswindow.GetComponent<UIPanel>());
        }
    }

    private void launchSkillsWindow(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("Skills Panel");
        if (showingSkillPanel && thiswindow != null)
        {
            GameMain.Instance.windowXMgr.ClosePanel((UIPanelX)thiswindow.GetComponent<UIPanel>());
            showingSkillPanel = false;
            OpenSpacebookWindow(go);
        }
        else
        {
            forceCloseSpacebookWindow();
            GetComponent<GUISkills>().ShowSkillsPanel();
            showingSkillPanel = true;
        }
    }

	/// <summary>
	/// Opens the picture panel only when none exists; a click while it is open does nothing.
	/// </summary>
	public void launchSavePicWindow(GameObject go)
	{
        GameObject thiswindow = GameObject.Find("SavePictureWindow");
        if (thiswindow == null)
        {
            GetComponent<GUISavePictureWindow>().ShowPicturePanel();
        }
    }

    public void launchInventoryWindow(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("Inventory Panel");
        // Same toggle pattern as the career and skills windows, except that the inventory is
        // closed through the Z window manager.
        if (showingInventory && thiswindow != null)
        {
            GameMain.Instance.windowZMgr.ClosePanel(thiswindow.GetComponent<UIPanel>());
            showingInventory = false;
            OpenSpacebookWindow(go);
        }
        else
        {
            forceCloseSpacebookWindow();
            GetComponent<GUIInventory>().ShowInventoryPanel();
            showingInventory = true;
        }
    }

    public void launchSHOPWindow(GameObject go)
    {
        GameObject thiswindow = GameObject.Find("SHOPWindow");
        if (thiswindow != null)
        {
            GameMain.Instance.windowZMgr.ClosePanel(thiswindow.GetComponent<UIPanel>());
        }
        else
        {
            GetComponent<GUIShop>().ShowShopPanel();
        }
    }

	public void launchStoryWindow(GameObject go)
	{
		GameObject thiswindow = GameObject.Find("StoryWindow");
		if (thiswindow != null)
		{
			GameMain.Instance.windowZMgr.ClosePanel(thiswindow.GetComponent<UIPanel>());
		}
		else
		{
			// Opening the story window clears the left-panel flags, so no left button stays
			// highlighted.
			ClearLeftShowingFlags();
			GetComponent<GUIStory>().ShowStoryPanel();
		}
	}

    //------ SPACEBOOK ---------
    public void OpenSpacebookWindow(GameObject go)
    {
		 // Other left panels are closed before Spacebook is shown. Only Spacebook's flag is set
		 // here; callers clear their own flag beforehand.
		 GameMain.Instance.windowXMgr.CloseLeftPanels();
        GameMain.Instance.theSpacebookGUI.ShowSpacebookWindow(true);
        showingSpacebookPanel = true;
    }

    //Closes the spacebook window without needing to click on it.
    private void forceCloseSpacebookWindow()
    {
		// The sprite is reset here because FixedUpdate only ever sets pressed sprites.
		spacebookButton.target.spriteName = spacebookButton.normalSprite;
        showingSpacebookPanel = false;
        GameMain.Instance.theSpacebookGUI.ShowSpacebookWindow(false);
    }

    //------ SAVE GAME ---------
    protected void SaveGame(GameObject go)
    {
        
        if (GameObject.Find("SaveGameWindow"))
        {
            UIPanel thiswindow = GameObject.Find("SaveGameWindow").GetComponent<UIPanel>();
            GameMain.Instance.windowZMgr.ClosePanel(thiswindow);
            
        }
        else
        {
			GameObject prefabWindow = (GameObject)Resources.Load("Panels/SaveGameWindow");
			// The instance is parented under mainPanel and renamed so that this toggle and
			// CheckSave can find it by name.
			prefabWindow = NGUITools.AddChild(mainPanel.gameObject, prefabWindow);
			prefabWindow.name =  "SaveGameWindow";
			
			SaveGameWindow = prefabWindow.GetComponent<UIPanel>();
			
			UIInput input = prefabWindow.GetComponentInChildren<UIInput>();
			// The filename field starts with the current save name, so saving again without
			// editing keeps the same name.
			input.text = GameMain.Instance.savename;
			
			// Buttons are wired by object name; a button with any other name gets no handler.
			UIButton[] buttons = prefabWindow.GetComponentsInChildren<UIButton>();
			for(int i=0; i < buttons.Length; i++)
			{
				if(buttons[i].name == "SaveButton")
				{
					UIEventListener.Get(buttons[i].gameObject).onClick = CheckSave;
				}
				else if(buttons[i].name == "CancelButton")
				{
					// The cancel button carries a reference to this panel so that
					// windows.closeZWindow knows which panel to close.
					buttons[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = prefabWindow.GetComponent<UIPanel>();
					UIEventListener.Get(buttons[i].gameObject).onClick = windows.closeZWindow;
				}
			}
			
			GameMain.Instance.windowZMgr.AddPanel(SaveGameWindow);
        }
	}
	
	private void CheckSave(GameObject go)
	{
		GameObject thiswindow = GameObject.Find("SaveGameWindow");
		if(thiswindow)
		{
			UIInput filenameinput = thiswindow.GetComponentInChildren<UIInput>();
			
			// An empty filename does nothing, and the window stays open.
			if(!string.IsNullOrEmpty(filenameinput.text)) //If there is a save string, proceed. Otherwise, do nothing.
			{
				// The save is tested as a directory under documentspath, so each save is a folder
				// named after the typed text.
				string path = System.IO.Path.Combine(GameMain.Instance.documentspath, filenameinput.text);
				//If this save already has that name and it's different to the currently loaded save, and the file already exists.
				if(GameMain.Instance.savename != filenameinput.text && System.IO.Directory.Exists(path))
				{
					// The overwrite warning appears only when the typed name differs from the
					// loaded save and its folder exists. With savename "alpha", typing "beta"
					// while documentspath/beta exists shows this warning; typing "alpha" saves
					// straight away.
					UIPanel panel = windows.CreateOverlayPopup("WARNING", "There is an existing save with the filename '" + filenameinput.text + "'. Are you sure you want to overwrite it?", true);
					UIImageButton[] buttons = panel.GetComponentsInChildren<UIImageButton>(true);
					foreach(UIImageButton button in buttons)
					{
						if(button.name == "AcceptButton")
						{
							// The filename travels to ConfirmSave on the accept button's
							// GUIAttachID. += keeps the popup's own click handler as well.
							button.gameObject.AddComponent<GUIAttachID>().usefulString = filenameinput.text;
							UIEventListener.Get(button.gameObject).onClick += ConfirmSave;
						}
							
					}	
				}
				else //Save name is free, or it's the same as the currently loaded one. Proceed.
				{
					// With no conflict, the filename is attached to the clicked Save button and
					// ConfirmSave runs at once with that button.
					go.AddComponent<GUIAttachID>().usefulString = filenameinput.text;
					ConfirmSave(go);
				}
				
				
				
			}
		}

	}
	
	private void ConfirmSave(GameObject go)
	{
		// Reads the filename from the GUIAttachID attached by CheckSave, either on the save button
		// or on the popup's accept button.
		string filename = go.GetComponentInChildren<GUIAttachID>().usefulString;
		
		if(GameMain.Instance.SaveGame(filename))
		{
			windows.CreateNoticePopup("Success! Game has been saved.");
		}
		else 
		{
			windows.CreateNoticePopup("Error: Game has not been saved.");
		}
		
		
		//Close window
		if(SaveGameWindow != null)
		{
			// The save window is closed after a success or a failure alike, and the field is
			// cleared so a later call does not close it again.
			GameMain.Instance.windowZMgr.ClosePanel(SaveGameWindow);
			SaveGameWindow = null;
		}
	}

    //------ QUIT TO MENU ---------
    public void QuitToMenu(GameObject go)
    {
        //Set up to stop all SFX, then quit.
        GameObject audios = GameObject.Find("Audios");
        // Every AudioSource under the "Audios" object is stopped before the scene changes. This
        // needs that object to exist, or the lookup result is null.
        AudioSource[] sources = audios.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource src in sources)
        {
            src.Stop();
        }

        // The controller is kept alive through the load of "menu" and renamed "Destroy"
        // afterwards.
        DontDestroyOnLoad(gameObject);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("menu");
        GameObject destroyMe = this.gameObject;
        destroyMe.name = "Destroy";
    }
	
	public void SetAlertColour(Color c)
	{
		// The corridor background ping-pongs between white and c, taking one second each way.
		TweenColor alert = TweenColor.Begin(CorridorBackground.gameObject, 1.0f, c);
        alert.from = Color.white;
        alert.style = UITweener.Style.PingPong;

		// StopAlert ends the alert after a fixed delay.
		StartCoroutine("StopAlert");
	}

	IEnumerator StopAlert()
	{
                
		// After ten seconds the tint is reset to white and the TweenColor component is removed,
		// which stops the ping-pong.
		yield return new WaitForSeconds(10);
		
		CorridorBackground.color = Color.white;
		
		Destroy(CorridorBackground.GetComponent<TweenColor>());
	}
}
