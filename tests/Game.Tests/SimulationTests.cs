/*
 * Tests the turn-based simulation. It checks NPC and station turns, activities, dead NPCs, the
 * watcher, story updates, ambassador arrivals and departures, and Omega Bar passes. Running loads
 * a game, lets the engine run for three seconds and switches away from the Spacebook panel. Tests
 * then tick agents directly or start TickNPCActions as a coroutine. Most tests fix
 * UnityEngine.Random with a seed, so the NPCs chosen and the posts made repeat from run to run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SimulationTests
{
	/// <summary>A loaded game whose start has brought the crew to life, with another panel than the (prefab-built) feed open.</summary>
	static GameMain Running()
	{
		GameMain main = Play.Load();
		Engine.Run(3f);
		main.guiController.showingSpacebookPanel = false;
		return main;
	}

	[Fact]
	public void NpcAndStationTurnsPostOnSpacebookAndSetUpEvents()
	{
		GameMain main = Running();
		UnityEngine.Random.seed = 1;

		for (int action = 0; action < 5; action++)
			main.StartCoroutine(main.TickNPCActions());
		Assert.NotEmpty(main.spacebook.StatusesAndWallPosts);
		// Every post comes from a crew member (ID above 0) and none from the player. The same
		// holds for the hosts of events.
		Assert.All(main.spacebook.StatusesAndWallPosts, post => Assert.True(post.CreatorID > 0));
		Assert.NotEmpty(main.events.Events);
		Assert.All(main.events.Events, evt => Assert.True(evt.HostedBy > 0));

		int posts = main.spacebook.StatusesAndWallPosts.Count;
		main.stationAgent.AIUpdate();
		// A single station update adds exactly one post, marked as a station update.
		Assert.Equal(posts + 1, main.spacebook.StatusesAndWallPosts.Count);
		Assert.True(main.spacebook.StatusesAndWallPosts.Last().isStationUpdate);
	}

	[Fact]
	public void AnNpcDoingAnActivitySitsOutItsTurnsThenPostsAboutIt()
	{
		GameMain main = Running();
		UnityEngine.Random.seed = 1;
		NPC npc = main.npcs.GetNPC(9);

		npc.agent.TickSoloActivityAction();
		SocialEvent evt = npc.socialEventInstance;
		Assert.True(npc.waitingForEventToEnd);
		Assert.True(evt.Started);
		// Starting a solo activity makes NPC 9 wait for as many turns as the activity has action
		// points.
		Assert.Equal(evt.getActivity().ActionPoints, npc.ticksTillEventEnd);

		int turns = npc.ticksTillEventEnd;
		// For the first turns minus one updates the NPC keeps waiting and posts nothing. For
		// example, with 3 points two updates pass quietly and the third finishes the activity.
		for (int i = 1; i < turns; i++)
			npc.agent.AIUpdate();
		Assert.True(npc.waitingForEventToEnd);
		Assert.Empty(main.spacebook.StatusesAndWallPosts);

		npc.agent.AIUpdate();
		Assert.False(npc.waitingForEventToEnd);
		Assert.True(evt.Finished);
		SpacebookEntry post = main.spacebook.StatusesAndWallPosts.Single();
		Assert.Equal(9, post.CreatorID);
		// Finishing the activity produces one post by NPC 9 that is linked to the event.
		Assert.Equal(evt.ID, post.EventID);
	}

	[Fact]
	public void DeadNpcsTakeNoTurn()
	{
		GameMain main = Running();
		NPC alive = main.npcs.GetNPC(10);
		foreach (NPC npc in main.npcs.NPCs)
		{
			// Every NPC except NPC 10 is marked dead, and all of them are left waiting with 5
			// ticks to go.
			npc.isDead = npc != alive;
			npc.waitingForEventToEnd = true;
			npc.ticksTillEventEnd = 5;
		}

		main.StartCoroutine(main.TickNPCActions());
		// One pass of turns takes NPC 10 from 5 to 4, while every dead NPC stays at 5.
		Assert.Equal(4, alive.ticksTillEventEnd);
		Assert.All(main.npcs.NPCs.Where(n => n.isDead), n => Assert.Equal(5, n.ticksTillEventEnd));
	}

	[Fact]
	public void TheWatcherFindsNoOneToPromptAPlayerWithoutFriendsAndGoesOn()
	{
		GameMain main = Running();
		foreach (Relationship r in main.relationships.Relationships)
			r.isSpacebookFriends = false;
		// Removes every friendship and sets the turn count to 200.
		main.theStation.TurnsTaken = 200;
		int messages = main.spacebookMessages.Messages.Count;

		main.theWatcher.CheckWatcher();
		Assert.Equal(messages, main.spacebookMessages.Messages.Count);
		// The watcher sends no message and sets DaysTillNextAwayMission to 5.
		Assert.Equal(5, main.theStation.DaysTillNextAwayMission);
	}

	[Fact]
	public void StoryUpdatesComeInOrderOnlyAfterDaysHavePassedAndStopAtTheThreadsEnd()
	{
		GameMain main = Running();
		StationBehaviour station = main.stationAgent;

		Assert.True(station.TickStoryUpdateAction());
		// A second story tick on the same day posts nothing. After six more days the next update
		// comes, so the posts carry templates 1 and 2 in order.
		Assert.False(station.TickStoryUpdateAction());
		main.theStation.stationTime = main.theStation.stationTime.AddDays(6);
		Assert.True(station.TickStoryUpdateAction());
		Assert.Equal(new[] { 1, 2 }, main.spacebook.StatusesAndWallPosts.Select(e => e.TemplateItemID));
		Assert.All(main.spacebook.StatusesAndWallPosts, e => Assert.Equal(Spacebook.stationUpdateCategories.story_updates, e.StationUpdateCategory));

		// StoryLastUpdate 52 marks the end of the thread: later ticks post nothing and leave the
		// counter at 52.
		main.theStation.StoryLastUpdate = 52;
		main.theStation.stationTime = main.theStation.stationTime.AddDays(6);
		Assert.False(station.TickStoryUpdateAction());
		Assert.Equal(52, main.theStation.StoryLastUpdate);
		Assert.Equal(2, main.spacebook.StatusesAndWallPosts.Count);
	}

	[Fact]
	public void AmbassadorsArriveUntilThereAreMoreThanFiveThenOneLeaves()
	{
		GameMain main = Running();
		UnityEngine.Random.seed = 1;
		StationBehaviour station = main.stationAgent;

		// Six ticks bring six living ambassadors, each given job 37.
		for (int i = 0; i < 6; i++)
			station.TickDestroySpecialGuestAction();
		Assert.Equal(6, main.npcs.NPCs.Count(n => n.isAmbassador && !n.isDead));
		Assert.All(main.npcs.NPCs.Where(n => n.isAmbassador), n => Assert.Equal(37, n.myJob.JobID));

		// With six ambassadors the seventh tick adds none and sends one away: one is marked dead
		// and the total stays at 6.
		station.TickDestroySpecialGuestAction();
		NPC gone = main.npcs.NPCs.Single(n => n.isAmbassador && n.isDead);
		Assert.Equal(6, main.npcs.NPCs.Count(n => n.isAmbassador));
		SpacebookEntry farewell = main.spacebook.StatusesAndWallPosts.Last();
		Assert.Equal(Spacebook.stationUpdateCategories.admin, farewell.StationUpdateCategory);
		Assert.Equal(2, farewell.TemplateItemID);
		// The departure is announced in an admin station post with template 2 that targets only
		// the ambassador who left.
		Assert.Equal(new List<int> { gone.ID }, farewell.TargetNPCIDs);
	}

	[Fact]
	public void OmegaBarPassesGoToSpecialGuestsWhoLackOne()
	{
		GameMain main = Running();
		NPC guest = main.npcUtilities.CreateAmbassadorNPC(false);

		main.stationAgent.TickGiveOmegaBarPass();
		Assert.True(guest.AllowedOmegaBar);
		// A new ambassador gets Omega Bar access and owns asset 40 after one pass-giving tick.
		Assert.True(guest.CheckAssetOwnership(40));
	}
}
