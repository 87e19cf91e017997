/*
 * Covers the player's aspirations. It checks that owning an asked-for item completes the
 * aspiration and pays its reward only once, that three distinct aspirations are handed out, that a
 * likes aspiration needs strictly more likes than its ConditionValue, and that an attribute
 * aspiration is not chosen when the attributes are already at 50.
 */
using System.Linq;
using Xunit;

public class AspirationTests
{
	/// <summary>
	/// Likes, RaiseAttribute and OwnItem are aspiration IDs, while Hyperspanner is an item ID
	/// passed to BuyItem, so the two fives index different tables.
	/// </summary>
	const int Likes = 1, RaiseAttribute = 5, OwnItem = 6, Hyperspanner = 5;

	[Fact]
	public void OwningTheItemAnAspirationAsksForCompletesItOnTheNextActionOnce()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 11;
		Player player = main.thePlayer;
		player.TodayActions = player.MaxActions;
		// The hand-made wish plus two generated ones make three; after it is achieved the test
		// still expects three unachieved, so a replacement is drawn.
		CharacterAspiration wish = new CharacterAspiration { ID = OwnItem, Target = Hyperspanner };
		player.myAspirations.Add(wish);
		player.GenerateAspiration(false);
		player.GenerateAspiration(false);
		int charisma = player.CharismaXP, happiness = player.Happiness;

		// This gives the player enough creds to buy the item.
		player.WealthKarmaCreds = 200;
		player.BuyItem(Hyperspanner);
		Play.InFrame(main.DoPlayerAction);

		Assert.True(wish.Achieved);
		// Achieving it gives 15 charisma XP and 10 happiness; the second action must not pay these
		// again.
		Assert.Equal(charisma + 15, player.CharismaXP);
		Assert.Equal(happiness + 10, player.Happiness);
		Assert.Equal(3, player.UnachievedAspirations());

		Play.InFrame(main.DoPlayerAction);
		Assert.Equal(charisma + 15, player.CharismaXP);
	}

	[Fact]
	public void APlayerWithoutAspirationsIsGivenThreeDifferentOnes()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;

		Play.InFrame(player.CheckAspirations);

		Assert.Equal(3, player.UnachievedAspirations());
		Assert.Equal(3, player.myAspirations.Select(a => a.ID).Distinct().Count());
	}

	[Fact]
	public void ALikesAspirationNeedsMoreLikesThanItsCondition()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 7;
		Player player = main.thePlayer;
		SpacebookEntry status = main.spacebook.AddStatusOrWallPost(0, 0, -1, Spacebook.statusCategories.none, "Job", 1);
		CharacterAspiration wish = player.GenerateAspiration(Likes, false);
		player.GenerateAspiration(false);
		player.GenerateAspiration(false);
		int needed = main.aspirations.GetAspiration(Likes).ConditionValue;

		// This adds likers 1 to needed, exactly ConditionValue likes (say 4: likers 1 to 4), which
		// is not enough. The extra liker needed + 1 makes 5, and the wish is achieved.
		for (int npc = 1; npc <= needed; npc++)
			status.LikedBy.Add(npc);
		player.CheckAspirations();
		Assert.False(wish.Achieved);

		status.LikedBy.Add(needed + 1);
		Play.InFrame(player.CheckAspirations);
		Assert.True(wish.Achieved);
	}

	[Fact]
	public void NoAttributeAspirationIsSetForAnAttributeAlreadyAtFifty()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 5;
		Player player = main.thePlayer;
		// With both attributes at 50, asking for RaiseAttribute is expected to return some other
		// aspiration.
		player.Happiness = 50;
		player.Health = 50;

		Assert.NotEqual(RaiseAttribute, player.GenerateAspiration(RaiseAttribute, false).ID);
	}
}
