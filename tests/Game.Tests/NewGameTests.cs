/*
 * Tests that finishing game creation leaves a complete save. It checks for the named player with
 * job 1, at least two crew members, at least one Spacebook friend, no duplicate relationship
 * pairs, and a profile picture for the player and for every NPC.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewGameTests
{
	[Fact]
	public void FinishCreatesTheStationCrewAndSaveThatLoadBack()
	{
		GameMain main = Play.Load();
		Assert.Equal("ALEX", main.thePlayer.FirstName);
		Assert.Equal(1, main.thePlayer.myJob.JobID);
		Assert.True(main.npcs.NPCs.Count >= 2);
		Assert.NotEmpty(main.relationships.GetSpacebookFriendIDsFor(0));
		// Each pair is sorted before the duplicate check, so (3,0) and (0,3) both become (0,3).
		// The count matches only if no pair of characters has two relationship records.
		Assert.Equal(main.relationships.Relationships.Count, main.relationships.Relationships
			.Select(r => (System.Math.Min(r.CharacterID_1, r.CharacterID_2), System.Math.Max(r.CharacterID_1, r.CharacterID_2))).Distinct().Count());
		Assert.True(File.Exists(Play.SaveFile("ProfilePics/0.png")));
		Assert.All(main.npcs.NPCs, npc => Assert.True(File.Exists(Play.SaveFile("ProfilePics/" + npc.ID + ".png"))));
	}
}
