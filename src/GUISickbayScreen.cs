/*
 * Runs the sickbay screen. StartScreen wipes to this screen, applies the sickbay penalties and
 * fee, and builds one uppercased report string for TeletypeText. TeletypeText only arms state;
 * Update then reveals the report over time and, once it is complete, stops the sound and enables
 * the end button. CloseScreen clears the animation flag, wipes back to the normal UI and calls
 * GameMain.EndDay.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUISickbayScreen : MonoBehaviour
{
	private AudioSource teletype;

	/// <summary>
	/// Together with triggeredTeleType, deltaTime and noOfTimesAdded, this forms the typing state
	/// that TeletypeText sets and Update advances.
	/// </summary>
	private bool finishedTeleType;

	private bool triggeredTeleType;

	private float deltaTime;

	public UIRoot sickBayUI;

	public Camera sickBay2DCam;

	public UILabel DockingText;

	public UILabel PSAText;

	public UILabel LunchText;

	public UILabel GalaxyText;

	public UIButton EndButton;

	public UITexture aniTexture;

	private bool inprogress;

	/// <summary>
	/// Counts the color tags skipped so far; each one adds 8 to the visible length.
	/// </summary>
	private int noOfTimesAdded;

	private string teleTypeTextString = string.Empty;

	private void Start()
	{
	}

	private IEnumerator ShowScreen()
	{
		UnityEngine.Transform[] normalUIChildren = GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<UnityEngine.Transform>();
		foreach (UnityEngine.Transform child in normalUIChildren)
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		GameMain.Instance.mainCam.cullingMask = 1;
		NGUITools.SetActive(sickBayUI.gameObject, true);
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, sickBay2DCam, 0.5f, GameMain.Instance.meshes));
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
	}

	public void StartScreen()
	{
		inprogress = true;
		StartCoroutine(ShowScreen());
		StartCoroutine(AnimateTexture());
		string text = string.Empty;
		GalaxyText.text = string.Empty;
		LunchText.text = GameMain.Instance.flavour.GetFood().ToUpper();
		PSAText.text = GameMain.Instance.flavour.GetPSA().ToUpper();
		DockingText.text = GameMain.Instance.flavour.GetDockingShip().ToUpper();
		// Example: Health 50 gives tenthOfHealth 5 and adjValue -60 - 5 - 50 = -115. The
		// adjustment is always larger than the current health by 60 plus 10%.
		int tenthOfHealth = Convert.ToInt32(GameMain.Instance.thePlayer.Health * 0.1);
		// Convert.ToInt32 rounds halves to even, so Health 45 gives 4.5 → 4 and adjValue -60 - 4 -
		// 45 = -109.
		int adjValue = -60 - tenthOfHealth - GameMain.Instance.thePlayer.Health;
		GameMain.Instance.thePlayer.HasEatenLately = true;
		GameMain.Instance.thePlayer.DaysSinceLastEaten = 1;
		text += "[FF0000]SICKBAY OUTCOMES:[FFFFFF]\n";
		GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Health, adjValue, "Sickbay.");
		// Happiness below -50 receives the same adjustment value as health.
		if (GameMain.Instance.thePlayer.Happiness < -50)
		{
			GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, adjValue, "Sickbay.");
		}
		// DayOfWeek 0 is Sunday and 6 is Saturday, so the -10 boss strength penalty applies only
		// on weekdays.
		if (Convert.ToInt32(GameMain.Instance.theStation.stationTime.DayOfWeek) != 0 && Convert.ToInt32(GameMain.Instance.theStation.stationTime.DayOfWeek) != 6)
		{
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, GameMain.Instance.thePlayer.myJob.BossID());
			text = text + "Your boss frowns upon your absence.\n" + relationship.AdjustStrength(-10.0, "Skipped work due to sickness", 0, true);
			text += "\n";
		}
		// Unlike the day-end screen, only Attribute, Skill and Relationship adjustments are listed
		// here, and they are not sorted.
		foreach (Adjustment myDailyAdjustment in GameMain.Instance.thePlayer.myDailyAdjustments)
		{
			if (myDailyAdjustment.TypeField == "Attribute")
			{
				text = text + CharacterSupportMethods.GetAttributeName(myDailyAdjustment.TypeID) + ": " + myDailyAdjustment.Value.ToString("n0") + "\n";
			}
			else if (myDailyAdjustment.TypeField == "Skill")
			{
				text = text + GameMain.Instance.skills.SkillName(myDailyAdjustment.TypeID) + ": " + myDailyAdjustment.Value.ToString("n0") + "\n";
			}
			else if (myDailyAdjustment.TypeField == "Relationship")
			{
				text = text + "Relationship with " + GameMain.Instance.npcs.GetNPC(myDailyAdjustment.TypeID).GetFullName() + ": " + myDailyAdjustment.Value.ToString("n0");
				if (GameMain.Instance.thePlayer.myJob.BossID() == myDailyAdjustment.TypeID)
				{
					text += " (BOSS)";
				}
				else if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(myDailyAdjustment.TypeID))
				{
					text += " (COWORKER)";
				}
				text += "\n";
			}
		}
		// Half of the player's wealth is requested, truncated by the int cast (75 gives 37). The
		// fee line is added only if SpendKarmaCreds reports more than 0.
		int amountCharged = GameMain.Instance.thePlayer.SpendKarmaCreds((int)(GameMain.Instance.thePlayer.WealthKarmaCreds * 0.5), "Sickbay");
		text = text + "THE HOLODOCTOR ALSO PRESCRIBES A DELICIOUS, HOT, AND MANDATORY MEAL OF " + GameMain.Instance.flavour.GetFood().ToUpper() + ".\n";
		if (amountCharged > 0)
		{
			text = text + "\n ...THE HOLODOCTOR CHARGES YOU " + amountCharged + " KARMACREDS FOR THE TROUBLE.";
		}
		text = text.ToUpper();
		UIEventListener.Get(EndButton.gameObject).onClick = CloseScreen;
		// Stays disabled until Update sees that typing has finished.
		EndButton.isEnabled = false;
		TeletypeText(text);
	}

	/// <summary>
	/// Cycles through frames 1 to 4, one per second, while inprogress is true.
	/// </summary>
	private IEnumerator AnimateTexture()
	{
		int frame = 1;
		do
		{
			aniTexture.mainTexture = Resources.Load("Animations/Sickbay/animation11Frame" + frame) as Texture2D;
			if (frame < 4)
			{
				frame++;
			}
			else
			{
				frame = 1;
			}
			yield return new WaitForSeconds(1f);
		}
		while (inprogress);
	}

	/// <summary>
	/// Only sets state; the typing itself happens in Update. The trailing newline guarantees the
	/// string is at least one character long.
	/// </summary>
	private void TeletypeText(string text)
	{
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
		}
		else
		{
			teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
		}
		teletype.Play();
		teleTypeTextString = text + "\n";
		triggeredTeleType = true;
		deltaTime = 0f;
		noOfTimesAdded = 0;
	}

	private void Update()
	{
		if (triggeredTeleType)
		{
			deltaTime += Time.deltaTime;
			// Visible length is elapsed time divided by Utility.teletypeDelay, plus 8 for each
			// skipped tag. When the next character opens a tag such as [FF0000], which is 8
			// characters long, the whole tag is skipped so partial markup never shows. For
			// example, the report's opening tag moves visibleLength from 0 to 8.
			int visibleLength = (int)Mathf.Floor(deltaTime / Utility.teletypeDelay) + noOfTimesAdded * 8;
			if (visibleLength < teleTypeTextString.Length)
			{
				if (teleTypeTextString[visibleLength] == '[')
				{
					visibleLength += 8;
					noOfTimesAdded++;
				}
				GalaxyText.text = teleTypeTextString.Substring(0, visibleLength);
			}
			else
			{
				// Once the count passes the end, the full string is shown and the finished flag is
				// left for the next frame's branch. That branch stops the sound and enables the
				// button.
				if (GalaxyText.text.Length < teleTypeTextString.Length)
				{
					GalaxyText.text = teleTypeTextString;
				}
				finishedTeleType = true;
				triggeredTeleType = false;
			}
		}
		else if (finishedTeleType)
		{
			finishedTeleType = false;
			teletype.Stop();
			EndButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Clearing inprogress ends AnimateTexture's loop after its current wait, and the transition
	/// back starts before GameMain.EndDay runs.
	/// </summary>
	private void CloseScreen(GameObject go)
	{
		EndButton.isEnabled = false;
		inprogress = false;
		StopCoroutine("AnimateTexture");
		UnityEngine.Object.Destroy(GameObject.Find("Done"));
		LunchText.text = string.Empty;
		StartCoroutine(BackToMain());
		GameMain.Instance.aspirationsMgr.RefreshDisplay();
		GameMain.Instance.theSpacebookGUI.ShowSpacebookFeed();
		GameMain.Instance.theSpacebookGUI.list.Reposition();
		GameMain.Instance.starfield.ScrollBackground();
		GameMain.Instance.EndDay();
	}

	/// <summary>
	/// Repeats ShowScreen's layer and camera swap in reverse, then restores this screen's UI to the
	/// DayEnd layer and hides it after the wipe.
	/// </summary>
	private IEnumerator BackToMain()
	{
		UnityEngine.Transform[] sickBayUIChildren = sickBayUI.gameObject.GetComponentsInChildren<UnityEngine.Transform>();
		foreach (UnityEngine.Transform child in sickBayUIChildren)
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		sickBay2DCam.cullingMask = 1;
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, true);
		UnityEngine.Transform[] normalUIChildren = GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<UnityEngine.Transform>();
		foreach (UnityEngine.Transform child in normalUIChildren)
		{
			child.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		GameMain.Instance.mainCam.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(sickBay2DCam, GameMain.Instance.mainCam, 0.5f, GameMain.Instance.meshes));
		NGUITools.SetActive(sickBay2DCam.gameObject, true);
		UnityEngine.Transform[] sickBayUIChildrenAfterWipe = sickBayUI.gameObject.GetComponentsInChildren<UnityEngine.Transform>();
		foreach (UnityEngine.Transform child in sickBayUIChildrenAfterWipe)
		{
			child.gameObject.layer = LayerMask.NameToLayer("DayEnd");
		}
		NGUITools.SetActive(sickBayUI.gameObject, false);
		sickBay2DCam.cullingMask = 1 << LayerMask.NameToLayer("DayEnd");
	}
}
