/*
 * Opens a window showing the player's avatar, whose face can be switched between happy, neutral
 * and sad, and saves a 256 by 256 screen capture around it. The capture is written as a PNG to a
 * CharacterProfilePics folder under the game's documents path. ShowPicturePanel must run first: it
 * builds and registers the panel, binds the buttons, and finds the saved label, camera and avatar
 * that the other methods use. It also creates the folder if needed. The save button starts a
 * coroutine that captures only after the frame has been rendered.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class GUISavePictureWindow : GUIWindowsPanels {
	public Camera profileCam;
	private UIPanel picPanel;
	private GameObject av;
	private UILabel savedLabel;

	public void ShowPicturePanel()
	{
		//make it so the tutorial window goes away
		GameMain.Instance.tutorialController.closeTutorialWindow(null);

		GameObject go = (GameObject)Resources.Load("Panels/SavePictureWindow");
		go = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject,go);
		go.name = "SavePictureWindow";
		picPanel = go.GetComponent<UIPanel>();
		// The panel is registered with windowZMgr, and ClosePicWindow closes it through the same
		// manager.
		GameMain.Instance.windowZMgr.AddPanel(picPanel);
		
		UIButton[] butts = go.GetComponentsInChildren<UIButton>();
		for(int i=0;i<butts.Length;i++){
			if(butts[i].name == "CloseButton") {
				(butts[i].gameObject).AddComponent<GUIAttachCloseTarget>().closePanel = go.GetComponent<UIPanel>();
				UIEventListener.Get(butts[i].gameObject).onClick = ClosePicWindow;
			} else if(butts[i].name == "SaveButton") {
				UIEventListener.Get(butts[i].gameObject).onClick = SavePictureClick;
			} else if(butts[i].name == "SetHappyButton") {
				UIEventListener.Get(butts[i].gameObject).onClick = SetHappy;
			} else if(butts[i].name == "SetNeutralButton") {
				UIEventListener.Get(butts[i].gameObject).onClick = SetNeutral;
			} else if(butts[i].name == "SetSadButton") {
				UIEventListener.Get(butts[i].gameObject).onClick = SetSad;
			} 
		}

		UILabel[] labels = go.GetComponentsInChildren<UILabel>();
		for(int i=0; i < labels.Length; i++) {
			if (labels[i].name == "SavedLabel") {
				savedLabel = labels[i];
			}
		}

		// Replaces any assigned camera with the first one found under the window. Its position is
		// only used as the point to capture around.
		profileCam = go.GetComponentInChildren<Camera>();
		av = go.transform.FindChild("PlayerAvatar").gameObject;
		// av keeps the object returned by LoadAvatar, which the three face setters act on.
		av = GameMain.Instance.LoadAvatar(av);
		GameMain.Instance.thePlayer.myAvatar.SetNeutral(GameMain.Instance.thePlayer.SpeciesID, av);
		 

		string documentspath = GameMain.Instance.documentspath;
		string profileshotspath = Path.Combine( documentspath, "CharacterProfilePics");
		
		if(!Directory.Exists( profileshotspath )) {
			Directory.CreateDirectory( profileshotspath );
		}
	}

	private void SetHappy(GameObject g)
		{
			GameMain.Instance.thePlayer.myAvatar.SetHappy(GameMain.Instance.thePlayer.SpeciesID, av);
		}
	private void SetNeutral(GameObject g)
		{
			GameMain.Instance.thePlayer.myAvatar.SetNeutral(GameMain.Instance.thePlayer.SpeciesID, av);
		}
	private void SetSad(GameObject g)
		{
			GameMain.Instance.thePlayer.myAvatar.SetSad(GameMain.Instance.thePlayer.SpeciesID, av);
		}

	void ClosePicWindow(GameObject go)
	{
		GameMain.Instance.windowZMgr.ClosePanel(picPanel);
	}
	
	void SavePictureClick(GameObject go)
	{
		StartCoroutine(SavePicture());
	}
	
	private IEnumerator SavePicture()
	{
		// The camera's position is converted to screen pixels, and subtracting 128 centers the
		// 256-pixel box on it. For a head at (500, 400), a Mouseman's box starts at (372, 272);
		// any other species is raised 78 pixels to (372, 350).
		Vector3 headPos = GameMain.Instance.mainCam.WorldToScreenPoint(profileCam.transform.position);

		float x,y;
		if(GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Mouseman) {
			x = headPos.x - 128;
			y = headPos.y - 128;
		} else {
			x = headPos.x - 128;
			y = (headPos.y - 128) + 78;
		}
		Rect captureRect = new Rect(x, y, 256, 256);
			
		// Waiting for the end of the frame makes Utility.Capture run after the frame has been
		// rendered.
		yield return new WaitForEndOfFrame(); 

		Texture2D pic = Utility.Capture(captureRect);

		string documentspath = GameMain.Instance.documentspath;
		// The timestamp has one-second resolution, so two saves within the same second share a
		// file name and the second one overwrites the first.
		string filename = GameMain.Instance.thePlayer.FirstName + DateTime.Now.ToString("yyMMddHHmmss") + "_picture.png";
		string profileshotspath = Path.Combine( documentspath, "CharacterProfilePics");
		string fullpath = Path.Combine( profileshotspath, filename);
		// Cleared first so that a path from an earlier save is not left showing if this attempt
		// fails.
		savedLabel.text = String.Empty;
		// If the folder has disappeared since the window opened, nothing is written. The player
		// sees an error and the folder is recreated so that a retry can succeed.
		if(Directory.Exists( profileshotspath )) {
			//go ahead and save
			AudioClip clip = (AudioClip)Resources.Load("Audio/Interface/screenshot");
			NGUITools.PlaySound(clip);
			byte[] bytes = pic.EncodeToPNG();
			File.WriteAllBytes(fullpath,bytes);
			savedLabel.text = "SAVED TO: " + fullpath;
		} else {
			GameMain.Instance.guiController.windows.CreateNoticePopup("Error capturing picture; please try again");
			Directory.CreateDirectory( profileshotspath );
		}

		yield return null;		
	}
	
}
