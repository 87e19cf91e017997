/*
 * Tests the Spacebook friend-request cycle between the player (ID 0) and one crew member: sending,
 * approving, rejecting, unfriending, and the answer an NPC's agent gives on its own turn. Each
 * test works on its own freshly loaded game held in main. Stranger supplies the counterpart for
 * most tests: a crew member who is not yet the player's friend and has neither the fickle nor the
 * bigoted fixed attribute. The last test instead picks a senior crew member and has it answer
 * through its agent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests
{
	/// <summary>
	/// xUnit builds a new class instance for every test, so each test gets its own copy of the
	/// saved game and no relationship changes leak between tests.
	/// </summary>
	readonly GameMain main = Play.Load();

	NPC Stranger()
	{
		// First throws if no crew member qualifies, so the loaded game must hold at least one
		// unbefriended crew member without either attribute.
		return main.npcs.NPCs.First(n => n.fixedAttribute.Attrib != Character.FixedAttribIndex.Fickleness && n.fixedAttribute.Attrib != Character.FixedAttribIndex.Bigotry
			&& !main.relationships.GetSpacebookFriendIDsFor(0).Contains(n.ID));
	}

	[Fact]
	public void ApprovedRequestMakesThemFriendsAndTheyPostAboutIt()
	{
		NPC npc = Stranger();

		main.spacebook.SendFriendRequest(0, npc.ID);
		Assert.Contains(0, npc.pendingFriendReqs);
		Assert.NotNull(main.thePlayer.GetSentFriendRequest(npc.ID));

		// Approval consumes the request on both sides: the NPC's pending list and the player's
		// sent record are both cleared.
		Assert.True(main.relationships.ApproveSpacebookFriendRequest(0, npc.ID));
		Assert.Contains(npc.ID, main.relationships.GetSpacebookFriendIDsFor(0));
		Assert.Empty(npc.pendingFriendReqs);
		Assert.Null(main.thePlayer.GetSentFriendRequest(npc.ID));
		// An approved request sets the relationship strength to 10.
		Assert.Equal(10, main.relationships.GetRelationship(0, npc.ID).Strength);
		// The new friend posts a system-category status that tags the player.
		Assert.Contains(main.spacebook.getStatusesFor(npc.ID), e => e.TemplateItemCategory == Spacebook.statusCategories.system && e.TargetNPCIDs.Contains(0));
	}

	[Fact]
	public void RejectedRequestCostsStandingAndCannotBeAnsweredAgain()
	{
		NPC npc = Stranger();
		main.spacebook.SendFriendRequest(0, npc.ID);

		Assert.True(main.relationships.RejectSpacebookFriendRequest(0, npc.ID));
		Assert.DoesNotContain(npc.ID, main.relationships.GetSpacebookFriendIDsFor(0));
		Assert.Empty(npc.pendingFriendReqs);
		Assert.Empty(main.thePlayer.sentFriendReqs);
		// A rejection leaves the strength at -10, the mirror of the +10 an approval gives.
		Assert.Equal(-10, main.relationships.GetRelationship(0, npc.ID).Strength);

		// The first answer removed the request, so a second reject or approve finds nothing,
		// returns false and leaves the strength at -10.
		Assert.False(main.relationships.RejectSpacebookFriendRequest(0, npc.ID));
		Assert.False(main.relationships.ApproveSpacebookFriendRequest(0, npc.ID));
		Assert.Equal(-10, main.relationships.GetRelationship(0, npc.ID).Strength);
		Assert.DoesNotContain(npc.ID, main.relationships.GetSpacebookFriendIDsFor(0));
	}

	[Fact]
	public void UnfriendingCostsThirtyForEachTimeThePairBecameFriends()
	{
		NPC npc = Stranger();
		Relationship relationship = main.relationships.GetRelationship(0, npc.ID);
		npc.NPC_RomanticTendency = 0;

		// Two rounds of befriending and unfriending the same NPC, so the unfriend penalty can be
		// measured as it grows.
		for (int times = 1; times <= 2; times++)
		{
			main.spacebook.SendFriendRequest(0, npc.ID);
			main.relationships.ApproveSpacebookFriendRequest(0, npc.ID);
			// A known boost is added before each removal, so the penalty shows as a clean
			// difference from the recorded value.
			relationship.AdjustStrength(50, "Hung out.", 0);
			double before = relationship.Strength;

			Assert.True(main.relationships.RemoveSpacebookFriendship(0, npc.ID));
			Assert.DoesNotContain(npc.ID, main.relationships.GetSpacebookFriendIDsFor(0));
			// The penalty is 30 times the number of times the pair became friends. Round 1 takes
			// 30 off the recorded value and round 2 takes 60; for example, 80 drops to 20.
			Assert.Equal(before - 30 * times, relationship.Strength);
		}
	}

	[Fact]
	public void HigherRankedCrewTurnDownTheNewcomersRequestUnlessSchmoozingReachesThem()
	{
		// Runs the engine for two seconds before one agent action is ticked directly.
		Engine.Run(2f);
		// The senior must outrank the player by more than one rank, which is the case where a
		// plain request is turned down.
		NPC senior = main.npcs.NPCs.First(n => n.CareerRank > main.thePlayer.TotalRank + 1 && n.fixedAttribute.Attrib != Character.FixedAttribIndex.Bigotry
			&& !main.relationships.GetSpacebookFriendIDsFor(0).Contains(n.ID));
		main.spacebook.SendFriendRequest(0, senior.ID);

		senior.agent.TickFriendshipResponseAction();

		Assert.DoesNotContain(senior.ID, main.relationships.GetSpacebookFriendIDsFor(0));
		Assert.Empty(senior.pendingFriendReqs);
		Assert.Empty(main.thePlayer.sentFriendReqs);
		// A refusal costs standing: any negative strength passes, not a set amount.
		Assert.True(main.relationships.GetRelationship(0, senior.ID).Strength < 0);

		// Schmoozing (skill 12) reaches one rank further for each level above the first.
		main.thePlayer.mySkills.Add(new CharacterSkill { SkillID = 12, SkillLevel = senior.CareerRank - main.thePlayer.TotalRank });
		// The skill level equals the rank gap. With the player at rank 1 and the senior at rank 4,
		// level 3 reaches 1 + 1 + 2 = 4, just enough for the request to be accepted.
		main.spacebook.SendFriendRequest(0, senior.ID);
		senior.agent.TickFriendshipResponseAction();
		Assert.Contains(senior.ID, main.relationships.GetSpacebookFriendIDsFor(0));
	}
}
