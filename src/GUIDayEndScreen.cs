/*
 * Builds and runs the end-of-day summary screen. StartScreen wipes from the main camera to this
 * screen's camera. It then fills a scrolling table with one row per daily adjustment, followed by
 * rows for Spacebook charisma progress, romance status, friend jealousy and owned-item effects,
 * and finally wires the end button. CloseScreen is reached only through that button: it pays out
 * any charisma earned, wipes back to the normal UI and calls GameMain.EndDay. The inprogress flag
 * is shared with TickWheel, which spins the decorative wheel until the screen closes, and
 * addedCharisma carries the friend check from StartScreen to CloseScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIDayEndScreen : MonoBehaviour
{
	public UIRoot EndDayUI;

	public Camera endDay2DCam;

	public UISlider DecorativeWheel;

	public UILabel TopMiddleTitleText;

	public UILabel TopMiddleText;

	public UILabel DockingText;

	public UILabel PSAText;

	public UILabel BreakfastText;

	public UIButton EndButton;

	public UILabel StoryTextDays;

	public UILabel StoryText;

	/// <summary>
	/// True from StartScreen until CloseScreen; TickWheel keeps looping while it is set.
	/// </summary>
	private bool inprogress;

	public BoxCollider rightTextCollider;

	public UIAnchor orthoAnchor;

	public UIImageButton scrollUpButton;

	public UIImageButton scrollDownButton;

	public UIDraggablePanel textPanel;

	public UITable panelTable;

	/// <summary>
	/// Set by StartScreen when enough Spacebook friends have positive strength, and read by
	/// CloseScreen to award charisma XP. It is reset to false on every StartScreen, so an earlier
	/// day's result never carries over.
	/// </summary>
	private bool addedCharisma;

	private void Start()
	{
		// Both buttons scroll the same draggable panel that holds the table rows. Assignment
		// replaces any earlier handler rather than adding one.
		UIEventListener.Get(scrollUpButton.gameObject).onClick = ScrollUp;
		UIEventListener.Get(scrollDownButton.gameObject).onClick = ScrollDown;
	}

	private void ScrollUp(GameObject go)
	{
		textPanel.Scroll(1f);
	}

	private void ScrollDown(GameObject go)
	{
		textPanel.Scroll(-1f);
	}

	/// <summary>
	/// Moves the normal UI onto the Default layer and limits the main camera to that layer (mask 1
	/// is layer 0), so the normal UI stays visible while the wipe blends from the main camera to
	/// this screen's camera. Only after the wipe ends is the normal UI deactivated.
	/// </summary>
	private IEnumerator ShowScreen()
	{
		foreach (UnityEngine.Transform child in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		GameMain.Instance.mainCam.cullingMask = 1;
		NGUITools.SetActive(EndDayUI.gameObject, true);
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, endDay2DCam, 0.4f, GameMain.Instance.meshes));
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
	}

	/// <summary>
	/// Instantiates a fresh row from the Resources prefab under the table and uppercases its text.
	/// Rows are only laid out when StartScreen calls Reposition at the end.
	/// </summary>
	private void AddTextItem(string texttoadd)
	{
		GameObject textItem = Resources.Load("Panels/TimePassing/TimePassingTextItem") as GameObject;
		textItem = NGUITools.AddChild(panelTable.gameObject, textItem);
		textItem.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
	}

	/// <summary>
	/// Like AddTextItem, but with the NPC row prefab, whose profile picture is bound to the given
	/// NPC and drawn at small-medium size.
	/// </summary>
	private void AddNPCItem(NPC npc, string texttoadd)
	{
		GameObject npcItem = Resources.Load("Panels/TimePassing/TimePassingNPCItem") as GameObject;
		npcItem = NGUITools.AddChild(panelTable.gameObject, npcItem);
		npcItem.GetComponentInChildren<UILabel>().text = texttoadd.ToUpper();
		npcItem.GetComponentInChildren<GUIProfilePicture>().character = npc;
		npcItem.GetComponentInChildren<GUIProfilePicture>().DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
	}

	public IEnumerator StartScreen()
	{
		StartCoroutine(GameMain.Instance.FadeOutBackgroundMusic());
		inprogress = true;
		// Started by name so that CloseScreen can stop it with StopCoroutine using the same name.
		StartCoroutine("TickWheel");
		StartCoroutine(ShowScreen());
		// Removes rows left from an earlier day before any new ones are added.
		panelTable.Clear();
		yield return new WaitForFixedUpdate();
		PSAText.text = GameMain.Instance.flavour.GetPSA().ToUpper();
		DockingText.text = GameMain.Instance.flavour.GetDockingShip().ToUpper();
		// The story countdown shows only in story mode after the story has been triggered.
		// Otherwise both story labels are blanked so old text does not remain.
		if (GameMain.Instance.theStation.isStoryMode && GameMain.Instance.theStation.triggeredStory)
		{
			StoryText.text = "COMPUTER UPDATE: FOR HEALTH & SAFETY REASONS, IT IS SUGGESTED THAT EMPLOYEES BOOK ANNUAL LEAVE IN APPROX:" + "\n\n\n" + "MANAGEMENT UPDATE: NON-SENIOR EMPLOYEES ARE REMINDED THAT NO FURTHER ANNUAL LEAVE IS AVAILABLE FOR THE FORSEEABLE FUTURE.";
			StoryTextDays.text = GameMain.Instance.theStation.DaysTillTheEnd + " DAYS";
			if (!GameMain.Instance.theStation.triggeredFirstPostStorySleep)
			{
				GameMain.Instance.storyWatcher.TriggerFirstPostStorySleep();
			}
		}
		else
		{
			StoryText.text = string.Empty;
			StoryTextDays.text = string.Empty;
		}
		// endOfDay plays once, while showedEndDayStoryMessage is still false, and then sets it to
		// true. Once it is true, timeForSleep plays.
		if (GameMain.Instance.theStation.isStoryMode && GameMain.Instance.theStation.triggeredStory && !GameMain.Instance.theStation.showedEndDayStoryMessage)
		{
			GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.endOfDay);
			GameMain.Instance.theStation.showedEndDayStoryMessage = true;
		}
		else
		{
			GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.timeForSleep);
		}
		// Sorting by TypeField keeps adjustments of the same kind together, for example all
		// Attribute rows before all Skill rows. Entries whose TypeField matches none of the cases
		// below add no row.
		var SortedList = (from o in GameMain.Instance.thePlayer.myDailyAdjustments
			orderby o.TypeField
			select o).ToList();
		foreach (Adjustment adj in SortedList)
		{
			if (adj.TypeField == "Attribute")
			{
				AddTextItem("[CC99FF]" + CharacterSupportMethods.GetAttributeName(adj.TypeID) + ":[FFFFFF] " + adj.Value.ToString("n0"));
				continue;
			}
			if (adj.TypeField == "Skill")
			{
				AddTextItem("[FF6600]SKILL: " + GameMain.Instance.skills.SkillName(adj.TypeID) + ":[FFFFFF] " + adj.Value.ToString("n0"));
				continue;
			}
			if (adj.TypeField == "Relationship")
			{
				NPC npc = GameMain.Instance.npcs.GetNPC(adj.TypeID);
				string texttoadd = string.Empty;
				// A value of exactly zero takes the red minus branch. The boss test comes first,
				// so a boss who is also listed among the job's workers is tagged only as BOSS.
				if (adj.Value > 0.0)
				{
					texttoadd = texttoadd + "[00FF00]++" + adj.Value.ToString("n0") + " [FF0066]with " + npc.GetFullName() + "[FFFFFF]";
				}
				else
				{
					texttoadd = texttoadd + "[FF0000]-" + adj.Value.ToString("n0") + " [FF0066]with " + npc.GetFullName() + "[FFFFFF]";
				}
				if (GameMain.Instance.thePlayer.myJob.BossID() == adj.TypeID)
				{
					texttoadd += "[FFFF00] (BOSS)[FFFFFF]";
				}
				else if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(adj.TypeID))
				{
					texttoadd += "[FFFF00] (COWORKER)[FFFFFF]";
				}
				// The second line describes the NPC by their strongest attribute and that
				// attribute's current value.
				Character.VariableAttribIndex strongestAttribute = npc.GetStrongestAttribute();
				texttoadd = texttoadd + "\n" + npc.FirstName + npc.feelingString + CharacterSupportMethods.GetAttributeDescriptionText(strongestAttribute, npc.getAttributeValue(strongestAttribute)) + ".[FFFFFF]";
				AddNPCItem(npc, texttoadd);
				continue;
			}
			if (adj.TypeField == "Job")
			{
				AddTextItem("[00FF00]Job XP: " + GameMain.Instance.jobs.getJob(adj.TypeID).Name + ":[FFFFFF] " + adj.Value.ToString("n0"));
				continue;
			}
			if (adj.TypeField == "Interest")
			{
				AddTextItem("[FF6600]INTEREST: " + GameMain.Instance.interests.getInterest(adj.TypeID).Name + ":[FFFFFF]++");
				continue;
			}
			if (adj.TypeField == "KarmaCreds")
			{
				AddTextItem("KarmaCreds: " + adj.Value.ToString("n0"));
				continue;
			}
			if (adj.TypeField == "Charisma")
			{
				AddTextItem("[CC99FF]Charisma:[FFFFFF] " + adj.Value.ToString("n0"));
				continue;
			}
			if (adj.TypeField == "Jealousy")
			{
				NPC npc = GameMain.Instance.npcs.GetNPC(adj.TypeID);
				AddNPCItem(npc, "[FF0066]" + npc.GetFullName() + " is feeling jealous.");
				continue;
			}
		}
		// Counts Spacebook friendships of ID 0 whose strength is above zero; friends at zero or
		// below do not count.
		List<Relationship> SBFriends = GameMain.Instance.relationships.getSpacebookFriendshipsFor(0);
		int count = 0;
		for (int i = 0; i < SBFriends.Count; i++)
		{
			if (SBFriends[i].Strength > 0.0)
			{
				count++;
			}
		}
		// Example: TotalRank 2 gives reqNo (2 + 1) * 2 = 6, so at least 6 friends with positive
		// strength earn the bonus that CloseScreen pays out.
		int reqNo = (GameMain.Instance.thePlayer.TotalRank + 1) * 2;
		addedCharisma = false;
		if (count >= reqNo)
		{
			addedCharisma = true;
			AddTextItem("AT LEAST " + reqNo + " SPACEBOOK FRIENDS DON'T HATE YOU. YOU GAIN CHARISMA!");
		}
		else
		{
			AddTextItem("YOU NEED " + reqNo + " SPACEBOOK FRIENDS TO LIKE YOU, TO GAIN CHARISMA.");
		}
		AddTextItem(GameMain.Instance.thePlayer.CheckRomanticPartnerStatus());
		// Only Spacebook friends with strength above 30 are checked. A friend the player neither
		// met today nor liked today gains 2 jealousy, while one who was met or liked has their
		// jealousy reset.
		foreach (NPC npc in GameMain.Instance.npcs.NPCs)
		{
			if (!GameMain.Instance.relationships.GetSpacebookFriendIDsFor(0).Contains(npc.ID))
			{
				continue;
			}
			Relationship rel = GameMain.Instance.relationships.GetRelationship(0, npc.ID);
			if (!(rel.Strength > 30.0))
			{
				continue;
			}
			bool seenFriendToday = false;
			foreach (CharacterSeenToday cst in GameMain.Instance.thePlayer.peopleSeenToday)
			{
				if (cst.ID == npc.ID)
				{
					seenFriendToday = true;
				}
			}
			foreach (int likedID in GameMain.Instance.thePlayer.LikesGivenToday)
			{
				if (likedID == npc.ID)
				{
					seenFriendToday = true;
				}
			}
			// IncreaseJealousy returns whether the friend is now neglected. That result picks the
			// stronger or milder message and its matching contextual tutorial step, each shown
			// only while its tutorial flag is still false.
			if (!seenFriendToday)
			{
				bool neglected = rel.IncreaseJealousy(2, npc.ID);
				if (neglected)
				{
					AddNPCItem(npc, "YOU HAVEN'T INTERACTED WITH " + npc.GetFullName().ToUpper() + ". THEY BEGIN TO RESENT THIS.");
					if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.npcsJealous)
					{
						GameMain.Instance.tutorialController.ShowStep_npcsJealous();
					}
				}
				else
				{
					AddNPCItem(npc, "YOU HAVEN'T INTERACTED WITH " + npc.GetFullName().ToUpper() + ". THEY FEEL A BIT JEALOUS.");
					if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.npcsJealousWarning)
					{
						GameMain.Instance.tutorialController.ShowStep_npcsJealousWarning();
					}
				}
			}
			else
			{
				rel.ResetJealousy();
			}
		}
		// The daily shop rewards are run while building this row, and the text they return is
		// appended to it.
		AddTextItem("OWNED ITEM EFFECTS: " + GameMain.Instance.thePlayer.DoDailySHOPRewards());
		BreakfastText.text = GameMain.Instance.flavour.GetFood().ToUpper();
		// The end button is wired only after every row has been added, and Reposition then lays
		// out the table once with all rows in place.
		UIEventListener.Get(EndButton.gameObject).onClick = CloseScreen;
		panelTable.Reposition();
	}

	/// <summary>
	/// Order matters here: the wheel stops and the transition starts before GameMain.EndDay runs.
	/// Charisma XP uses the current CharismaRank, so rank 1 gives 4 * (1 + 1) = 8 XP.
	/// </summary>
	private void CloseScreen(GameObject go)
	{
		inprogress = false;
		BreakfastText.text = string.Empty;
		StopCoroutine("TickWheel");
		UnityEngine.Object.Destroy(GameObject.Find("Done"));
		StartCoroutine(BackToMain());
		if (addedCharisma)
		{
			GameMain.Instance.thePlayer.AddCharismaXP(4 * (GameMain.Instance.thePlayer.CharismaRank + 1), "Daily positive Spacebook friendships bonus.");
		}
		GameMain.Instance.aspirationsMgr.RefreshDisplay();
		GameMain.Instance.theSpacebookGUI.ShowSpacebookFeed();
		GameMain.Instance.theSpacebookGUI.list.Reposition();
		GameMain.Instance.starfield.ScrollBackground();
		GameMain.Instance.EndDay();
		StartCoroutine(GameMain.Instance.FadeBackToBackgroundMusic());
	}

	/// <summary>
	/// Reverses ShowScreen. This screen's UI moves to Default and its camera shows only that layer,
	/// while the normal UI is reactivated on the GUI layer for the main camera. After the wipe, the
	/// end-day UI returns to the DayEnd layer and is hidden, and its camera again shows only that
	/// layer, ready for the next day.
	/// </summary>
	private IEnumerator BackToMain()
	{
		foreach (UnityEngine.Transform child in EndDayUI.gameObject.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		endDay2DCam.cullingMask = 1;
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, true);
		foreach (UnityEngine.Transform child in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		GameMain.Instance.mainCam.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(endDay2DCam, GameMain.Instance.mainCam, 0.8f, GameMain.Instance.meshes));
		NGUITools.SetActive(endDay2DCam.gameObject, true);
		foreach (UnityEngine.Transform child in EndDayUI.gameObject.GetComponentsInChildren<UnityEngine.Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("DayEnd");
		}
		NGUITools.SetActive(EndDayUI.gameObject, false);
		endDay2DCam.cullingMask = 1 << LayerMask.NameToLayer("DayEnd");
	}

	/// <summary>
	/// Steps the slider by 0.01 every 0.01 s and wraps to 0 once it reaches 1, so one turn takes
	/// about 100 steps. Because it is a do-while, it runs at least one step even if inprogress is
	/// already false.
	/// </summary>
	private IEnumerator TickWheel()
	{
		do
		{
			if (DecorativeWheel.sliderValue < 1f)
			{
				DecorativeWheel.sliderValue += 0.01f;
			}
			else
			{
				DecorativeWheel.sliderValue = 0f;
			}
			yield return new WaitForSeconds(0.01f);
		}
		while (inprogress);
	}
}
