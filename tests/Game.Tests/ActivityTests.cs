/*
 * Drives group activities through the loaded game. SetUpActivity sends the invitations and records
 * each invitee's answer on a SocialEvent. ProcessCheckIns then has the accepters post to
 * Spacebook, and DoActivity finishes the event and records it for everyone who took part. Each
 * test calls Play.Load() first and asserts on the GameMain it returns, fixing UnityEngine.Random's
 * seed wherever an outcome depends on rolls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActivityTests
{
	[Fact]
	public void NpcHostedEventGoesFromInvitationsToCheckInsAndOutcome()
	{
		GameMain main = Play.Load();
		// The fixed seed makes the rolls below repeat on every run, and the check-in and outcome
		// assertions depend on that sequence.
		UnityEngine.Random.seed = 1;
		main.npcs.GetNPC(6).Quirkiness = 100;
		main.npcs.GetNPC(7).Quirkiness = 100;
		GroupActivity karaoke = main.groupActivities.activities[0];
		SocialEvent evt = new SocialEvent();

		// Host 5 invites 6 and 7. The event is expected to be registered under its own ID, and the
		// host counts as an accepter alongside the invitees.
		karaoke.SetUpActivity(5, new List<int> { 6, 7 }, true, evt);
		Assert.Same(evt, main.events.getEvent(evt.ID));
		Assert.True(main.npcs.GetNPC(5).GetCharacterEvent(evt.ID).Accepted);
		Assert.True(main.npcs.GetNPC(6).GetCharacterEvent(evt.ID).Accepted);
		Assert.True(main.npcs.GetNPC(7).GetCharacterEvent(evt.ID).Accepted);

		evt.ProcessCheckIns();
		// Single also checks that 6 posts exactly once: a check-in that names 7, who has moved to
		// the activity's location.
		SpacebookEntry checkIn = main.spacebook.StatusesAndWallPosts.Single(e => e.CreatorID == 6);
		Assert.Equal("Checkin", checkIn.TargetType);
		Assert.Equal(new List<int> { 7 }, checkIn.TargetNPCIDs);
		Assert.Equal(karaoke.LocationID, main.npcs.GetNPC(7).CurrentLocation);

		karaoke.DoActivity(evt);
		Assert.True(evt.Finished);
		// The host's closing status is the newest entry, tagged with the event and both invitees.
		// All three characters keep a record of the activity with 5 as host.
		SpacebookEntry status = main.spacebook.StatusesAndWallPosts.Last();
		Assert.Equal(5, status.CreatorID);
		Assert.Equal(evt.ID, status.EventID);
		Assert.Equal(new List<int> { 6, 7 }, status.TargetNPCIDs);
		Assert.All(new[] { 5, 6, 7 }, id => Assert.Contains(main.npcs.GetNPC(id).myLastEvents, r => r.RefID == karaoke.ID && r.HostID == 5));
	}

	[Fact]
	public void InviteesRefuseWhenBusyOutrankingOrDislikingTheHostAndOnlyAcceptersCheckIn()
	{
		GameMain main = Play.Load();
		// Each invitee is set up for a different refusal. 6 is busy, 8 dislikes the host (both
		// sides of the relationship at -60), 4 is left to the loaded data to outrank the host, and
		// 9 is expected to accept.
		main.npcs.GetNPC(6).waitingForEventToEnd = true;
		Relationship disliked = main.relationships.GetRelationship(8, 5);
		disliked.Character1Record.PlatonicStrength = disliked.Character2Record.PlatonicStrength = -60;
		main.npcs.GetNPC(9).Quirkiness = 100;
		// Taken before the invitations, because a busy refusal is expected to weaken the host's
		// relationship with 6.
		double busyBefore = main.relationships.GetRelationship(5, 6).Strength;
		SocialEvent evt = new SocialEvent();

		main.groupActivities.activities[0].SetUpActivity(5, new List<int> { 6, 4, 8, 9 }, true, evt);
		Assert.Equal("Busy with other people.", main.npcs.GetNPC(6).GetCharacterEvent(evt.ID).ReasonText);
		Assert.Equal("Considers themselves too high ranking for the host.", main.npcs.GetNPC(4).GetCharacterEvent(evt.ID).ReasonText);
		Assert.Equal("Doesn't like the host enough.", main.npcs.GetNPC(8).GetCharacterEvent(evt.ID).ReasonText);
		Assert.All(new[] { 6, 4, 8 }, id => Assert.False(main.npcs.GetNPC(id).GetCharacterEvent(evt.ID).Accepted));
		Assert.True(main.relationships.GetRelationship(5, 6).Strength < busyBefore);
		Assert.False(main.npcs.GetNPC(6).InvitedToGroupActivity(main.npcs.GetNPC(6).GetCharacterEvent(evt.ID)));

		evt.ProcessCheckIns();
		// Only 9 accepted, so it makes the only post, and that post names nobody.
		SpacebookEntry checkIn = main.spacebook.StatusesAndWallPosts.Single();
		Assert.Equal(9, checkIn.CreatorID);
		Assert.Empty(checkIn.TargetNPCIDs);
	}

	[Fact]
	public void EachRefusalByThePlayerCostsTheHostMoreUntilAnAcceptance()
	{
		GameMain main = Play.Load();
		GroupActivity club = main.groupActivities.activities[2];
		// Three separate invitations from host 5 to the player (ID 0), so each can be answered in
		// turn.
		int[] invitations = Enumerable.Range(0, 3).Select(i => club.SetUpActivity(5, new List<int> { 0 }, false, new SocialEvent()).EventID).ToArray();
		Relationship withHost = main.relationships.GetRelationship(5, 0);
		double start = withHost.Strength;

		main.thePlayer.ProcessInvitation(invitations[0], false);
		double afterFirst = withHost.Strength;
		Assert.True(afterFirst < start);
		main.thePlayer.ProcessInvitation(invitations[1], false);
		Assert.Equal(2, main.npcs.GetNPC(5).RejectedByPlayer);
		// The second refusal costs twice the first, to 6 decimal places. For example, if the first
		// drop is 1.5, the second must be 3.0.
		Assert.Equal(2 * (start - afterFirst), afterFirst - withHost.Strength, 6);
		Assert.True(main.thePlayer.GetCharacterEvent(invitations[1]).Responded);

		main.thePlayer.ProcessInvitation(invitations[2], true);
		// An acceptance resets the host's count of the player's refusals.
		Assert.Equal(0, main.npcs.GetNPC(5).RejectedByPlayer);
		Assert.True(main.thePlayer.GetCharacterEvent(invitations[2]).Accepted);
	}

	[Fact]
	public void RepeatingAnActivityShrinksItsRewards()
	{
		GameMain main = Play.Load();
		GroupActivity karaoke = main.groupActivities.activities[0];
		int interest = karaoke.GetActivityInterests().Single();
		NPC fresh = main.npcs.GetNPC(5);
		NPC regular = main.npcs.GetNPC(6);
		// Gives 6 three earlier karaoke records, so the activity is a repeat for 6 but new for 5.
		for (int i = 0; i < 3; i++)
			regular.AddToMyEventsRecord(new CharacterEventToday { Type = karaoke.Type, RefID = karaoke.ID, HostID = 6 });
		double freshBefore = InterestValue(fresh, interest);
		double regularBefore = InterestValue(regular, interest);

		foreach (NPC host in new[] { fresh, regular })
		{
			SocialEvent evt = new SocialEvent();
			karaoke.SetUpActivity(host.ID, null, true, evt);
			// Reseeding before each run gives both hosts the same rolls, so the gap between 10 and
			// 4 below comes only from the earlier records.
			UnityEngine.Random.seed = 1;
			karaoke.DoActivity(evt);
			Assert.True(evt.Finished);
		}

		Assert.Equal(10, InterestValue(fresh, interest) - freshBefore);
		Assert.Equal(4, InterestValue(regular, interest) - regularBefore);
	}

	[Fact]
	public void LettingThemWinInAGameRollsPanderingToAuthority()
	{
		GameMain main = Play.Load();
		// The choice window's third button and a text item, as their prefabs are laid out.
		new GameObject("Button3").AddComponent<UIButton>().transform.parent = ((GameObject)Resources.Load("Panels/Choices/ActivityDecisionPoint")).transform;
		new GameObject("Label").AddComponent<UILabel>().transform.parent = ((GameObject)Resources.Load("Panels/TimePassing/TimePassingTextItem")).transform;
		// Leaves skill 10 as the player's only one of the two, at level 3, which is the level the
		// result text must report.
		main.thePlayer.mySkills.RemoveAll(s => s.SkillID == 10 || s.SkillID == 11);
		main.thePlayer.mySkills.Add(new CharacterSkill { SkillID = 10, SkillLevel = 3 });

		new ActivitySupportMethods().PlayAGame(null);
		GameObject letThemWin = GameObject.Find("ActivityDecisionPoint").GetComponentsInChildren<UIButton>().Single(b => b.name == "Button3").gameObject;
		Play.InFrame(() => UIEventListener.Get(letThemWin).onClick(letThemWin));

		string[] texts = main.screenActivityGUI.tablePanel.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();
		// Only the first two labels are checked. The reward percentage is then expected to be 1.5.
		Assert.Equal(new[] { "YOU DECIDE TO LET THEM WIN.", "YOUR 'PANDERING TO AUTHORITY' SKILL LEVEL IS 3" }, texts.Take(2));
		Assert.Equal(1.5, main.screenActivityGUI.rewardsPercentage);
	}

	static double InterestValue(Character character, int interestID)
	{
		// Sums every entry with that ID, giving 0 if the character has none.
		return character.myInterests.Where(i => i.InterestID == interestID).Sum(i => i.Value);
	}
}
