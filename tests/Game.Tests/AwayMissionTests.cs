/*
 * Covers away-mission setup and losing crew. SetupAwayTeams is expected to put the player with
 * three temporary colleagues who share the player's job, and to fill a second team led by the
 * partner or best friend, adding any new crew for good. Random draws must skip mission 0, the
 * death mission. KillorRemoveNPC is checked for a crew member who dies, and for one who leaves and
 * keeps a job record.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class AwayMissionTests
{
	[Fact]
	public void SetupAwayTeamsPutsThePlayerWithTemporaryColleaguesAndFillsTeamTwoFromTheCrew()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 3;
		// This is the crew size before setup; the test treats any team2 member with an ID above it
		// as added by setup.
		int crew = main.npcs.NPCs.Count;
		int job = main.thePlayer.myJob.JobID;
		AwayMission mission = new AwayMission();

		mission.SetupAwayTeams();
		Assert.Same(main.thePlayer, mission.team1[0]);
		Assert.Equal(4, mission.team1.Count);
		Assert.All(mission.team1.Skip(1), member =>
		{
			Assert.True(member.isTmp);
			Assert.Equal(job, member.myJob.JobID);
			Assert.DoesNotContain(member, main.npcs.NPCs);
			// Each temporary colleague has a profile picture saved as ID_tmp.png under the save
			// folder.
			Assert.True(File.Exists(Play.SaveFile("ProfilePics/" + member.ID + "_tmp.png")));
		});
		Assert.Equal(3, mission.newNPCs.Count);

		Assert.Equal(4, mission.team2.Distinct().Count());
		Assert.Same(main.relationships.GetPartnerOrBestFriendFor(0, true), mission.team2[0]);
		List<Character> newcomers = mission.team2.Where(c => c.ID > crew).ToList();
		Assert.NotEmpty(newcomers);
		// Newcomers join the crew for good, so the NPC list grows by exactly their number.
		Assert.Equal(crew + newcomers.Count, main.npcs.NPCs.Count);
		Assert.All(newcomers, c => Assert.Equal(job, c.myJob.JobID));
	}

	[Fact]
	public void APlayerWithOneFriendGetsThatFriendOnceAndNewCrewForTheRest()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 3;
		// This ends every spacebook friendship of the player except the one with NPC 5.
		foreach (Relationship friendship in main.relationships.getSpacebookFriendshipsFor(0).Where(r => r.GetOtherCharacterRecord(0).MyID != 5))
			friendship.isSpacebookFriends = false;
		AwayMission mission = new AwayMission();

		mission.SetupAwayTeams();
		Assert.Equal(5, mission.team2[0].ID);
		// That one friend appears exactly once, and the other three places are filled with
		// distinct crew.
		Assert.Single(mission.team2, c => c.ID == 5);
		Assert.Equal(4, mission.team2.Distinct().Count());
	}

	[Fact]
	public void RandomMissionsNeverDrawTheDeathMission()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 7;
		HashSet<int> drawn = new HashSet<int>();
		// A hundred draws with seed 7 are expected to hit every mission except ID 0, which is
		// reachable only through GetItem.
		for (int i = 0; i < 100; i++)
			drawn.Add(main.awayMissions.GetRandom().ID);

		Assert.DoesNotContain(0, drawn);
		Assert.Equal(main.awayMissions.AwayMissionEntries.Count - 1, drawn.Count);
		Assert.Equal(0, main.awayMissions.GetItem(0).ID);
		Assert.NotEmpty(main.awayMissions.GetItem(0).DeathText);
		// An ID with no entry gives null.
		Assert.Null(main.awayMissions.GetItem(99));
	}

	[Fact]
	public void ACrewMemberKilledOnAMissionIsCutOffEverywhereAndSavedDead()
	{
		GameMain main = Play.Load();
		NPC lost = main.npcs.GetNPC(6);
		// Friend requests in both directions involve 6, so both the pending and the sent lists
		// must be cleaned.
		main.spacebook.SendFriendRequest(6, 9);
		main.spacebook.SendFriendRequest(8, 6);

		main.KillorRemoveNPC(lost, true);
		Assert.True(lost.isDead);
		Assert.All(main.relationships.GetRelationshipsFor(6), r =>
		{
			Assert.False(r.isSpacebookFriends);
			Assert.Equal(-200, r.Strength);
		});
		Assert.DoesNotContain(6, main.npcs.GetNPC(9).pendingFriendReqs);
		Assert.DoesNotContain(main.npcs.GetNPC(8).sentFriendReqs, r => r.SeekingFriendID == 6);
		Assert.Null(main.stationJobRecords.GetJobNPC(6));
		// The NPC file is reloaded from disk to show the death was saved.
		Assert.True(new NPCContainer().Load(Play.SaveFile("npcs.xml")).GetNPC(6).isDead);
	}

	[Fact]
	public void ACrewMemberWhoLeavesKeepsTheirJobRecord()
	{
		GameMain main = Play.Load();

		// With false the NPC still reads as dead, but the job record is kept, here with job 1.
		main.KillorRemoveNPC(main.npcs.GetNPC(7), false);
		Assert.True(main.npcs.GetNPC(7).isDead);
		Assert.Equal(1, main.stationJobRecords.GetJobNPC(7).JobID);
	}
}
