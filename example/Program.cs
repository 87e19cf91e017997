// The start: does the engine's part for the game. It creates a new game through the creation
// scene's Finish button, then runs the main scene, which loads that save, for a few seconds.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		string home = Path.GetFullPath("example-home");
		Stage.Home(home);
		Console.WriteLine("== Creation scene (saves under " + home + ")");
		GUICreationController creation = Stage.CreationScene();
		Stage.CreateGame(creation, "ALEX", "VANCE");
		string save = PlayerPrefs.GetString("CurrentGame");
		Console.WriteLine("== Created game " + save + "; asked for level " + Application.requestedLevel);

		Console.WriteLine("== Main scene");
		GameMain main = Stage.MainScene();
		Engine.Run(10f);
		Console.WriteLine("== After 10 s: " + main.thePlayer.GetFullName() + ", job " + main.thePlayer.myJob.JobID
			+ "; crew of " + main.npcs.NPCs.Count + "; " + main.spacebook.StatusesAndWallPosts.Count + " Spacebook posts; game started: " + main.gameStarted);
	}
}
