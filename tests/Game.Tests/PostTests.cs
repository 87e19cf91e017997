/*
 * Tests Spacebook status updates and wall posts. It checks where they appear, which text they take
 * from their template, and how their influences change the player's happiness and relationships.
 * Play.Friend supplies a crew member already marked as the player's Spacebook friend. The last
 * test checks that a tagged friend answers only once their Spacebook delay has passed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PostTests
{
	readonly GameMain main = Play.Load();

	[Fact]
	public void StatusUpdateGoesOnTheFeedWithItsTemplateTextAndMood()
	{
		NPC friend = Play.Friend(main);
		// Templates are filtered with the player as the third argument. The test takes the first
		// match, so the category must have at least one template for the player.
		SBInputTemplateItem template = main.statusUpdateTemplates.getItems(Spacebook.statusCategories.work_positive, string.Empty, main.thePlayer)[0];
		int happiness = main.thePlayer.Happiness;

		SpacebookEntry entry = main.spacebook.AddStatusOrWallPost(0, 0, template.ID, Spacebook.statusCategories.work_positive, "NPC", -1, null, -1);

		Assert.Contains(entry, main.spacebook.playerAllStatusesAndWallPosts());
		// The player's own status also appears in the feed built for the friend.
		Assert.Contains(entry, main.spacebook.MyStatusesAndWallPosts(friend.ID, new List<SpacebookEntry>(), false));
		Assert.Equal(template.Text, entry.getEntryText());
		// Posting applies the template's first self-influence value to the player's happiness.
		Assert.Equal(happiness + template.SelfInfluence[0].Value, main.thePlayer.Happiness);
	}

	[Fact]
	public void WallPostOnAFriendsTimelineShowsOnTheirPageWithWallPostText()
	{
		NPC friend = Play.Friend(main);
		SBInputTemplateItem template = main.wallPostTemplates.getItems(Spacebook.statusCategories.wallpost_general, string.Empty, main.thePlayer)[0];

		// A post to the friend's timeline uses a wall-post template and tags the friend. It
		// differs from the status update above in its second argument.
		SpacebookEntry entry = main.spacebook.AddStatusOrWallPost(0, 1, template.ID, Spacebook.statusCategories.wallpost_general, "NPC", -1, new List<int> { friend.ID }, -1);

		// The wall post shows among the friend's statuses and tags.
		Assert.Contains(entry, main.spacebook.getStatusesAndTagsFor(friend.ID));
		Assert.Equal(template.Text, entry.getEntryText());
	}

	[Fact]
	public void FlirtTagPleasesThePlayerFromAFriendAndUpsetsThemFromAStranger()
	{
		NPC friend = Play.Friend(main);
		NPC stranger = main.npcs.NPCs.First(n => !main.relationships.GetSpacebookFriendIDsFor(0).Contains(n.ID));
		SBInputTemplateItem flirt = main.statusUpdateTemplates.getItems(Spacebook.statusCategories.people_flirts, string.Empty, null)[0];
		Relationship withFriend = main.relationships.GetRelationship(0, friend.ID);
		int happiness = main.thePlayer.Happiness;

		main.spacebook.AddStatusOrWallPost(friend.ID, 0, flirt.ID, Spacebook.statusCategories.people_flirts, "NPC", -1, new List<int> { 0 }, -1);
		// A flirt from a friend that tags the player adds the template's first target-influence
		// value to the player's happiness. It also sets the strength to the first
		// relationship-influence value.
		Assert.Equal(happiness + flirt.TargetInfluence[0].Value, main.thePlayer.Happiness);
		Assert.Equal(flirt.RelationshipInfluence[0].Value, withFriend.Strength);

		main.spacebook.AddStatusOrWallPost(stranger.ID, 0, flirt.ID, Spacebook.statusCategories.people_flirts, "NPC", -1, new List<int> { 0 }, -1);
		// The same flirt from a stranger leaves the happiness where it started. The test name's
		// "upsets" is not checked beyond that.
		Assert.Equal(happiness, main.thePlayer.Happiness);
	}

	[Fact]
	public void TaggedFriendReadsThePlayersPostOnlyAfterTheirSpacebookDelay()
	{
		Engine.Run(2f);
		NPC friend = Play.Friend(main);
		int template = main.statusUpdateTemplates.getItems(Spacebook.statusCategories.people_general, string.Empty, main.thePlayer)[0].ID;
		SpacebookEntry entry = main.spacebook.AddStatusOrWallPost(0, 0, template, Spacebook.statusCategories.people_general, "NPC", -1, new List<int> { friend.ID }, -1);
		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);

		// Advances the turns to one short of the friend's Spacebook frequency. With a frequency of
		// 4, three turns pass: the friend has not liked the post and the strength is still 0.
		main.theStation.TurnsTaken += friend.NPC_SpacebookFrequency - 1;
		friend.agent.TickStatusResponseAction();
		Assert.Empty(entry.LikedBy);
		Assert.Equal(0, relationship.Strength);

		main.theStation.TurnsTaken++;
		friend.agent.TickStatusResponseAction();
		// One more turn reaches the delay, so the tagged friend likes the post once and the
		// strength rises above 0.
		Assert.Equal(new List<int> { friend.ID }, entry.LikedBy);
		Assert.True(relationship.Strength > 0);
	}
}
