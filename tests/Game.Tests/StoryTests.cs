/*
 * Each test loads a game with Play.Load, sets station or player state by hand, then runs
 * storyWatcher.Check or one of its triggers. The results are read back from station flags, the
 * spacebook feeds, the NPC list and relationships. Where a popup's prefab is absent,
 * Record.Exception swallows the throw, so the asserts check only what was set before it.
 */
using System.Linq;
using Xunit;

public class StoryTests
{
	[Fact]
	public void ReachingCareerRankTwoSendsTheCareerStoryMessage()
	{
		GameMain main = Play.Load();
		main.thePlayer.AddUpdatePersonalJobRecord(3, true);

		// The message's notice popup needs its prefab (GUIWindowsPanels.cs:264), so the check stops there.
		Record.Exception(() => main.storyWatcher.Check());
		Assert.True(main.theStation.triggeredCareers);
		// Single fails if the check posted no message or more than one, so exactly one story
		// message is expected.
		SpacebookMessageEntry message = main.spacebookMessages.Messages.Single();
		Assert.True(message.isStoryMsg);
		Assert.Equal(1, message.StoryMsgID);
		Assert.Equal(0, message.ReceiverID);
		Assert.Contains(message.SenderID, main.relationships.GetSpacebookFriendIDsFor(0));
		Assert.Contains(message.EntryID, main.thePlayer.mySpacebook.UnreadMessages);
		Assert.Contains(main.thePlayer.MessageThreads, thread => thread.FriendID == message.SenderID);
	}

	[Fact]
	public void StoryStartsOnAWorkdayAtOneHundredSixtyDaysAndTheCountdownShowsOnlyInStoryMode()
	{
		GameMain main = Play.Load();
		main.theStation.isStoryMode = false;
		// At 161 days the check must not start the story, even on a workday.
		main.theStation.DaysTillTheEnd = 161;
		main.thePlayer.ShouldIgnoreWork = false;
		main.storyWatcher.Check();
		Assert.False(main.theStation.triggeredStory);

		main.theStation.DaysTillTheEnd = 160;
		// At 160 days the story still waits while ShouldIgnoreWork is true, so it needs both the
		// day count and a workday.
		main.thePlayer.ShouldIgnoreWork = true;
		main.storyWatcher.Check();
		Assert.False(main.theStation.triggeredStory);

		main.thePlayer.ShouldIgnoreWork = false;
		main.storyWatcher.Check();
		Assert.True(main.theStation.triggeredStory);
		// With isStoryMode false the label is left empty even though the story has started.
		Assert.Equal(string.Empty, main.storyWatcher.DaysRemainingLabel.text);

		main.theStation.isStoryMode = true;
		main.storyWatcher.Check();
		Assert.Equal("160 DAYS TO GO", main.storyWatcher.DaysRemainingLabel.text);
	}

	[Fact]
	public void AlertsComeOnePerCheckYellowBeforeRedEachPostingTheNextStoryUpdate()
	{
		GameMain main = Play.Load();
		// Setting triggeredStory directly lets the alert checks run without replaying the story
		// start.
		main.theStation.triggeredStory = true;
		main.theStation.DaysTillTheEnd = 15;

		// Each alert's popup needs its prefab (VOManager.cs:111 on a null panel), so each check stops there.
		Record.Exception(() => main.storyWatcher.Check());
		Assert.True(main.theStation.triggeredYellowAlert2);
		// At 15 days one check sets yellow alert 2 but not red alert 1, so each check fires at
		// most one alert.
		Assert.False(main.theStation.triggeredRedAlert1);
		Assert.Equal(1, main.theStation.StoryLastUpdate);

		Record.Exception(() => main.storyWatcher.Check());
		Assert.True(main.theStation.triggeredRedAlert1);
		Assert.Equal(2, main.theStation.StoryLastUpdate);
		// StoryLastUpdate goes 1 then 2, and the story_updates posts carry those same template IDs
		// in that order.
		Assert.Equal(new[] { 1, 2 }, main.spacebook.StatusesAndWallPosts.Where(e => e.StationUpdateCategory == Spacebook.stationUpdateCategories.story_updates).Select(e => e.TemplateItemID));
	}

	[Fact]
	public void CrewOfficersACoupleAndOneCommanderArriveAsTheEndNears()
	{
		GameMain main = Play.Load();
		// A fixed seed makes the random parts of the arrivals repeatable.
		UnityEngine.Random.seed = 1;
		main.theStation.isStoryMode = false;
		// The starting crew count lets Skip(crew) pick out only the NPCs added by the checks.
		int crew = main.npcs.NPCs.Count;

		main.theStation.DaysTillTheEnd = 40;
		main.storyWatcher.Check();
		NPC officer = main.npcs.NPCs.Skip(crew).Single();
		Assert.Equal(38, officer.myJob.JobID);
		Assert.True(officer.CheckAssetOwnership(36));

		main.theStation.DaysTillTheEnd = 30;
		main.storyWatcher.Check();
		NPC[] couple = main.npcs.NPCs.Skip(crew + 1).ToArray();
		Assert.Equal(new[] { "Raker", "Droi" }, couple.Select(n => n.LastName));
		Assert.True(main.relationships.GetRelationship(couple[0].ID, couple[1].ID).isDating);

		main.theStation.DaysTillTheEnd = 25;
		main.storyWatcher.Check();
		main.theStation.DaysTillTheEnd = 24;
		main.storyWatcher.Check();
		// The commander is looked up only after checks at 25 and 24 days, and Single needs exactly
		// one NPC with job 39.
		NPC commander = main.npcs.NPCs.Single(n => n.myJob.JobID == 39);
		Assert.Equal("Commander Jickarko", commander.GetFullName());
		Assert.True(main.theStation.createdCommander);
		Assert.Equal(2, main.spacebook.StatusesAndWallPosts.Count(e => e.StationUpdateCategory == Spacebook.stationUpdateCategories.admin));
	}

	[Fact]
	public void TheFirstSleepAfterTheStoryStartsAddsTheSleepHint()
	{
		GameMain main = Play.Load();

		// The trigger is called directly, without starting the story first.
		main.storyWatcher.TriggerFirstPostStorySleep();
		Assert.True(main.theStation.triggeredFirstPostStorySleep);
		Assert.Contains(main.theStation.myStoryHints, hint => hint.hintID == 6);
	}
}
