/*
 * Runs a randomized away-mission cutscene: SetupScreenAndAwayMission builds a new AwayMission,
 * randomly tints and places the scenery, fills the avatars and wires the end button, then starts a
 * coroutine chain ShowScreen, ContinueScreen, DoOutcomes. DoOutcomes either finishes through
 * WhatHappensNext or waits for a click on SelectDeath, which resumes through
 * SelectDeathEnumerator. The death counts, the chooseDeath flag, the list of real victims, the
 * kept friend and the cumulative death text live in fields shared across these coroutines. The end
 * button then runs CloseScreen or CloseScreenDeath, which stop the chain and apply rewards or end
 * the game. Start must run before setup, because setup samples the palettes it loads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// GUI class for displaying away missions.
/// </summary>
public class GUIAwayMissionScreen : MonoBehaviour
{
	/// <summary>
	/// The members are concatenated by name into "AwayMissions/" resource paths. ROCK_SHRUBS_COUNT
	/// is the exclusive upper bound for the random pick, so any new decoration must be declared
	/// before it.
	/// </summary>
	public enum RocksShrubs 
	{
		rock1,
		rock2,
		rock3,
		rock4,
		shrub1,
		ROCK_SHRUBS_COUNT
	}
	
	// Whole screen UI
	public UIRoot awayMissionScreenUI;
	/// <summary>
	/// Parent under which DoOutcomes spawns the tutorial arrow when the player must choose a
	/// victim.
	/// </summary>
	public GameObject awayContentGO;
	
	/// <summary>
	/// Target camera of the opening wipe and source camera of the closing wipe. BackToMain switches
	/// its culling mask between Default and TimePassing.
	/// </summary>
	public Camera awayMissionScreen2DCam;
	/// <summary>
	/// Disabled while the sequence plays and re-enabled at the end of WhatHappensNext. Setup picks
	/// its click handler.
	/// </summary>
	public UIButton EndButton;
	/// <summary>
	/// Teletype output. TeletypeText uses this label's current length as its cursor into the target
	/// string, so the label must be cleared or must already hold a prefix of the next text.
	/// </summary>
	public UILabel GalaxyText;

	public UILabel PlanetName;
	
	public UILabel EndButtonLabel;
	
	/// <summary>
	/// The loaded avatar is placed under this object. KillPlayer and WhatHappensNext read its first
	/// child as the avatar to tint and make sad.
	/// </summary>
	public GameObject playerAvatar;
	/// <summary>
	/// Filled from mission.newNPCs by position. FakeKillChar maps team 1 index i to element i-1,
	/// because team 1 index 0 is the player.
	/// </summary>
	public HumanAvatarBehaviour[] redshirtAvatars;
	public UILabel[] redshirtNames;
	
	/// <summary>
	/// Each scenery texture is given a random palette tint in setup. Some are swapped for the
	/// transparent texture to hide them.
	/// </summary>
	public UITexture ground;
	public UITexture sky;
	public UITexture mountains;
	public UITexture mountainMist;
	public UITexture moon;
	public UITexture rockShrub1;
	public UITexture rockShrub2;
	public UITexture rockShrub3;
	public UITexture rockShrub4;
	
	/// <summary>
	/// Tree1 and Tree2 are parents; setup adds a tree prefab under each one only when the random
	/// roll allows it.
	/// </summary>
	public GameObject Tree1;
	public UITexture Tree1Leaves;
	public UITexture Tree1Bark;
	
	public GameObject Tree2;
	public UITexture Tree2Leaves;
	public UITexture Tree2Bark;
	
	
	
	
	/// <summary>
	/// Palettes loaded in Start. Their pixels are sampled at random coordinates to tint the
	/// scenery, sky, moon and trees.
	/// </summary>
	Texture2D mainPalette;
	Texture2D groundPalette;
	/// <summary>
	/// Texture assigned in place of a scenery image to hide that element without disabling its
	/// object.
	/// </summary>
	Texture transparent;
	
	/// <summary>
	/// A fresh instance is created on each setup. team1 and team2 index the profile picture and
	/// name arrays in parallel.
	/// </summary>
	protected AwayMission mission;
	
	// array of labels
	public UILabel[] awayTeam1Names;
	/// <summary>
	/// Parallel to awayTeam2pics and indexed by the team 2 index. Dead members get a "[FF0000]"
	/// colour tag prefixed.
	/// </summary>
	public UILabel[] awayTeam2Names;
	
	/// <summary>
	/// Each array needs at least as many entries as its team. CloseScreen walks the full arrays,
	/// not the team counts.
	/// </summary>
	public GUIProfilePicture[] awayTeam1pics;	
	public GUIProfilePicture[] awayTeam2pics;
	
	/// <summary>
	/// FakeKillChar and KillPlayer pick a random element. SelectDeath always plays the first one.
	/// </summary>
	public AudioClip[] zaps;
	
	/// <summary>
	/// Both sources are found by object name in ShowScreen and stopped by either close handler.
	/// </summary>
	protected AudioSource awayMissionMusic; 
	protected AudioSource awayMissionBGFX;
	
	/// <summary>
	/// Cumulative death log. Each kill appends a line and re-teletypes the whole log. Because
	/// GalaxyText already holds the earlier lines, only the new line is typed.
	/// </summary>
	protected string totalDeathsText = string.Empty;
	
	/// <summary>
	/// Set when setup gets killPlayer. It makes ContinueScreen use entry 0, and makes DoOutcomes
	/// force three team 1 deaths, no team 2 deaths, and the player's death.
	/// </summary>
	protected bool isDeathMission;
	
	/// <summary>
	/// A surviving team 1 member picked in DoOutcomes. WhatHappensNext may replace it with a newly
	/// created NPC, and CloseScreen sends that character a friend request.
	/// </summary>
	private Character keepFriend;
	/// <summary>
	/// Both counts are set in DoOutcomes. CloseScreen reuses them to compute the happiness cost and
	/// the mission pay.
	/// </summary>
	private int team1DeathCount;
	private int team2DeathCount;
	
	/// <summary>
	/// Team 2 victims found in the NPC registry. Only these are actually removed in
	/// WhatHappensNext; the others are only shown as dead.
	/// </summary>
	private List<Character> gonnaDieRealChars;
	/// <summary>
	/// Team 2 indices still alive after the automatic kills. The selection handlers are attached to
	/// exactly these.
	/// </summary>
	private List<int> team2indices;
	/// <summary>
	/// True while the player must pick a victim. SelectDeath clears it, so later clicks only remove
	/// the arrow.
	/// </summary>
	private bool chooseDeath;
	
	void Start()
	{
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		groundPalette = Resources.Load("Avatars/AvatarColors/haircolours") as Texture2D;
		transparent = Resources.Load("transparent") as Texture;
	}
	
	/// <summary>
	/// Entry point. Everything random about the scene is rolled here, then ShowScreen is started
	/// without waiting.
	/// </summary>
	public void SetupScreenAndAwayMission(bool killPlayer)
	{
		// Setup changes because PO's avatar needs a bigger width than others.
		if(GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Mouseman)// Portly
		{
			playerAvatar.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		else
		{
			playerAvatar.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
		}
		
		// Create ourselves our own avatar object so we can animate ourselves as well!
		GameObject avatar = GameMain.Instance.LoadAvatar(playerAvatar);
		// CloseScreen finds this object by this exact name in order to destroy it.
		avatar.name = "AwayAvatar";
		
		GameMain.Instance.thePlayer.myAvatar.SetNeutral(GameMain.Instance.thePlayer.SpeciesID, avatar);
			
		mission = null;
		mission = new AwayMission();
			
		mission.SetupAwayTeams();
		
		for(int i = 0; i < mission.team1.Count; i++)
		{
			// Members whose ID is 0 get no profile texture load. These loads run alongside the
			// wipe and are not awaited.
			if(mission.team1[i].ID != 0)
			{
				StartCoroutine(mission.team1[i].LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
			}		
		}
		for(int i = 0; i < mission.team2.Count; i++)
		{
			StartCoroutine(mission.team2[i].LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
		}		
			
		// Setup the enviro stuffs.
		int displayMts = UnityEngine.Random.Range(0, 100);
		// Range(0, 100) with ints yields 0 to 99, so "greater than 10" shows the mountains for 89
		// of the 100 values.
		if(displayMts > 10)
		{
			mountains.color = groundPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		}
		else
		{
			mountains.mainTexture = transparent;
		}
		
		ground.color = groundPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		
		int isSpace = UnityEngine.Random.Range(0, 100);
		// 49 of 100 values pick a space background. Range(1, 7) yields 1 to 6, giving paths
		// "Backgrounds/spacebg/1" through "Backgrounds/spacebg/6".
		if(isSpace > 50)
		{
			isSpace = UnityEngine.Random.Range(1, 7);
			int bgNumber = UnityEngine.Random.Range(1, 7);
			sky.mainTexture = Resources.Load("Backgrounds/spacebg/" + bgNumber) as Texture;
		}
		else
		{
			sky.mainTexture = Resources.Load("AwayMissions/sky") as Texture;
		}
		// The tint is applied whichever sky texture was chosen.
		sky.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		
		// It's really tempting to make this a handy function for any GUI texture (and will perhaps have to if it's
		// to be used more elsewhere) but Movie will be deleted at some point so I am refraining for now.
		float scale = UnityEngine.Random.Range(0.4f, 1f);
		// The int overload of Range yields -245 to 414. Only x changes; y and z are kept.
		float xPos = UnityEngine.Random.Range(-245, 415);
		moon.transform.localScale = new Vector3((moon.transform.localScale.x * (scale)), (moon.transform.localScale.y * scale), 1f);
		moon.transform.localPosition = new Vector3(xPos, moon.transform.localPosition.y, moon.transform.localPosition.z);
		moon.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		
		// We are probably going to want a few variations on this theme.
		int hasRockShrubs = UnityEngine.Random.Range(0, 100);
		// Rock slots one to three appear for 84 of 100 rolls. Slot four uses "greater than 25", so
		// it appears for 74 of 100.
		if(hasRockShrubs > 15)
		{
			// Range(0, 5) yields 0 to 4, so each of the five members can be chosen. For example,
			// value 2 gives rock3, which loads "AwayMissions/rock3".
			RocksShrubs rs = (RocksShrubs)UnityEngine.Random.Range(0, (int)(RocksShrubs.ROCK_SHRUBS_COUNT));
			rockShrub1.mainTexture = Resources.Load("AwayMissions/" + rs ) as Texture;
			rockShrub1.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		}
		else
		{
			rockShrub1.mainTexture = transparent;
		}
		
		hasRockShrubs = UnityEngine.Random.Range(0, 100);
		if(hasRockShrubs > 15)
		{
			RocksShrubs rs = (RocksShrubs)UnityEngine.Random.Range(0, (int)(RocksShrubs.ROCK_SHRUBS_COUNT));
			rockShrub2.mainTexture = Resources.Load("AwayMissions/" + rs ) as Texture;
			rockShrub2.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		}
		else
		{
			rockShrub2.mainTexture = transparent;
		}
		
		hasRockShrubs = UnityEngine.Random.Range(0, 100);
		if(hasRockShrubs > 15)
		{
			RocksShrubs rs = (RocksShrubs)UnityEngine.Random.Range(0, (int)(RocksShrubs.ROCK_SHRUBS_COUNT));
			rockShrub3.mainTexture = Resources.Load("AwayMissions/" + rs ) as Texture;
			rockShrub3.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		}
		else
		{
			rockShrub3.mainTexture = transparent;		
		}
		
		hasRockShrubs = UnityEngine.Random.Range(0, 100);
		if(hasRockShrubs > 25)
		{
			RocksShrubs rs = (RocksShrubs)UnityEngine.Random.Range(0, (int)(RocksShrubs.ROCK_SHRUBS_COUNT));
			rockShrub4.mainTexture = Resources.Load("AwayMissions/" + rs ) as Texture;
			rockShrub4.color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		}
		else
		{
			rockShrub4.mainTexture = transparent;		
		}
		
		int areTreesPresent1 = UnityEngine.Random.Range(0, 100);
		if(areTreesPresent1 > 50)
		{
			GameObject tree1 = (GameObject)Resources.Load("AwayMissions/Tree1");
			// NGUITools.AddChild instantiates the prefab under the Tree1 holder. Its UITexture
			// children are then matched by object name.
			tree1 = NGUITools.AddChild(Tree1.gameObject, tree1);
			UITexture[] items = tree1.GetComponentsInChildren<UITexture>();
			
			
			for(int i = 0; i < items.Length; i++)
			{
				if(items[i].name == "Tree")
				{
					items[i].color = groundPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height)); ;
				}
				else if(items[i].name == "TreeLeaves")
				{
					// Range(0, 50) yields 0 to 49. Values 11 to 49 (39 of 50) tint the leaves;
					// values 0 to 10 hide them.
					if(UnityEngine.Random.Range(0, 50) > 10)
					{
						items[i].color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
					}
					else
					{
						items[i].mainTexture = transparent;					
					}
				}
			}
		}
		
		int areTreesPresent2 = UnityEngine.Random.Range(0, 100);
		if(areTreesPresent2 > 50)
		{
			GameObject tree2 = (GameObject)Resources.Load("AwayMissions/Tree2");
			tree2 = NGUITools.AddChild(Tree2.gameObject, tree2);
			UITexture[] items = tree2.GetComponentsInChildren<UITexture>();
			
			
			for(int i = 0; i < items.Length; i++)
			{
				if(items[i].name == "Tree")
				{
					items[i].color = groundPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height)); ;
				}
				else if(items[i].name == "TreeLeaves")
				{
					if(UnityEngine.Random.Range(0, 50) > 10)
					{
						items[i].color = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
					}
					else
					{
						items[i].mainTexture = transparent;					
					}
				}
			}
		}
		
		// Generate team members.
		// Setup 3 art crew that are just randoms.
		for(int i = 0; i < redshirtAvatars.Length; i++)
		{
			// Relies on newNPCs holding at least as many entries as redshirtAvatars. Each entry's
			// value feeds the avatar and its key supplies the first name.
			redshirtAvatars[i].LoadAvatar(mission.newNPCs.ElementAt(i).Value);
			redshirtAvatars[i].SetMoodHappy();
			
			// Take the first name (as GetFullname adds mr/mrs/dr etc etc) and set it up as a label.
			redshirtNames[i].text = mission.newNPCs.ElementAt(i).Key.FirstName.ToUpper();
		}
		
		// Cleared here so the first TeletypeText call starts typing at index 0.
		GalaxyText.text = string.Empty;
		
		PlanetName.text = GameMain.Instance.flavour.GetOffStationLocation().ToUpper();
		
		// The handler is fixed at setup time. Only a death mission ends through CloseScreenDeath.
		if(killPlayer)
		{
			isDeathMission = true;
			UIEventListener.Get(EndButton.gameObject).onClick = new UIEventListener.VoidDelegate (CloseScreenDeath);
		}
		else
		{
			UIEventListener.Get(EndButton.gameObject).onClick = new UIEventListener.VoidDelegate (CloseScreen);
		}
		
		// Shown while the button stays disabled until WhatHappensNext finishes.
		EndButtonLabel.text = "PROCESSING...";
		
		StartCoroutine(ShowScreen());
	}
	
	IEnumerator ShowScreen()
	{				
		// The normal UI is moved to Default and the main camera mask is set to 1 (layer 0,
		// Default), so the main camera still renders that UI as the source of the wipe.
		foreach(Transform t in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>())
		{
   			t.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		
		// Initial decleration.  Need to turn OFF everything.
		GameMain.Instance.mainCam.cullingMask = 1;
	
		// Turn UI Screen ON.
		NGUITools.SetActive(awayMissionScreenUI.gameObject, true);	
		
		EndButton.isEnabled = false;
		
		// Wipe between spaceview and GUI window here.
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(GameMain.Instance.mainCam, awayMissionScreen2DCam, 0.5f, GameMain.Instance.meshes));
		
		// Turn the main GUI OFF
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, false);
		
		awayMissionMusic = GameObject.Find("AwayMission").GetComponent<AudioSource>();
		awayMissionBGFX = GameObject.Find("AwayMissionBGFX").GetComponent<AudioSource>();
		StartCoroutine(GameMain.Instance.PlayClipFadeBackgroundMusic(awayMissionMusic));
		awayMissionBGFX.Play();
		
		for(int i = 0; i < mission.team1.Count; i++)
		{
			awayTeam1pics[i].character = mission.team1[i];
			awayTeam1pics[i].DrawProfilePicture(GUIProfilePicture.picSizes.Normal, false);
			awayTeam1Names[i].text = mission.team1[i].GetFullName().ToUpper();
			
			// Clicks on profile pictures are disabled here. DoOutcomes later attaches its own
			// click handler to team 2 pictures when a choice is needed.
			awayTeam1pics[i].GetComponentInChildren<GUIProfileManager>().disableClick = true;	
		}
		
		for(int i = 0; i < mission.team2.Count; i++)
		{
			awayTeam2pics[i].character = mission.team2[i];
			// The first three team 2 entries draw with true, and later entries (pets) draw with
			// false.
			if(i < 3)
			{
				awayTeam2pics[i].DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
			}
			else // pets
			{
				awayTeam2pics[i].DrawProfilePicture(GUIProfilePicture.picSizes.Normal, false);			
			}
			
			awayTeam2pics[i].GetComponentInChildren<GUIProfileManager>().disableClick = true;
			awayTeam2Names[i].text = mission.team2[i].GetFullName().ToUpper();
		}
		
		// Waiting here keeps the whole sequence inside one chain that StopAllCoroutines can end.
		yield return StartCoroutine (ContinueScreen());
	}
	
	/// <summary>
	/// Types text into GalaxyText one step every 0.01 s until the label is as long as the text.
	/// Because the do loop indexes text before its check, the text must be longer than what the
	/// label already shows.
	/// </summary>
	IEnumerator TeletypeText(string text)
	{
		AudioSource teletype;
		if(UnityEngine.Random.Range(0,2) == 0)
		{
			teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
		}
		else
		{
			teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
		}
		teletype.Play();
		
		do
		{
			// Escape the [FF6600] text.
			if(text[GalaxyText.text.Length] == '[')
			{
				// find next "]" substitute and then move count forwards.
				int pos = text.IndexOf("]", GalaxyText.text.Length);
				int length = pos - GalaxyText.text.Length;
				
				GalaxyText.text += text.Substring(GalaxyText.text.Length, length);
			}
			else
			{
				GalaxyText.text += text[GalaxyText.text.Length];
			}
		
			Vector2 size =  (GalaxyText.mFont.CalculatePrintedSize(GalaxyText.text, GalaxyText.supportEncoding, GalaxyText.symbolStyle));
			float yPos = size.y * GalaxyText.transform.localScale.y;
			yield return new WaitForSeconds(0.01f);
		}
		while(GalaxyText.text.Length < text.Length);
		teletype.Stop();
		yield return null;
	}
	
	IEnumerator ContinueScreen ()
	{	
		// A death mission always uses entry 0; otherwise the entry is random.
		AwayMissionEntry away_entry;
		if(isDeathMission)
		{
			away_entry = GameMain.Instance.awayMissions.GetItem(0);
		}
		else
		{
			away_entry = GameMain.Instance.awayMissions.GetRandom();
		}
		
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine (TeletypeText(away_entry.EntryText.ToUpper() + "..."));
	
		yield return new WaitForSeconds(1f);
		
		// Cleared between messages so that each TeletypeText call starts its cursor at 0.
		GalaxyText.text = string.Empty;
		// The [ff6600] and [FFFFFF] colour tags are typed whole by TeletypeText's bracket
		// handling.
		string text = "YOUR CURRENT HEALTH IS: " + GameMain.Instance.thePlayer.Health.ToString()+ ". YOU ARE FEELING: [ff6600]" + CharacterSupportMethods.GetAttributeDescriptionText(Character.VariableAttribIndex.Health, GameMain.Instance.thePlayer.Health)  + ".\n" +
					 "[FFFFFF]CALCULATING OUTCOMES...";

		yield return StartCoroutine (TeletypeText(text));
		
		yield return new WaitForSeconds(1f);
		
		GalaxyText.text = string.Empty;

		yield return StartCoroutine (TeletypeText(away_entry.DeathText.ToUpper() + "..."));
		
		yield return new WaitForSeconds(1f);
		
		GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.awayMissionCasualties);

		// Outcomes run only after the voice-over call. DoOutcomes then continues the chain.
		yield return StartCoroutine(DoOutcomes());
	}
	
	IEnumerator DoOutcomes()
	{
		GalaxyText.text = string.Empty;
		int chosenIndex = -1;
		// Determine outcomes.
		team1DeathCount = UnityEngine.Random.Range(1, 4);
		int rnd = UnityEngine.Random.Range(0, 100);
		chooseDeath = false;
		if(rnd >= 50)
		{
			team2DeathCount = UnityEngine.Random.Range(1, 4);
		}
		else if(rnd >= 20 && rnd < 40)
		{
			// chance to choose the death.
			team2DeathCount = 1;
			chooseDeath = true;
		}
		else
		{
			team2DeathCount = 0;
		}
		
		// Applied after the roll, so it overrides every random outcome above.
		if(isDeathMission)
		{
			team1DeathCount = 3;
			team2DeathCount = 0;
			chooseDeath = false;
		}

		gonnaDieRealChars = new List<Character>();
		
		// Populate the indices below - index 0 is the player and can never die.
		List<int> team1indices = new List<int>();
		// Starting at 1 keeps the player out of the candidate list, so random picks can never kill
		// them.
		for(int i=1; i<mission.team1.Count; i++)
		{
			team1indices.Add(i);
		}
		
		// Each pass kills a random remaining index and then removes it, so no one dies twice. Team
		// 1 therefore needs at least team1DeathCount members besides the player (four in total on
		// a death mission). For example, with [1,2,3] and chosenIndex 1, team1[2] dies and the
		// list becomes [1,3].
		for(int i = 0; i < team1DeathCount; i++)
		{
			// At random, over 0 - team1indices.Count, select one to die
			chosenIndex = UnityEngine.Random.Range(0, team1indices.Count);
			Character gonnaDie = mission.team1[team1indices[chosenIndex]];
			Debug.Log("DEBUG: Killing char: " + gonnaDie.FirstName + " index: " + team1indices[chosenIndex]);
			yield return StartCoroutine(FakeKillChar(gonnaDie, team1indices[chosenIndex], true));
			team1indices.RemoveAt(chosenIndex);
		}
		// Both are reset so the team 2 log starts on an empty label instead of appending to the
		// team 1 lines.
		GalaxyText.text = string.Empty;
		totalDeathsText = string.Empty;
		if(isDeathMission)
		{
			yield return StartCoroutine(KillPlayer());
		}
		// Select a friend to keep.
		if(team1indices.Count > 0)
		{
			int keepFriendIndex = UnityEngine.Random.Range(0, team1indices.Count);
			keepFriend = mission.team1[team1indices[keepFriendIndex]];
		}
		
		team2indices = new List<int>();
		// All team 2 members, pets included, are candidates.
		for(int i=0; i<mission.team2.Count; i++)
		{
			team2indices.Add(i);
		}
		
		// The !chooseDeath condition skips the automatic kill when the single team 2 death is left
		// to the player.
		for(int i = 0; i < team2DeathCount && !chooseDeath; i++)
		{
			chosenIndex = UnityEngine.Random.Range(0, team2indices.Count);
			Character gonnaDie = mission.team2[team2indices[chosenIndex]];
			// Only characters known to the NPC registry are queued for real removal.
			if(GameMain.Instance.npcs.GetNPC(gonnaDie.ID) != null)
			{
				gonnaDieRealChars.Add(gonnaDie);
			}
			Debug.Log("DEBUG: Killing char: " + gonnaDie.FirstName + " index: " + team2indices[chosenIndex]);
			yield return StartCoroutine(FakeKillChar(gonnaDie, team2indices[chosenIndex], false));
			team2indices.RemoveAt(chosenIndex);
		}

		yield return new WaitForSeconds(1f);		
	
		// Shows the prompt, then puts a click handler on every surviving team 2 picture. The
		// coroutine ends there, and the sequence resumes only when SelectDeath receives a click.
		if(chooseDeath)
		{
			GalaxyText.text = string.Empty;
			string text = "YOU BARELY ESCAPE, BUT ONLY IF YOU LEAVE A TEAM MEMBER AT THE MERCY OF THE DANGER. WHO WILL IT BE? [00FF00](SELECT SOMEONE FROM TEAM 2)[FFFFFF]";
			yield return StartCoroutine(TeletypeText(text));
			
			// Spawn up the arrow.
			GameObject tutorialArrow = (GameObject)Resources.Load("Panels/Components/TutorialArrow");
    		tutorialArrow = NGUITools.AddChild(awayContentGO, tutorialArrow);
    		tutorialArrow.name = "TutorialArrow";
    		tutorialArrow.transform.localScale = new Vector3(101, 117, 1);
			tutorialArrow.transform.localPosition = new Vector3(-300, -75, 0);
			tutorialArrow.transform.localEulerAngles = new Vector3(0, 0, 90);
			// Begin tweens toward the arrow's current position (x -300). Setting from to -250 and
			// using PingPong makes the arrow bounce between those two points until SelectDeath
			// destroys it.
			TweenPosition tp = TweenPosition.Begin(tutorialArrow, 0.5f, tutorialArrow.transform.localPosition);	
			tp.from = new Vector3(-250, -75, 0);
			tp.style = UITweener.Style.PingPong;
			
			// Add selection icons.
			int currentIndex = 0;
			while(currentIndex < team2indices.Count)
			{
				Character possiblyGonnaDie = mission.team2[team2indices[currentIndex]];
				// GUIProfileManager.ID receives the character ID and an added GUIAttachID stores
				// the team 2 index. SelectDeath reads both back from the clicked object.
				GameObject selectedNPCObj = awayTeam2pics[team2indices[currentIndex]].GetComponentInChildren<GUIProfileManager>().gameObject;
				selectedNPCObj.GetComponent<GUIProfileManager>().ID = possiblyGonnaDie.ID;
				selectedNPCObj.AddComponent<GUIAttachID>().ID = team2indices[currentIndex];
				selectedNPCObj.GetComponent<GUIProfileManager>().disableClick = true;
				UIEventListener.Get(selectedNPCObj).onClick = new UIEventListener.VoidDelegate(SelectDeath);
				
				currentIndex++;
			}
		}
		else
		{
			yield return StartCoroutine(WhatHappensNext());
		}
	}
	
	/// <summary>
	/// Handles a click on a team 2 picture. It looks up the NPC by the stored ID, queues it for
	/// real removal, clears both death texts so the kill log starts fresh, and starts the kill
	/// sequence without waiting for it.
	/// </summary>
	void SelectDeath(GameObject go)
	{
		Destroy(GameObject.Find("TutorialArrow"));
		if(chooseDeath)
		{
			int selectedNPCID = go.GetComponent<GUIProfileManager>().ID;
			int selectedIndex = go.GetComponent<GUIAttachID>().ID;
			
			NPC gonnaDie = GameMain.Instance.npcs.GetNPC(selectedNPCID);
			if(GameMain.Instance.npcs.GetNPC(gonnaDie.ID) != null)
			{
				gonnaDieRealChars.Add(gonnaDie);
			}
			
			NGUITools.PlaySound(zaps[0]);
			totalDeathsText = string.Empty;
			GalaxyText.text = string.Empty;
			Debug.Log("DEBUG: Choosing to kill char: " + gonnaDie.FirstName + " index: " + selectedIndex);
			StartCoroutine(SelectDeathEnumerator(gonnaDie, selectedIndex));
			// Cleared after the first valid click, so further clicks only try to destroy the
			// arrow.
			chooseDeath = false;
		}
	}
	
	IEnumerator SelectDeathEnumerator(NPC gonnaDie, int selectedIndex)
	{		
		// Waits for the visual kill, then finishes the sequence the same way as the non-choice
		// path.
		yield return StartCoroutine(FakeKillChar(gonnaDie, selectedIndex, false));
		
		yield return StartCoroutine(WhatHappensNext());
	}
	
	/// <summary>
	/// Turns a temporary kept friend into a real NPC, removes the real victims, grants the survival
	/// bonus when no team 2 deaths were planned, and finally enables the end button.
	/// </summary>
	IEnumerator WhatHappensNext()
	{
		if(keepFriend != null && keepFriend.isTmp)
		{
			int oldID = keepFriend.ID;
			// For example, oldID 12 gives ".../ProfilePics/12_tmp.png". It is copied over
			// ".../ProfilePics/<new ID>.png", with overwrite allowed.
			string url = GameMain.Instance.savefullpath + "/ProfilePics/" + oldID + "_tmp.png";
			NPC actualRecord;
			if(File.Exists(url))
			{
				actualRecord = GameMain.Instance.npcUtilities.CreateSpecificNPC(keepFriend.GetFullName(),
														keepFriend.Gender,
														keepFriend.SpeciesID,
														keepFriend.myJob.JobID,
														false);
														
				string newUrl = GameMain.Instance.savefullpath + "/ProfilePics/" + actualRecord.ID + ".png";
				File.Copy(url, newUrl, true);
				StartCoroutine(actualRecord.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
			}
			else
			{
				// With no temporary picture on disk, the same fields are passed with a final
				// argument of true instead of false.
				actualRecord = GameMain.Instance.npcUtilities.CreateSpecificNPC(keepFriend.GetFullName(),
														keepFriend.Gender,
														keepFriend.SpeciesID,
														keepFriend.myJob.JobID,
														true);
			}
			// Replaced so that CloseScreen sends the friend request to the new record's ID.
			keepFriend = actualRecord;
		}
		for(int i = 0; i < gonnaDieRealChars.Count; i++)
		{
			MessageManager.Instance().DisplayMessage(gonnaDieRealChars[i], " HAS DIED ON AN AWAY MISSION.",Color.red);
			Debug.Log("DEBUG: About to realy kill... " + gonnaDieRealChars[i].GetFullName() + " with job... " + gonnaDieRealChars[i].myJob.JobID);
			GameMain.Instance.KillorRemoveNPC((NPC)gonnaDieRealChars[i], true);
		}
		
		// The chosen-death path sets team2DeathCount to 1, so it never earns this bonus.
		if(team2DeathCount == 0)
		{
			MessageManager.Instance().DisplayMessage("No-one you already knew died! You gain 80 happiness and Skill: Delusions of Heroism + 10!", Color.green);
			GameMain.Instance.thePlayer.AdjustVariableAttribute((int)Character.VariableAttribIndex.Happiness, 80, "Survived an away mission.");
			GameMain.Instance.thePlayer.AddSkill((int)Character.SkillIndex.Delusions_of_Heroism, 10, "Survived an away mission.");
		}

		// On a death mission, KillPlayer has already set the avatar sad and faded it.
		if(!isDeathMission)
		{
			GameMain.Instance.thePlayer.myAvatar.SetSad(GameMain.Instance.thePlayer.SpeciesID, playerAvatar.transform.GetChild(0).gameObject);
		}
		
		AudioSource awayOutcomeMusic = GameObject.Find("AtWorkBad").GetComponent<AudioSource>();
		awayOutcomeMusic.Play();
		EndButton.isEnabled = true;
		EndButtonLabel.text = "CONTINUE";
		yield return null;
	}
	
	/// <summary>
	/// Mirrors FakeKillChar for team 1 slot 0, but fades the player's own avatar (the first child
	/// of playerAvatar) and leaves it visible.
	/// </summary>
	IEnumerator KillPlayer()
	{
		int pickZap = UnityEngine.Random.Range(0, zaps.Length);
		
		NGUITools.PlaySound(zaps[pickZap]);
				
		totalDeathsText += "AWAY TEAM 1: " + GameMain.Instance.thePlayer.GetFullName().ToUpper() + " HAS BEEN KILLED...\n";
		yield return StartCoroutine(TeletypeText(totalDeathsText));
		
		awayTeam1Names[0].text = "[FF0000]" + awayTeam1Names[0].text;
		awayTeam1pics[0].GetComponentInChildren<UITexture>().color = Color.red;
		
		GameMain.Instance.thePlayer.myAvatar.SetSad(GameMain.Instance.thePlayer.SpeciesID, playerAvatar.transform.GetChild(0).gameObject);
	
		float moveTime     = 0.0f;
		float durationTime = 3.0f;
		
		GameMain.Instance.thePlayer.myAvatar.SetColor(GameMain.Instance.thePlayer.SpeciesID, playerAvatar.transform.GetChild(0).gameObject, Color.green);
		do
		{
			moveTime += Time.deltaTime;
			// t is moveTime/3. After 1.5 s, for example, the colour is halfway from green to
			// black. Color.Lerp clamps t, so the last pass lands on black even if moveTime
			// overshoots.
			Color lerpedColor = Color.Lerp(Color.green, Color.black, (moveTime/durationTime));
			GameMain.Instance.thePlayer.myAvatar.SetColor(GameMain.Instance.thePlayer.SpeciesID, playerAvatar.transform.GetChild(0).gameObject, lerpedColor);
			yield return new WaitForSeconds(0.001f);
		}
		while(moveTime < durationTime);
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Plays a death only on screen: a zap, a new log line teletyped after the existing ones, and
	/// red name and picture. It removes no data; real removal happens in WhatHappensNext.
	/// </summary>
	IEnumerator FakeKillChar(Character npc, int index, bool team1)
	{	
		Debug.Log("DEBUG: Killing char: " + npc.FirstName + " " + team1 + " index: " + index);
		int pickZap = UnityEngine.Random.Range(0, zaps.Length);
		NGUITools.PlaySound(zaps[pickZap]);
		if(team1)
		{
			totalDeathsText += "AWAY TEAM 1: " + npc.GetFullName().ToUpper() + " HAS BEEN KILLED...\n";
		}
		else
		{
			totalDeathsText += "AWAY TEAM 2: " + npc.GetFullName().ToUpper() + " HAS BEEN KILLED...\n";
		}
		yield return StartCoroutine(TeletypeText(totalDeathsText));
		
		if(team1)
		{
			awayTeam1Names[index].text = "[FF0000]" + awayTeam1Names[index].text;
			awayTeam1pics[index].GetComponentInChildren<UITexture>().color = Color.red;
			
			// team 1 index 1 maps to redshirtAvatars[0]. The redshirt fades from green to black
			// over three seconds and is then deactivated.
			HumanAvatarBehaviour avBe = redshirtAvatars[index-1];
			float moveTime     = 0.0f;
			float durationTime = 3.0f;
			avBe.SetMoodSad();
			avBe.SetAvatarColors(Color.green);
			do
			{
				moveTime += Time.deltaTime;
				Color lerpedColor = Color.Lerp(Color.green, Color.black, (moveTime/durationTime));
				avBe.SetAvatarColors(lerpedColor);
				yield return new WaitForSeconds(0.001f);
			}
			while(moveTime < durationTime);
	
			yield return new WaitForSeconds(0.5f);
			
			NGUITools.SetActive(avBe.gameObject, false);
		}
		else if(team1 == false)
		{
			awayTeam2Names[index].text = "[FF0000]" + awayTeam2Names[index].text;
			awayTeam2pics[index].GetComponentInChildren<UITexture>().color = Color.red;
	
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Ends the game after a death mission. Unlike CloseScreen, it neither runs BackToMain nor
	/// clears the pictures, because control passes to the game-over screen.
	/// </summary>
	void CloseScreenDeath(GameObject go)
	{
		GalaxyText.text = string.Empty;
		totalDeathsText = string.Empty;
		
		// Stops only coroutines on this component, which ends any remaining teletype or fade work.
		StopAllCoroutines();
		// Start fade away mission music and resume normal.
		awayMissionMusic.Stop();
		awayMissionBGFX.Stop();
		
		AudioSource socialAudio = GameObject.Find("SocialBad").GetComponent<AudioSource>();
		socialAudio.Play();
		StartCoroutine(GameMain.Instance.FadeBackToBackgroundMusic());
		
		GameMain.Instance.storyWatcher.PlayEndAudioLost();
		GameMain.Instance.screenGameOverGUI.endString = "YOU DIED ON YOUR AWAY MISSION. HOWEVER, THIS WAS OVERSHADOWED BY THE FACT THAT THE STATION ALSO EXPLODED. NEVERMIND.";
		GameMain.Instance.screenGameOverGUI.StartScreenDiedAway();
		
		GameMain.Instance.theStation.playerDied = true;
		GameMain.Instance.SaveGame();
	}
	
	/// <summary>
	/// Clears names and pictures, returns to the main screen, restores music, and then applies the
	/// happiness cost, pay and friend request.
	/// </summary>
	void CloseScreen(GameObject go)
	{
		GalaxyText.text = string.Empty;
		totalDeathsText = string.Empty;
		
		for(int i = 0; i < awayTeam1pics.Length; i++)
		{
			Destroy(awayTeam1pics[i].GetComponentInChildren<GUIProfileManager>().gameObject);
			awayTeam1Names[i].text = string.Empty;
		}
		
		for(int i = 0; i < awayTeam2pics.Length; i++)
		{
			Destroy(awayTeam2pics[i].GetComponentInChildren<GUIProfileManager>().gameObject);
			awayTeam2Names[i].text = string.Empty;
		}
		
		Destroy(GameObject.Find("AwayAvatar"));
				
		// Must come before StartCoroutine(BackToMain); stopping afterwards would cancel the return
		// wipe.
		StopAllCoroutines();
		
		StartCoroutine(BackToMain());
		
		// Start fade away mission music and resume normal.
		awayMissionMusic.Stop();
		awayMissionBGFX.Stop();
		
		AudioSource socialAudio = GameObject.Find("SocialBad").GetComponent<AudioSource>();
		
		socialAudio.Play();
		
		StartCoroutine(GameMain.Instance.FadeBackToBackgroundMusic());
		
		// For example, 2 team 1 deaths plus 1 team 2 death gives 3 deaths, and 3 × -20 gives -60
		// happiness.
		int deaths = team1DeathCount + team2DeathCount;
		
		int happinessCost = deaths * -20;		
		
		MessageManager.Instance().DisplayMessage(happinessCost + " HAPPINESS : AWAY MISSION RESULTED IN " + deaths + " DEATHS.", Color.red);
		GameMain.Instance.thePlayer.AdjustVariableAttribute((int)Character.VariableAttribIndex.Happiness, happinessCost, "AWAY MISSION RESULTED IN DEATHS");
		
		// deaths/1.25 is a double division. For example, a wage of 100 with 3 deaths gives
		// floor(100 × 2.4) = 240. Zero deaths pay 0.
		int payMissionAmount = (int)System.Math.Floor(GameMain.Instance.jobs.getJob(GameMain.Instance.thePlayer.myJob.JobID).Wage() * (deaths/1.25));	
		GameMain.Instance.thePlayer.GainKarmaCreds(payMissionAmount, "Away Mission Compensation");
		MessageManager.Instance().DisplayMessage("YOU RECEIVE MISSION PAY OF " + payMissionAmount + " KARMACREDS.", Color.red);
		if(keepFriend != null)
		{
			GameMain.Instance.spacebook.SendFriendRequest(keepFriend.ID, 0); // sys_message.
			Debug.Log("Sent a post-away mission new friend request from: " + keepFriend.ID + keepFriend.GetFullName());
		}
		GameMain.Instance.aspirationsMgr.RefreshDisplay();
		// Refresh calls that resync the main screen after the mission's changes.
		GameMain.Instance.DoPlayerAction(1, true);
		GameMain.Instance.storyWatcher.Check();
		GameMain.Instance.starfield.ScrollBackground();
		GameMain.Instance.theSpacebookGUI.list.Reposition();
		MessageManager.Instance().MessageTable.Reposition();
	}
	
	/// <summary>
	/// Puts the away UI on Default so the away camera (mask 1) can render it as the wipe source,
	/// and restores the normal UI to the GUI layer for the main camera. After the wipe it parks the
	/// away UI on TimePassing and deactivates it.
	/// </summary>
	IEnumerator BackToMain()
	{
		// Change culling mask settings AFTER deactivation of the object (as it is renderer related in Unity code).
    	foreach(Transform t in awayMissionScreenUI.gameObject.GetComponentsInChildren<Transform>())
		{
   			t.gameObject.layer = LayerMask.NameToLayer("Default");
		}    
		awayMissionScreen2DCam.cullingMask = 1;
		
		// Reactivate the main ui object first.
		NGUITools.SetActive(GameMain.Instance.guiController.normal2DUI.gameObject, true);
		
		// Then reconstruct the screen using proper layers.
		foreach(Transform t in GameMain.Instance.guiController.normal2DUI.GetComponentsInChildren<Transform>())
		{
   			t.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		GameMain.Instance.mainCam.cullingMask = (1 << LayerMask.NameToLayer("GUI"));
		
		// Wipe back to main game screen.
		yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(awayMissionScreen2DCam, GameMain.Instance.mainCam, 0.5f, GameMain.Instance.meshes));
		
	    // The camera object stays active. Its mask is switched to TimePassing once the away UI has
	    // been moved to that layer.
	    NGUITools.SetActive(awayMissionScreen2DCam.gameObject, true);
		// Change culling mask settings AFTER deactivation of the object (as it is renderer related in Unity code).
    	foreach(Transform t in awayMissionScreenUI.gameObject.GetComponentsInChildren<Transform>())
		{
   			t.gameObject.layer = LayerMask.NameToLayer("TimePassing");
		}    
		NGUITools.SetActive(awayMissionScreenUI.gameObject, false);
		awayMissionScreen2DCam.cullingMask =(1 << LayerMask.NameToLayer("TimePassing"));
		
		GameMain.Instance.SetAvatarPose();
	}
}
