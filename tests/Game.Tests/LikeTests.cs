/*
 * Tests how the player's likes and unlikes on a friend's Spacebook post move relationship
 * strength. PostBy marks the poster as the player's Spacebook friend. It then picks the first
 * status template in a category whose LikeIsDesirable flag matches the request, and adds a post by
 * that friend, tagging any IDs it is given. Each test then likes the post as player 0 and reads
 * the strengths back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LikeTests
{
	readonly GameMain main = Play.Load();

	IEnumerable<NPC> Plain()
	{
		return main.npcs.NPCs.Where(n => n.fixedAttribute.Attrib != Character.FixedAttribIndex.Fickleness && n.fixedAttribute.Attrib != Character.FixedAttribIndex.Bigotry);
	}

	SpacebookEntry PostBy(NPC friend, Spacebook.statusCategories category, bool likeIsDesirable, params int[] tagged)
	{
		main.relationships.GetRelationship(0, friend.ID).isSpacebookFriends = true;
		// First throws if the category has no template with the wanted LikeIsDesirable value.
		int template = main.statusUpdateTemplates.getItems(category, string.Empty, null).First(t => t.LikeIsDesirable == likeIsDesirable).ID;
		return main.spacebook.AddStatusOrWallPost(friend.ID, 0, template, category, "NPC", -1, tagged.ToList(), -1);
	}

	[Fact]
	public void LikingAFriendsPostRaisesTheFriendshipAndUnlikingTakesMoreBack()
	{
		NPC friend = Plain().First();
		SpacebookEntry post = PostBy(friend, Spacebook.statusCategories.work_positive, true);
		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);

		post.AddLike(0);
		Assert.Equal(new List<int> { 0 }, post.LikedBy);
		// A like on a desirable post adds 5, from 0 to 5.
		Assert.Equal(5, relationship.Strength);

		post.RemoveLike(0);
		Assert.Empty(post.LikedBy);
		// Unliking takes back 10, twice what the like gave, so the strength ends at -5 rather than
		// at 0.
		Assert.Equal(-5, relationship.Strength);
	}

	[Fact]
	public void RepeatLikeCountsOnceAndTheNextPostByThatFriendTheSameDayGivesLess()
	{
		NPC friend = Plain().First();
		SpacebookEntry first = PostBy(friend, Spacebook.statusCategories.work_positive, true);
		SpacebookEntry second = PostBy(friend, Spacebook.statusCategories.work_positive, true);
		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);

		first.AddLike(0);
		// The second like by the same character is ignored: LikedBy keeps one entry and the
		// strength stays at 5.
		first.AddLike(0);
		Assert.Single(first.LikedBy);
		Assert.Equal(5, relationship.Strength);

		second.AddLike(0);
		// A like on the same friend's next post that day adds only 1, taking the strength from 5
		// to 6.
		Assert.Equal(6, relationship.Strength);
	}

	[Fact]
	public void LikingAnUndesirablePostCostsStandingWithThePosterAndTheTagged()
	{
		NPC friend = Plain().First();
		NPC insulted = Plain().Skip(1).First();
		SpacebookEntry insult = PostBy(friend, Spacebook.statusCategories.people_insults, false, insulted.ID);

		insult.AddLike(0);

		Assert.Contains(0, insult.LikedBy);
		// Liking an undesirable post costs 5 with the poster.
		Assert.Equal(-5, main.relationships.GetRelationship(0, friend.ID).Strength);
		// The character tagged in the post also loses 5.
		Assert.Equal(-5, main.relationships.GetRelationship(0, insulted.ID).Strength);
	}
}
