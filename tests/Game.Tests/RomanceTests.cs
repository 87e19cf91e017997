/*
 * Tests romantic relationships. It covers requests, approval, rejection, breaking up, leaving one
 * partner for another, and jealousy. Dating sends and approves a request between the player and a
 * partner but ignores both results, so the tests using it must already meet the conditions for a
 * request, such as being friends. Play.Friend supplies that friend in most tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RomanceTests
{
	readonly GameMain main = Play.Load();

	NPC Dating(NPC partner)
	{
		main.spacebook.SendRelationshipRequest(0, partner.ID);
		main.relationships.ApproveRelationshipRequest(0, partner.ID);
		return partner;
	}

	[Fact]
	public void FriendAcceptingThePlayersRequestStartsTheirRelationship()
	{
		NPC friend = Play.Friend(main);

		// A request needs an existing Spacebook friendship; it is queued on the friend's pending
		// list.
		Assert.True(main.spacebook.SendRelationshipRequest(0, friend.ID));
		Assert.Contains(0, friend.pendingRelationshipReqs);

		// Approval sets dating on the relationship and the dating status on both characters. Each
		// side records the other's ID and both request lists are cleared. The player's romance
		// count becomes 1.
		Assert.True(main.relationships.ApproveRelationshipRequest(0, friend.ID));
		Assert.True(main.relationships.GetRelationship(0, friend.ID).isDating);
		Assert.Equal((int)RelationshipType.dating, main.thePlayer.RelationshipStatus);
		Assert.Equal(friend.ID, main.thePlayer.RelationshipWith);
		Assert.Equal((int)RelationshipType.dating, friend.RelationshipStatus);
		Assert.Equal(0, friend.RelationshipWith);
		Assert.Empty(friend.pendingRelationshipReqs);
		Assert.Empty(main.thePlayer.sentRelationshipReqs);
		Assert.Equal(1, main.thePlayer.NoOfRomances);
	}

	[Fact]
	public void RequestGoesOnlyToAnUnattachedFriendAndOnlyOnce()
	{
		NPC friend = Play.Friend(main);
		NPC stranger = main.npcs.NPCs.First(n => !main.relationships.GetSpacebookFriendIDsFor(0).Contains(n.ID));

		// A request to a non-friend returns false and queues nothing.
		Assert.False(main.spacebook.SendRelationshipRequest(0, stranger.ID));
		Assert.Empty(stranger.pendingRelationshipReqs);

		Assert.True(main.spacebook.SendRelationshipRequest(0, friend.ID));
		// A second request while one is pending returns false, so the pending list keeps a single
		// entry.
		Assert.False(main.spacebook.SendRelationshipRequest(0, friend.ID));
		Assert.Single(friend.pendingRelationshipReqs);

		main.relationships.ApproveRelationshipRequest(0, friend.ID);
		// Once the pair are dating, a new request is refused.
		Assert.False(main.spacebook.SendRelationshipRequest(0, friend.ID));
		Assert.Empty(friend.pendingRelationshipReqs);
	}

	[Fact]
	public void RejectedRequestCostsTheAskerAndLeavesBothSingle()
	{
		NPC friend = Play.Friend(main);
		main.spacebook.SendRelationshipRequest(0, friend.ID);

		Assert.True(main.relationships.RejectRelationshipRequest(0, friend.ID));

		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);
		Assert.False(relationship.isDating);
		Assert.NotEqual((int)RelationshipType.dating, main.thePlayer.RelationshipStatus);
		Assert.Empty(friend.pendingRelationshipReqs);
		Assert.Empty(main.thePlayer.sentRelationshipReqs);
		// A refusal costs the asker more: -60 platonic strength in the player's record against -20
		// in the friend's.
		Assert.Equal(-60, relationship.GetCharacterRecord(0).PlatonicStrength);
		Assert.Equal(-20, relationship.GetCharacterRecord(friend.ID).PlatonicStrength);
	}

	[Fact]
	public void BreakingUpOrLeavingForSomeoneElseEndsDatingOnBothSides()
	{
		// a needs at least two Spacebook friends: b to date first and c to take a away.
		NPC a = main.npcs.NPCs.First(n => main.relationships.GetSpacebookFriendsFor(n.ID).Count >= 2);
		List<Character> friends = main.relationships.GetSpacebookFriendsFor(a.ID);
		Character b = friends[0];
		Character c = friends[1];
		main.spacebook.SendRelationshipRequest(a.ID, b.ID);
		main.relationships.ApproveRelationshipRequest(a.ID, b.ID);

		main.spacebook.SendRelationshipRequest(c.ID, a.ID);
		// c's request to a is approved even though a is dating b. a moves to c and b is left with
		// RelationshipWith -1.
		Assert.True(main.relationships.ApproveRelationshipRequest(c.ID, a.ID));
		Assert.False(main.relationships.GetRelationship(a.ID, b.ID).isDating);
		Assert.Equal(-1, b.RelationshipWith);
		Assert.Equal(c.ID, a.RelationshipWith);

		Assert.True(main.relationships.BreakupRelationship(a.ID, c.ID));
		Assert.False(main.relationships.GetRelationship(a.ID, c.ID).isDating);
		Assert.Equal(-1, a.RelationshipWith);
		Assert.Equal(-1, c.RelationshipWith);
		// After the breakup both sides have RelationshipWith -1, and c becomes notSeeking.
		Assert.Equal((int)RelationshipType.notSeeking, c.RelationshipStatus);
		// c posts an events_dumped status that tags a.
		Assert.Contains(main.spacebook.getStatusesFor(c.ID), e => e.TemplateItemCategory == Spacebook.statusCategories.events_dumped && e.TargetNPCIDs.Contains(a.ID));
		// Breaking up a pair who are no longer dating returns false.
		Assert.False(main.relationships.BreakupRelationship(a.ID, c.ID));
	}

	[Fact]
	public void PartnerNotSeenTodayGrowsJealousAndTheRelationshipSuffers()
	{
		NPC partner = Dating(Play.Friend(main));
		Relationship relationship = main.relationships.GetRelationship(0, partner.ID);
		double strength = relationship.Strength;

		// With the partner not seen today, the check reports NEGLECTED, sets the jealousy to 30
		// and costs 6 strength.
		Assert.Contains("NEGLECTED", main.thePlayer.CheckRomanticPartnerStatus());
		Assert.Equal(30, relationship.Jealousy);
		Assert.Equal(strength - 6, relationship.Strength);

		main.thePlayer.AddCharacterSeenToday(partner.ID);
		int happiness = main.thePlayer.Happiness;
		Assert.DoesNotContain("JEALOUS", main.thePlayer.CheckRomanticPartnerStatus());
		Assert.Equal(30, relationship.Jealousy);
		// Once the partner has been seen, the check reports no jealousy, keeps the jealousy at 30
		// and adds 4 happiness.
		Assert.Equal(happiness + 4, main.thePlayer.Happiness);
	}

	[Fact]
	public void FriendsJealousyCostsStandingFromFifteenAndContactClearsIt()
	{
		NPC friend = Play.Friend(main);
		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);

		// Seven raises of 2 give 14 in all and cost nothing, each returning false.
		for (int day = 1; day <= 7; day++)
			Assert.False(relationship.IncreaseJealousy(2, friend.ID));
		Assert.Equal(0, relationship.Strength);

		// The eighth raise takes the total to 16, past the fifteen in the test's name. It returns
		// true and costs 3 strength.
		Assert.True(relationship.IncreaseJealousy(2, friend.ID));
		Assert.Equal(-3, relationship.Strength);

		relationship.ResetJealousy();
		// After a reset the count starts over, so a single raise of 2 is again below the
		// threshold.
		Assert.False(relationship.IncreaseJealousy(2, friend.ID));
	}
}
