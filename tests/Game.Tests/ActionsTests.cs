/*
 * Covers spending the player's daily actions through CheckPlayerAction and DoPlayerAction. It
 * checks that actions go down and turns are counted, where the cost check stops, and what happens
 * on the last action of the day and on a workday. StartOfDay fixes the random seed and refills the
 * actions, so every test begins from the same state.
 */
using UnityEngine;
using Xunit;

public class ActionsTests
{
	/// <summary>A loaded game at the start of a day, with the actions and the three aspirations the opening gives.</summary>
	static GameMain StartOfDay()
	{
		GameMain main = Play.Load();
		// The seed is set before the aspirations are generated, so they come out the same on each
		// run.
		UnityEngine.Random.seed = 3;
		main.thePlayer.TodayActions = main.thePlayer.MaxActions;
		for (int i = 0; i < 3; i++)
			main.thePlayer.GenerateAspiration(false);
		return main;
	}

	[Fact]
	public void SpendingAnActionTakesItFromTodayAndCountsATurn()
	{
		GameMain main = StartOfDay();
		int actions = main.thePlayer.TodayActions;

		Assert.True(main.CheckPlayerAction());
		// With no arguments, DoPlayerAction spends exactly one action.
		main.DoPlayerAction();

		Assert.Equal(actions - 1, main.thePlayer.TodayActions);
		Assert.Equal(1, main.theStation.TurnsTaken);
		Assert.False(main.guiController.sleepButton.gameObject.activeSelf);
	}

	[Fact]
	public void AnActionCountsOneTurnWhateverItCostsAndAFreeOneNone()
	{
		GameMain main = StartOfDay();
		main.thePlayer.TodayActions = 4;

		// A cost of 2 from 4 leaves 2 and counts one turn; the later cost of 0 changes neither
		// count.
		main.DoPlayerAction(2, true);
		Assert.Equal(2, main.thePlayer.TodayActions);
		Assert.Equal(1, main.theStation.TurnsTaken);

		main.DoPlayerAction(0, true);
		Assert.Equal(2, main.thePlayer.TodayActions);
		Assert.Equal(1, main.theStation.TurnsTaken);
	}

	[Fact]
	public void TheCostCheckAllowsSpendingDownToZeroButNotBelow()
	{
		GameMain main = StartOfDay();
		main.thePlayer.TodayActions = 2;

		// The check passes when the cost equals what is left (2 of 2, ending at 0) and fails one
		// above it (3).
		Assert.True(main.CheckPlayerAction(2, false));
		Assert.False(main.CheckPlayerAction(3, false));
	}

	[Fact]
	public void TheLastActionShowsTheSleepButtonAndTheOutOfActionsCue()
	{
		GameMain main = StartOfDay();
		main.thePlayer.TodayActions = 1;
		main.playerTutorialProgress.preTutorialStep = 2;

		main.DoPlayerAction();

		Assert.Equal(0, main.thePlayer.TodayActions);
		Assert.True(main.guiController.sleepButton.gameObject.activeSelf);
		Assert.False(main.guiController.actionsRemaining.activeSelf);
		// The cue is found by object name, and its AudioSource only records that Play was called.
		Assert.True(GameObject.Find("outOfActions").GetComponent<AudioSource>().isPlaying);
		Assert.True(main.playerTutorialProgress.reachedOutOfActions);
	}

	[Fact]
	public void OnAWorkdayTheFirstActionCallsThePlayerToWork()
	{
		GameMain main = StartOfDay();
		main.playerTutorialProgress.preTutorialFinished = true;
		main.thePlayer.ShouldIgnoreWork = false;

		main.DoPlayerAction();
		// The work dialog and alarm are checked only after Engine.Step has run one frame.
		Engine.Step();

		Assert.True(main.playerActions.activeWorkDialog);
		Assert.True(GameObject.Find("ScifiAlarm").GetComponent<AudioSource>().isPlaying);
		Assert.True(main.playerTutorialProgress.reachedTimeForWork);
	}
}
