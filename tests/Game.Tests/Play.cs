// Test helper: one game created once through the creation scene, and a fresh copy of its save
// loaded into the main scene for each test. HOME points at a temporary folder.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static readonly string Home = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
	static string template;
	static int copies;

	/// <summary>The folder that holds the save folders.</summary>
	public static string SaveRoot { get; private set; }

	/// <summary>Creates the template game once, as the Finish button does.</summary>
	public static string CreateTemplate()
	{
		if (template == null)
		{
			Stage.Home(Home);
			Stage.CreateGame(Stage.CreationScene(), "ALEX", "VANCE");
			template = PlayerPrefs.GetString("CurrentGame");
			SaveRoot = Path.GetDirectoryName(Directory.GetDirectories(Home, template, SearchOption.AllDirectories).Single());
		}
		return template;
	}

	/// <summary>Loads a fresh copy of the template game: GameMain's Start has run its loading.</summary>
	public static GameMain Load()
	{
		string name = CreateTemplate() + "-" + (++copies);
		string copy = Path.Combine(SaveRoot, name);
		Directory.CreateDirectory(Path.Combine(copy, "ProfilePics"));
		foreach (string file in Directory.GetFiles(Path.Combine(SaveRoot, template), "*", SearchOption.AllDirectories))
			File.Copy(file, Path.Combine(copy, Path.GetRelativePath(Path.Combine(SaveRoot, template), file)));
		PlayerPrefs.SetString("CurrentGame", name);
		GameMain main = Stage.MainScene();
		Engine.Step();
		return main;
	}

	/// <summary>The path of a file in the current save folder.</summary>
	public static string SaveFile(string file)
	{
		return Path.Combine(SaveRoot, PlayerPrefs.GetString("CurrentGame"), file);
	}

	/// <summary>Runs a step inside a frame, as a click does: a view built from a blank prefab throws there, which the engine only logs.</summary>
	public static void InFrame(Action step)
	{
		GameMain.Instance.StartCoroutine(Run());
		IEnumerator Run()
		{
			step();
			yield break;
		}
	}

	/// <summary>A crew member made the player's Spacebook friend, neither fickle nor bigoted.</summary>
	public static NPC Friend(GameMain main)
	{
		NPC npc = main.npcs.NPCs.First(n => n.fixedAttribute.Attrib != Character.FixedAttribIndex.Fickleness && n.fixedAttribute.Attrib != Character.FixedAttribIndex.Bigotry);
		main.relationships.GetRelationship(0, npc.ID).isSpacebookFriends = true;
		return npc;
	}
}
