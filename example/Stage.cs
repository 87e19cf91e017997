// The engine's part for the game's two scenes, which are not in the repository: it puts on stage
// the objects that the scripts look up by name or hold in their fields. Shared by the start
// (Program.cs) and the tests.
using System;
using System.IO;
using UnityEngine;

public static class Stage
{
	/// <summary>The named sound sources that the "Audios" prefab holds in the game.</summary>
	static readonly string[] Sounds = {
		"AmbientBusyPeople", "AtWorkBad", "AtWorkGood", "AwayMission", "AwayMissionBGFX", "Calm",
		"EndWorkBad", "EndWorkGood", "RedAlert", "ScifiAlarm", "ScifiSirenLoop", "SocialBad",
		"SocialGood", "Spacebook", "Teletype1", "Teletype2", "ThemeMain", "ToWorkHappy",
		"ToWorkNeutral", "ToWorkSad", "Triumph1", "Triumph2", "Triumph3", "Triumph4", "Triumph5",
		"YellowAlert" };

	/// <summary>Points the documents folder (HOME/Documents) into home, where the saves go.</summary>
	public static void Home(string home)
	{
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", home);
	}

	static void Audios()
	{
		GameObject audios = new GameObject("Audios");
		foreach (string name in Sounds)
			new GameObject(name).AddComponent<AudioSource>().transform.parent = audios.transform;
		foreach (string name in Enum.GetNames(typeof(VOManager.VOFiles)))
		{
			GameObject vo = new GameObject(name);
			vo.tag = "VoiceOver";
			vo.AddComponent<AudioSource>().transform.parent = audios.transform;
		}
	}

	/// <summary>The creation scene: the wizard with its creator, and the chosen species' avatar.</summary>
	public static GUICreationController CreationScene()
	{
		Engine.Reset();
		Audios();
		GameObject wizard = new GameObject("WizardController");
		Scene.Add<ScreenWipe>(wizard);
		GUICreationController creation = Scene.Add<GUICreationController>(wizard);
		Scene.Add<GameCreator>(wizard);
		// The species menu shows its choice on a label inside it.
		NGUITools.AddChild(creation.speciesMenu.gameObject).AddComponent<UILabel>();
		// Start picks "Human" and makes "Avatar" from its prefab; the prefab carries the creator.
		Engine.Step();
		Scene.Add<HumanAvatarCreation>(GameObject.Find("Avatar"));
		Engine.Step();
		return creation;
	}

	/// <summary>Fills in what a player sets, presses Finish and steps until the main scene is asked for.</summary>
	public static void CreateGame(GUICreationController creation, string firstName, string lastName)
	{
		creation.firstNameLabel.text = firstName;
		creation.lastNameLabel.text = lastName;
		creation.aboutMeLabel.text = "JUST HAPPY TO BE HERE.";
		creation.storyMode.isChecked = true;
		creation.interestedAll.isChecked = true;
		creation.slider_AwayMissionFreq.sliderValue = 0.5f;
		creation.slider_SickBay.sliderValue = 0.5f;
		creation.slider_Bigotry.sliderValue = 0.2f;
		creation.slider_Chattiness.sliderValue = 0.2f;
		creation.slider_Quirkiness.sliderValue = 0.2f;
		creation.slider_Fickleness.sliderValue = 0.2f;
		creation.slider_Vanity.sliderValue = 0.2f;
		GameObject finish = creation.finishButton.gameObject;
		UIEventListener.Get(finish).onClick(finish);
		for (int frame = 0; frame < 100000 && Application.requestedLevel != "main"; frame++)
			Engine.Step();
	}

	/// <summary>The main scene: the station computer and the objects it finds by name.</summary>
	public static GameMain MainScene()
	{
		Engine.Reset();
		Audios();
		new GameObject("NPCParent");
		Scene.Add<CursorManager>(new GameObject("CursorManager"));
		Scene.Add<MessageManager>(new GameObject("MessageManager"));
		Scene.Add<Steamworks>(new GameObject("SteamObject"));
		Scene.Add<ScreenWipe>(new GameObject("WizardController"));
		// The Spacebook window's parts sit beside it on one object.
		Scene.Add(new GameObject("Spacebook Panel"), typeof(GUISpacebook), typeof(GUIProfile), typeof(GUIMessagesAndNotifications),
			typeof(GUICheckIns), typeof(GUIActivities), typeof(GUIFriends), typeof(GUIEventPage), typeof(GUILikeManager));
		return Scene.Add<GameMain>(new GameObject("TheStationComputer"));
	}
}
