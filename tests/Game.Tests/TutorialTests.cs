/*
 * These tests save and reload tutorial progress with the game and build a fresh record when its
 * file is gone. They also check that CheckFirstPlay makes the opening cast only once. Reload
 * builds a new main scene and steps the engine once, so the returned GameMain reads the files left
 * by Play.Load and SaveGame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static GameMain Reload()
	{
		GameMain main = Stage.MainScene();
		Engine.Step();
		return main;
	}

	[Fact]
	public void TutorialFlagsAreSavedWithTheGameAndLoadedBack()
	{
		GameMain main = Play.Load();
		main.playerTutorialProgress.preTutorialFinished = true;
		main.playerTutorialProgress.preTutorialStep = 2;
		main.playerTutorialProgress.romanticInterest = 7;
		main.playerTutorialProgress.openedSHOP = true;
		main.playerTutorialProgress.displayContextualTutorial = false;
		Assert.True(main.SaveGame());

		TutorialProgress loaded = Reload().playerTutorialProgress;
		Assert.True(loaded.preTutorialFinished);
		Assert.Equal(2, loaded.preTutorialStep);
		Assert.Equal(7, loaded.romanticInterest);
		Assert.True(loaded.openedSHOP);
		Assert.False(loaded.displayContextualTutorial);
		// openedSkills is never set here, so after loading it must keep its default of false.
		Assert.False(loaded.openedSkills);
	}

	[Fact]
	public void ASaveWithoutTutorialProgressStartsAFreshRecordThatFollowsTheHelpOption()
	{
		Play.Load();
		// Deleting the progress file makes the reload build a fresh record, and showHelp 0 should
		// turn its contextual tutorial off.
		File.Delete(Play.SaveFile("tutorialprogress.xml"));
		PlayerPrefs.SetInt("showHelp", 0);
		try
		{
			TutorialProgress fresh = Reload().playerTutorialProgress;
			Assert.Equal(-1, fresh.preTutorialStep);
			Assert.False(fresh.preTutorialFinished);
			Assert.False(fresh.displayContextualTutorial);
			// Loading from the missing path directly also follows the help option.
			Assert.False(new TutorialProgress().Load(Play.SaveFile("tutorialprogress.xml")).displayContextualTutorial);
		}
		finally
		{
			// showHelp is set back to 1 even when an assert fails, so later tests see the same
			// option.
			PlayerPrefs.SetInt("showHelp", 1);
		}
	}

	[Fact]
	public void TheFirstPlayMakesTheTutorialCastOnceAndSavesTheStep()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 1;
		int crew = main.npcs.NPCs.Count;

		// The opening popup needs its prefab (TutorialController.cs:295); the cast and the step are saved before it.
		Record.Exception(() => main.CheckFirstPlay());
		// The first play fills today's actions up to MaxActions.
		Assert.Equal(main.thePlayer.MaxActions, main.thePlayer.TodayActions);
		Assert.Equal(0, main.playerTutorialProgress.preTutorialStep);
		Assert.Single(main.npcs.NPCs, n => n.FirstName == "Astra");
		// romanticInterest must be larger than the crew count taken before the call.
		Assert.True(main.playerTutorialProgress.romanticInterest > crew);

		GameMain again = Reload();
		Assert.Equal(0, again.playerTutorialProgress.preTutorialStep);
		Assert.Equal(main.playerTutorialProgress.romanticInterest, again.playerTutorialProgress.romanticInterest);
		// After a reload, the step and the romantic interest are kept, and a second CheckFirstPlay
		// adds no second Astra.
		Record.Exception(() => again.CheckFirstPlay());
		Assert.Single(again.npcs.NPCs, n => n.FirstName == "Astra");
	}

	[Fact]
	public void AFinishedOpeningIsNotReplayed()
	{
		GameMain main = Play.Load();
		main.playerTutorialProgress.preTutorialFinished = true;
		int crew = main.npcs.NPCs.Count;

		// With preTutorialFinished set, CheckFirstPlay adds no NPCs, leaves the step at -1 and
		// posts nothing.
		main.CheckFirstPlay();
		Assert.Equal(crew, main.npcs.NPCs.Count);
		Assert.Equal(-1, main.playerTutorialProgress.preTutorialStep);
		Assert.Empty(main.spacebook.StatusesAndWallPosts);
	}
}
