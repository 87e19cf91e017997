/*
 * Builds and drives the player's aspiration display: a strip of small panels, one per current
 * aspiration, shown one at a time, plus one large detail window reused by its name. Both views are
 * addressed by the aspiration's position in CurrentAspirations, tracked in showingSm and
 * showingBig, and the next and previous controls wrap over three positions. RegenAspiration
 * charges karma creds, swaps the aspiration shown in the big window for a random one, rebuilds the
 * small panels and rewrites the open window in place.
 */
using UnityEngine;

public class GUIDisplayAspirations : GUIWindowsPanels
{
	protected Vector3 hideRight = new Vector3(4000f, 0f, -40f);
	protected Vector3 showPanel = new Vector3(0f, 0f, -10f);
	
	/// <summary>
	/// Both indexes are positions in the player's CurrentAspirations list, not aspiration IDs.
	/// </summary>
	public int showingSm = 0; //Which of the small windows are we viewing?
	public int showingBig = 0; //Which of the big windows are we viewing?
	
	public void DisplayAspirations()
	{
		// CurrentAspirations is read again on every iteration; each mini panel is tagged with its
		// list position so ShowMiniAspiration can pick it out, and only the first is left visible.
		for (int i = 0; i < GameMain.Instance.thePlayer.CurrentAspirations().Count; i++)
		{
			SetupMiniAspirationPanel(GameMain.Instance.thePlayer.CurrentAspirations()[i], i);
		}
		ShowMiniAspiration(0);
	}
	
	//Reset the display by destroying existing panels and re-making them.
	public void RefreshDisplay()
	{

		// Destroy takes effect at the end of the frame, so childCount and the child indexes stay
		// stable through this loop, and the rebuilt panels sit beside the old ones until then.
		for (int count = 0; count < gameObject.transform.childCount; count++)
		{
			Object.Destroy(gameObject.transform.GetChild(count).gameObject);
		}
		DisplayAspirations();
	}
	
	public void ShowNext()
	{
		int i = showingSm + 1;
		// Wraps over a fixed three positions whatever the number of aspirations: from 2 the next
		// index is 0, and ShowPrevious goes from 0 to 2.
		if (i > 2)
		{
			i = 0;
		}
		ShowMiniAspiration(i);
	}
	public void ShowPrevious()
	{
		int i = showingSm - 1;
		if (i < 0)
		{
			i = 2;
		}
		ShowMiniAspiration(i);
	}
	
	void SetupMiniAspirationPanel(CharacterAspiration asp, int i)
	{
		Aspiration aspiration = GameMain.Instance.aspirations.GetAspiration(asp.ID);
		NPC npc = null;
		
		// The suffix stays empty for Special and unlisted types; a Special with SpecialType NPC
		// still fetches the NPC for the portrait but adds no name.
		string name = string.Empty;
		
		//Type gives us an additional name for for the title.
        switch (aspiration.Type)
        {
            case "NPC":
                npc = GameMain.Instance.npcs.GetNPC(asp.Target);
                name = " " + npc.FirstName + " " + npc.LastName;
                break;
            case "Special":
                if (aspiration.SpecialType == "NPC")
                    npc = GameMain.Instance.npcs.GetNPC(asp.Target);
                break;
            case "Skill":
                name = " " + GameMain.Instance.skills.SkillName(asp.Target);
                break;
            case "Job":
                name = " " + GameMain.Instance.jobs.getJob(asp.Target).Name;
                break;
            case "Item":
                name = " " + GameMain.Instance.shopAssets.getAsset(asp.Target).Name;
                break;
            case "Attribute":
                // Target is cast to the attribute enum, so the member with that value is printed
                // by name, followed by TO and AttributeValue.
                name = " " + ((Character.VariableAttribIndex)asp.Target).ToString();
                name += " TO " + asp.AttributeValue;
                break;
        }
		
        GameObject panel = (GameObject)Resources.Load("Panels/AspirationObject");
        panel = NGUITools.AddChild(transform.gameObject, panel);
        
		panel.name = "Aspiration " + asp.ID;
        panel.transform.localScale = new Vector3(1f, 1f, 1f);
        panel.transform.localPosition = new Vector3(0f, 0f, -5f);
		
		GUIMiniAspiration GUI = panel.GetComponent<GUIMiniAspiration>();
		GUI.index = i;
		GUI.aspID = asp.ID;
		
		UILabel[] labels = panel.GetComponentsInChildren<UILabel>();
		foreach (UILabel l in labels)
		{
			if (l.name == "AspirationLabel")
			{
				// Only the title is uppercased; for position 0 of 3 this reads ASPIRATION 1 of 3:
				// followed by the title.
				l.text = "ASPIRATION " + (i + 1) + " of " + GameMain.Instance.thePlayer.CurrentAspirations().Count + ": " + aspiration.Title.ToUpper();
			}
			else if (l.name == "AspirationText")
			{
				l.text = aspiration.DescriptionText.ToUpper() + name.ToUpper();
			}
		}
		//if there's a profile picture
		if (aspiration.Type == "NPC" || aspiration.SpecialType == "NPC")
		{
			Transform bPortrait = panel.transform.FindChild("NPCProfile");
			GUIProfilePicture portrait = bPortrait.GetComponent<GUIProfilePicture>();
			portrait.character = npc;

			// draw profile pic
			portrait.DrawProfilePicture(GUIProfilePicture.picSizes.Small, true);
		}
	}
	
	public void ShowMiniAspiration(int index)
	{
		// The true argument includes inactive panels, so hidden ones can be switched back on; an
		// index that matches no panel hides them all.
		Component[] children = GetComponentsInChildren(typeof(GUIMiniAspiration), true);
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].GetComponent<GUIMiniAspiration>().index != index)
			{
				NGUITools.SetActive(children[i].gameObject, false);
			}
			else if (children[i].GetComponent<GUIMiniAspiration>().index == index)
			{
				NGUITools.SetActive(children[i].gameObject, true);
			}
		}
		showingSm = index;
	}


	public void ShowBigAspirationPanel(int index)
	{
        // The tutorial step fires only while displayContextualTutorial is on and openedAspirations
        // is still false.
        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedAspirations) GameMain.Instance.tutorialController.ShowStep_openedAspirations();
		
		CharacterAspiration asp = GameMain.Instance.thePlayer.CurrentAspirations()[index];
		Aspiration aspiration = GameMain.Instance.aspirations.GetAspiration(asp.ID);
		
		//Get the Type Text (e.g. the target's name), and Rewards
		string typeText = asp.GetTypeText();
		// The bracketed hex codes are NGUI color tags, so REWARDS: renders red and the text after
		// it white.
		string rewards = "\n[FF0000]REWARDS:[FFFFFF]\n";
		rewards += GameMain.Instance.thePlayer.DisplayRewardText(aspiration.Rewards);
		
		GameObject panel;
		// The window is created only when no scene object carries its name; buttons are wired only
		// here, so the Replace button's state is set when the window is built and later by
		// RegenAspiration, not when the window is reused.
		if (!GameObject.Find("Aspiration Window"))
		{
			panel = (GameObject)Resources.Load("Panels/AspirationBigWindow");
			panel = NGUITools.AddChild(mainPanel.gameObject, panel);
			panel.name = "Aspiration Window";
            GameMain.Instance.windowZMgr.AddPanel(panel.GetComponent<UIPanel>());
			
			
			UIButton[] buttons = panel.GetComponentsInChildren<UIButton>();
			UIImageButton[] imgButton = panel.GetComponentsInChildren<UIImageButton>();
			for (int i = 0; i < imgButton.Length; i++)
			{
				if (imgButton[i].name == "ScrollDown")
				{
					UIEventListener.Get(imgButton[i].gameObject).onClick = ScrollDown;
				}
				else if (imgButton[i].name == "ScrollUp")
				{
					UIEventListener.Get(imgButton[i].gameObject).onClick = ScrollUp;
				}
			}
			
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].name == "Close Button")
				{

					// The close handler receives the window's UIPanel through this component,
					// attached before the click is wired.
					buttons[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = panel.GetComponent<UIPanel>();
					
					UIEventListener.Get(buttons[i].gameObject).onClick = closeZWindow;
				}
				else if (buttons[i].name == "NextButton")
				{
					UIEventListener.Get(buttons[i].gameObject).onClick = ShowNextBig;
				}
				else if (buttons[i].name == "ReplaceButton")
				{
					// Called with false here; RegenAspiration calls it with true and then spends
					// the cost itself.
					if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(GameMain.Instance.thePlayer.AspirationReplaceCost(), false))
					{
						UIEventListener.Get(buttons[i].gameObject).onClick = RegenAspiration;
					}
					else
					{
						buttons[i].isEnabled = false;
						buttons[i].UpdateColor(false, true);
					}
				}
			}
		}
		else
		{
			panel = GameObject.Find("Aspiration Window");
			// Removes any earlier ProfilePicContents under NPCProfile before the labels and
			// portrait are rewritten for the new index.
			Transform oldPic = panel.transform.Find("NPCProfile").FindChild("ProfilePicContents");
			if (oldPic)
				Destroy(oldPic.gameObject);
		}
		
		UILabel[] labels = panel.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < labels.Length; i++)
		{
			if (labels[i].name == "BodyText")
			{
				labels[i].text = aspiration.DescriptionText + " " + typeText;
				labels[i].text += "\n" + rewards;
				labels[i].text = labels[i].text.ToUpper();
			}
			else if (labels[i].name == "AspirationTitleLabel")
			{
				// index is zero-based, so index 1 shows ASPIRATION #2: and the uppercased title.
				labels[i].text = "Aspiration #" + (index + 1);
				labels[i].text = labels[i].text.ToUpper();
				labels[i].text += ": " + aspiration.Title.ToUpper();
			}
			else if (labels[i].name == "ReplaceLabel")
			{
				labels[i].text = "REPLACE (" + GameMain.Instance.thePlayer.AspirationReplaceCost() + " KARMACREDS)";
			}
		}
		
		if (aspiration.Type == "NPC" || aspiration.SpecialType == "NPC")
		{
			NPC npc = GameMain.Instance.npcs.GetNPC(asp.Target);
			
			Transform bPortrait = panel.transform.FindChild("NPCProfile");
			GUIProfilePicture portrait = bPortrait.GetComponent<GUIProfilePicture>();
			portrait.character = npc;
			portrait.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
		}
		
		showingBig = index;
	}
	
	void ShowNextBig(GameObject go)
	{
		// Wraps like ShowNext, then moves the mini strip to the same position so both views agree.
		int i = showingBig + 1;
		if (i > 2)
		{
			i = 0;
		}
		ShowBigAspirationPanel(i);
		ShowMiniAspiration(i);
	}
	
	void RegenAspiration(GameObject go)
	{
		int cost = GameMain.Instance.thePlayer.AspirationReplaceCost();
        // The cost is read once before the check and used both here and when spending.
        if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(cost, true))
        {
            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.replacedAspiration) GameMain.Instance.tutorialController.ShowStep_replacedAspiration();
            
			#region Regen Aspiration
			//Hide the existing
			CharacterAspiration asp = GameMain.Instance.thePlayer.CurrentAspirations()[showingBig];
			int currentID = asp.ID;
			// Removing the entry before the pick frees its slot, and the loop below also rejects
			// the removed ID, so the replacement always differs from it.
			GameMain.Instance.thePlayer.myAspirations.Remove(asp);
			int newID = 0;
			// Picks a random ID other than the one just removed or any still held. Random.Range with
			// ints excludes the maximum, so the range is 1 to Count-1. If that range contains only
			// the current or held IDs, the loop never ends.
			do {
				newID = Random.Range(1, GameMain.Instance.aspirations.Aspirations.Count);
			} while (newID == currentID || GameMain.Instance.thePlayer.GetAspirationByID(newID) != null);
			
			
			//Get the new ID, prepare it for display
			CharacterAspiration newAsp = GameMain.Instance.thePlayer.GenerateAspiration(newID, false);
			Aspiration aspiration = GameMain.Instance.aspirations.GetAspiration(newID);
			
			//Get the Type Text (e.g. the target's name), and Rewards
			string typeText = newAsp.GetTypeText();
			string rewards = "\n[FF0000]REWARDS:[FFFFFF]\n";
			rewards += GameMain.Instance.thePlayer.DisplayRewardText(aspiration.Rewards);
			
			//We need to ensure aspiration order is being kept
			int NewAspIndex = GameMain.Instance.thePlayer.GetAspirationIndex(newAsp.ID);
            
			//Regen the display
			RefreshDisplay();
			
			GameMain.Instance.thePlayer.SpendKarmaCreds(cost, "Replaced Aspiration");
			// The label and button below read AspirationReplaceCost again, after the spend and
			// after this counter is incremented.
			GameMain.Instance.thePlayer.AspirationsReplaced++;
			
			GameObject panel = GameObject.Find("Aspiration Window");
			Transform oldPic = panel.transform.Find("NPCProfile").FindChild("ProfilePicContents");
			if (oldPic)
				Destroy(oldPic.gameObject);
			
			UILabel[] labels = panel.GetComponentsInChildren<UILabel>();
			for (int i = 0; i < labels.Length; i++)
			{
				if (labels[i].name == "BodyText")
				{
					labels[i].text = aspiration.DescriptionText + " " + typeText;
					labels[i].text += "\n\n" + rewards;
					labels[i].text = labels[i].text.ToUpper();
				}
				else if (labels[i].name == "AspirationTitleLabel")
				{
					labels[i].text = ("NEW ASPIRATION: Aspiration #" + (NewAspIndex + 1)).ToUpper();
					labels[i].text += ": " + aspiration.Title.ToUpper();
				}
				else if (labels[i].name == "ReplaceLabel")
				{
					labels[i].text = "REPLACE (" + GameMain.Instance.thePlayer.AspirationReplaceCost() + " KARMACREDS)";
				}
			}
			
			UIButton[] buttons = panel.GetComponentsInChildren<UIButton>();
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].name == "ReplaceButton")
				{

					if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(GameMain.Instance.thePlayer.AspirationReplaceCost(), false))
					{
						// onClick is assigned, not added to, so repeated replacements do not stack
						// handlers; if the player can no longer afford the cost, the button is
						// disabled instead.
						UIEventListener.Get(buttons[i].gameObject).onClick = RegenAspiration;
					}
					else
					{
						buttons[i].isEnabled = false;
						buttons[i].UpdateColor(false, true);
					}
				}
			}
			
			if (aspiration.Type == "NPC" || aspiration.SpecialType == "NPC")
			{
				NPC npc = GameMain.Instance.npcs.GetNPC(newAsp.Target);
				
				Transform bPortrait = panel.transform.FindChild("NPCProfile");
				GUIProfilePicture portrait = bPortrait.GetComponent<GUIProfilePicture>();
				portrait.character = npc;
				portrait.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
			}
			
			// Keeps showingBig on the new aspiration so later replacements and ShowNextBig start
			// from it.
			showingBig = NewAspIndex;
			ShowMiniAspiration(NewAspIndex);
			#endregion
        }
        
	}
}
