using UnityEngine;
using System.Collections.Generic;

public class GUIWindowsPanels : MonoBehaviour
{	
	public UIPanel mainPanel;	// Main UINGUIRoot Panel Object
	
	/// <summary>
	/// Labels shown in the resolution popup, in the same order as Screen.resolutions, so a list
	/// index maps straight to a resolution.
	/// </summary>
	List<string> resList = new List<string>();
	
	// Adds a window panel and wires up its close and scroll buttons
	protected UIPanelX SetupWindow(string name)
	{
		GameObject window = (GameObject)Resources.Load("Panels/Window");
		window = NGUITools.AddChild(mainPanel.gameObject, window);
		// Side windows open at a fixed spot near the top-left of the main panel.
		window.transform.localPosition = new Vector3(-505, 330, 50);
		window.name = name;
		
		foreach(UIImageButton button in window.GetComponentsInChildren<UIImageButton>())
		{
			if (button.name == "Close Button")
			{
				// Stores the panel that the close handler should find. The click then closes it
				// and reopens the Spacebook window.
				button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = window.GetComponent<UIPanelX>();
				UIEventListener.Get(button.gameObject).onClick = closeWindowShowSpacebook;
			}else if (button.name == "ScrollUp"){
				UIEventListener.Get(button.gameObject).onClick = ScrollUp;
			}else if (button.name == "ScrollDown"){
				UIEventListener.Get(button.gameObject).onClick = ScrollDown;
			}
		}
		
		return window.GetComponent<UIPanelX>();
	}
	
	protected void ScrollUp(GameObject go){
        // The button's grandparent is taken to be the window root holding the scrollable area. If
        // no draggable panel is found there, the click does nothing.
        UIDraggablePanel panel = go.transform.parent.parent.GetComponentInChildren<UIDraggablePanel>();
        if (panel != null){
           panel.Scroll(1.0f);
        }
    }
    
    protected void ScrollDown(GameObject go){
        UIDraggablePanel panel = go.transform.parent.parent.GetComponentInChildren<UIDraggablePanel>();
        if (panel != null){
			panel.Scroll(-1.0f);
        }
    }
	
	// Adds a dialog window with an accept and reject button that attaches a closing/hide function to them
	public UIPanel CreateOverlayPopup(string titleText, string contentText, bool hasReject = false)
	{
		return CreateOverlayPopup("PopupWindow", titleText, contentText, hasReject);
	}
	
	// Adds a dialog window with an accept and reject button that attaches a closing/hide function to them
	public UIPanel CreateOverlayPopup(string windowName, string titleText, string contentText, bool hasReject = false)
	{
		return CreateOverlayPopup(windowName, titleText, contentText, hasReject, null);
	}
	
	// Adds a dialog window attached to a given parent
	public UIPanel CreateOverlayPopup(string windowName, string titleText, string contentText, GameObject obj, bool hasReject, AudioSource source)
	{
		// The tag is passed as null, so this overload never sets a tag.
		UIPanel window = PopUpTemplate(windowName, titleText, contentText, obj, hasReject, null);
		if (source != null){
			// The voice-over is queued before AddPanel, so PositionWindows can play it as soon as
			// the window becomes the top.
			GameMain.Instance.VOMgr.QueueVO(source, window);
		}
		GameMain.Instance.windowZMgr.AddPanel(window);
		return window;
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateOverlayPopup(string titleText, string contentText, bool hasReject, AudioSource source)
	{
		return CreateOverlayPopup("PopupWindow", titleText, contentText, hasReject, source);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateOverlayPopup(string windowName, string titleText, string contentText, bool hasReject, AudioSource source)
	{
		return CreateOverlayPopup(windowName, titleText, contentText, mainPanel.gameObject, hasReject, source);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateQueuedOverlayPopup(string windowName, string titleText, string contentText, bool hasReject, AudioSource source)
	{
		return CreateQueuedOverlayPopup(windowName, titleText, contentText, hasReject, source, null);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateQueuedOverlayPopup(string windowName, string titleText, string contentText, bool hasReject)
	{
		return CreateQueuedOverlayPopup(windowName, titleText, contentText, hasReject, null, null);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateQueuedOverlayPopup(string titleText, string contentText, bool hasReject, AudioSource source, string tag)
	{
		return CreateQueuedOverlayPopup("PopupWindow", titleText, contentText, hasReject, source, tag);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateQueuedOverlayPopup(string titleText, string contentText, bool hasReject, AudioSource source)
	{
		return CreateQueuedOverlayPopup("PopupWindow", titleText, contentText, hasReject, source, null);
	}
	
	// Same as OverlayPopup but one with a sound to go with it and doesn't expect a callback for the accept button
	public UIPanel CreateQueuedOverlayPopup(string windowName, string titleText, string contentText, bool hasReject, AudioSource source, string tag)
	{
		UIPanel window = PopUpTemplate(windowName, titleText, contentText, mainPanel.gameObject, hasReject, tag);
		if (source != null){
			GameMain.Instance.VOMgr.QueueVO(source, window);
		}
		// Appended to the bottom of the stack, so it stays hidden until the windows above it are
		// closed.
		GameMain.Instance.windowZMgr.AddPanel(window, true);
		return window;
	}
	
	// Closes the active popup window, or else the top X window
	public void CloseTopWindow()
	{
		if (GameMain.Instance.windowZMgr.panels.Count > 0){
			if (GameMain.Instance.windowZMgr.panels[0] != null){
				// An invite window is closed through the activities flow rather than popped here.
				// Event invitations and WorkPopup are never closed by this method.
				if (GameMain.Instance.windowZMgr.panels[0].name == "InviteWindow"){
					GameMain.Instance.theSpacebookGUI.GetComponent<GUIActivities>().GoBackToActivityCloseInvite(null);
				}else if (GameMain.Instance.windowZMgr.panels[0].name != "EventInvitationWindow" && GameMain.Instance.windowZMgr.panels[0].name != "WorkPopup"){
					GameMain.Instance.windowZMgr.ClosePanel();
				}
			}
			GameMain.Instance.windowZMgr.PositionWindows();
		}else if (GameMain.Instance.windowXMgr.panels.Count > 0){
			GameMain.Instance.windowXMgr.ClosePanel();
		}
	}
	
	// Closes the specified X window
	public void closeXWindow(GameObject go){
		UIPanelX window = go.GetComponent<GUIAttachCloseTarget>().closeXPanel;
		
		if (GameMain.Instance.windowXMgr.panels.Contains(window)){
			GameMain.Instance.windowXMgr.ClosePanel(window);
		}
	}
	
	// Closes the specified Z window
	public void closeZWindow(GameObject go){
		UIPanel window = go.GetComponent<GUIAttachCloseTarget>().closePanel;
		
		if (GameMain.Instance.windowZMgr.panels.Contains(window)){
			GameMain.Instance.windowZMgr.ClosePanel(window);
		}
	}
	
	// Closes the specified X window and shows the spacebook
	protected void closeWindowShowSpacebook(GameObject go){
		UIPanel window = go.GetComponent<GUIAttachCloseTarget>().closePanel;
		
		// closePanel is typed as UIPanel, so it is cast back to UIPanelX for the X manager. The
		// Spacebook window opens whether or not a panel was removed.
		if (GameMain.Instance.windowXMgr.panels.Contains(window as UIPanelX)){
			GameMain.Instance.windowXMgr.ClosePanel(window as UIPanelX);
		}
		
		GameMain.Instance.guiController.OpenSpacebookWindow(go);
	}
	
	// Sets up the OverlayPopup dialog windows
	private UIPanel PopUpTemplate(string windowName, string titleText, string contentText, GameObject parent, bool hasReject, string tag)
	{
		GameObject popupWindow;
		// hasReject picks the prefab. The reject button exists only in PopupWindow.
		if (hasReject == true){
			popupWindow = (GameObject)Resources.Load("Panels/PopupWindow");
		}else{
			popupWindow = (GameObject)Resources.Load("Panels/PopupWindowNoReject");
		}
		popupWindow = NGUITools.AddChild(parent, popupWindow);
		popupWindow.name = windowName;
		if (tag != null){
			popupWindow.tag = tag;	
		}
		
		foreach(UILabel label in popupWindow.GetComponentsInChildren<UILabel>(true))
		{
			if (label.name == "TitleLabel")
			{
				label.text = titleText;
			}else if (label.name == "BodyText"){
				label.text = contentText;
			}
		}
		
		// The true argument includes inactive children, so buttons hidden in the prefab are wired
		// as well.
		UIImageButton[] buttons = popupWindow.GetComponentsInChildren<UIImageButton>(true);
		UIButton[] uiButtons = popupWindow.GetComponentsInChildren<UIButton>(true);
		foreach(UIButton button in uiButtons)
		{
			if (button.name == "CloseButton")
			{
				button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = popupWindow.GetComponent<UIPanel>();
				UIEventListener.Get(button.gameObject).onClick = closeZWindow;
			}
		}
		
		foreach(UIImageButton button in buttons)
		{
			if (button.name == "RejectButton" || button.name == "AcceptButton")
			{
				button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = popupWindow.GetComponent<UIPanel>();	// Attaches the closing behavior to the buttons
				// Uses += so the close handler is added alongside any other click handler already
				// on the button.
				UIEventListener.Get(button.gameObject).onClick += closeZWindow;
			}else if (button.name == "ScrollDown"){
				UIEventListener.Get(button.gameObject).onClick = ScrollDown;
			}else if (button.name == "ScrollUp"){
				UIEventListener.Get(button.gameObject).onClick = ScrollUp;
			}
		}

		
		return popupWindow.GetComponent<UIPanel>();
	}
	
	public UIPanel CreateNoticePopup(string contentText)	// Keeping this for backwards compaitiblity
	{
		return CreateNoticePopup(contentText, null);
	}
	
	// Creates a notice window that has only a body message and proceed button
	public UIPanel CreateNoticePopup(string contentText, AudioSource source)
	{
		GameObject noticeWindow = (GameObject)Resources.Load("Panels/DialogWindow");
		noticeWindow = NGUITools.AddChild(mainPanel.gameObject, noticeWindow);
		noticeWindow.name = "DialogWindow";
		
		foreach(UILabel label in noticeWindow.GetComponentsInChildren<UILabel>(true))
		{
			if (label.name == "TitleLabel")
			{
				label.text = "NOTICE";
			}else if (label.name == "BodyText"){
				label.text = contentText;
			}
		}
		
		// The first UIButton found is taken to be the proceed button, so the prefab must list it
		// first.
		UIButton button = noticeWindow.GetComponentsInChildren<UIButton>(true)[0];
		button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = noticeWindow.GetComponent<UIPanel>();
		
		if (source != null){
			GameMain.Instance.VOMgr.QueueVO(source, noticeWindow.GetComponent<UIPanel>());
		}
		
		GameMain.Instance.windowZMgr.AddPanel(noticeWindow.GetComponent<UIPanel>());
		
		UIEventListener.Get(button.gameObject).onClick = closeZWindow;
		return noticeWindow.GetComponent<UIPanel>();
	}
	
	// This is used by the pause menu and also whenever a cutscene plays, to clear out the screen
	public void CloseEverything()
	{
		// The tutorial window is closed first, then the side panels, then the dialogs. ClearList
		// still leaves the Spacebook panel in place.
		GameMain.Instance.tutorialController.closeTutorialWindow(null);
		GameMain.Instance.windowXMgr.CloseAllXPanels();
		GameMain.Instance.windowZMgr.ClearList();
	}
	
	// Opens the options window, or closes it if it is already open
	public void ShowPauseMenu()
	{
		// The options window is found by name in the scene, so this call opens it when absent and
		// closes it when already open.
		if ((bool)GameObject.Find("OptionsWindow"))
		{
			UIPanel pausePanel = GameObject.Find("OptionsWindow").GetComponent<UIPanel>();
			GameMain.Instance.windowZMgr.ClosePanel(pausePanel);
		}else{
			GameObject window = (GameObject)Resources.Load("Panels/OptionsWindow");
			window = NGUITools.AddChild(mainPanel.gameObject, window);
			window.name = "OptionsWindow";
			
			UICheckbox[] checkboxes = window.GetComponentsInChildren<UICheckbox>();
			for(int i = 0; i < checkboxes.Length; i++)
			{
				if (checkboxes[i].name == "HelpCheckbox")
				{
					checkboxes[i].eventReceiver = gameObject;
					checkboxes[i].functionName = "toggleHelp";
					// Help defaults to on (1) when no preference has been saved.
					if (PlayerPrefs.GetInt("showHelp", 1) == 1){
						checkboxes[i].isChecked = true;
					}else{
						checkboxes[i].isChecked = false;
					}
				}else if (checkboxes[i].name == "FullscreenCheckbox"){
					checkboxes[i].eventReceiver = gameObject;
					checkboxes[i].functionName = "toggleFullscreen";
					// startsChecked is cleared so the value read from the saved preference wins.
					checkboxes[i].startsChecked = false;
					if (PlayerPrefs.GetInt("Screen Fullscreen", 1) == 1){
						checkboxes[i].isChecked = true;
					}else{
						checkboxes[i].isChecked = false;
					}
				}
			}
			
			UIButton[] bts = window.GetComponentsInChildren<UIButton>();
			UIPopupList resPopup = window.GetComponentInChildren<UIPopupList>();
			
			resList.Clear();
			foreach ( Resolution res in Screen.resolutions ) resList.Add( res.width + " x " + res.height );
			resPopup.items = resList;
			resPopup.onSelectionChange = changeScreenRes;
			// Preselects the entry matching the current window size. If no entry matches, nothing
			// is highlighted.
			resPopup.selection = Screen.width + " x " + Screen.height;
			
			foreach(UIButton button in bts)
			{
				if (button.name == "Close Button")
				{
					button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = window.GetComponent<UIPanel>();
					UIEventListener.Get(button.gameObject).onClick = closeZWindow;
				}else if (button.name == "CloseOptionsButton")
				{
					button.gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = window.GetComponent<UIPanel>();
					UIEventListener.Get(button.gameObject).onClick = closeZWindow;
				}else if (button.name == "SavePictureButton")
				{
					UIEventListener.Get(button.gameObject).onClick = GameMain.Instance.guiController.launchSavePicWindow;
				}
			}
			
			UISlider[] sliders = window.GetComponentsInChildren<UISlider>();
			foreach(UISlider slider in sliders)
			{
				if (slider.name == "MusicVolumeSlider")
				{
					slider.eventReceiver = gameObject;
					slider.sliderValue = Utility.musicVolume;
					// The slider is set before its callback is named. The volume delegates also
					// ignore a value equal to the stored one, so setting it up triggers no update.
					slider.functionName = "ChangeMusicVolumeDelegate";
				}else if (slider.name == "SoundVolumeSlider")
				{
					slider.sliderValue = Utility.soundVolume;
					slider.eventReceiver = gameObject;
					slider.functionName = "ChangeSoundVolumeDelegate";
				}else if (slider.name == "VOVolumeSlider")
				{
					slider.sliderValue = Utility.voVolume;
					slider.eventReceiver = gameObject;
					slider.functionName = "ChangeVOVolumeDelegate";
				}
			}
			
			GameMain.Instance.windowZMgr.AddPanel(window.GetComponent<UIPanel>());
		}
	}
	
	// Events to handle the pause menu checkbox
	void toggleFullscreen(bool ticked)
	{
		if (ticked == true){
			// When the saved value already matches the tick, nothing is written and the screen
			// mode is left alone.
			if (PlayerPrefs.GetInt("Screen Fullscreen", 1) == 1){
				PlayerPrefs.SetInt("Screen Fullscreen", 1);
				return;
			}
		}else{
			if (PlayerPrefs.GetInt("Screen Fullscreen", 1) == 0){
				PlayerPrefs.SetInt("Screen Fullscreen", 0);
				return;
			}
		}
		if (ticked){
			PlayerPrefs.SetInt("Screen Fullscreen", 1);
		}else{
			PlayerPrefs.SetInt("Screen Fullscreen", 0);
		}
		
		Screen.fullScreen = ticked;
	}
	
	void changeScreenRes(string selectedText)
	{
		if (selectedText != string.Empty){
			int i = resList.IndexOf(selectedText);
			if (i != -1){
				// This depends on resList having been filled from the same Screen.resolutions, in
				// the same order.
				Resolution selectedRes = Screen.resolutions[i];
				if (!Screen.currentResolution.Equals(selectedRes)){
					Debug.Log("Changing screen res");
					// Keeps the current fullscreen mode and saves the size for the next launch.
					Screen.SetResolution(selectedRes.width, selectedRes.height, Screen.fullScreen);
					PlayerPrefs.SetInt("Screen Height", selectedRes.height);
					PlayerPrefs.SetInt("Screen Width", selectedRes.width);
				}
			}
		}
		
	}
	
	void toggleHelp(bool ticked)
	{
		if (ticked == true){
			GameMain.Instance.playerTutorialProgress.displayContextualTutorial = true;
			PlayerPrefs.SetInt("showHelp", 1);
		}else{
			GameMain.Instance.playerTutorialProgress.displayContextualTutorial = false;
			PlayerPrefs.SetInt("showHelp", 0);
		}
	}
	
	void ChangeMusicVolumeDelegate(float val)
	{
		if (Utility.musicVolume == val)
		{
			return;
		}

		Utility.UpdateMusicVolume(val);
	}

	void ChangeSoundVolumeDelegate(float val)
	{
		if (Utility.soundVolume == val)
		{
			return;
		}

		Utility.UpdateSoundVolume(val);
	}

	void ChangeVOVolumeDelegate(float val)
	{
		if (Utility.voVolume == val)
		{
			return;
		}

		Utility.UpdateVOVolume(val);
	}
}
