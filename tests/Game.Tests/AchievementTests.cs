/*
 * Covers Steam achievements and the endings record. Loading a game is expected to connect the
 * Steam object, read the five ending types and leave gamemasterinfo.xml on disk. A partner who
 * dies unlocks the star-crossed achievement and a partner who leaves does not, and both leave the
 * player single. The endings record has to survive a reload, both when the file is edited directly
 * and when leaving with a ticket marks the Money ending. Tests that write the record keep its
 * original bytes and put them back in finally, so every other test loads the same record.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class AchievementTests
{
	static string RecordFile()
	{
		// The record sits in the parent folder of Play.SaveRoot, beside the save folder rather
		// than inside it.
		return Path.Combine(Path.GetDirectoryName(Play.SaveRoot), "gamemasterinfo.xml");
	}

	/// <summary>
	/// Both sides are linked: the dating flag on the relationship between ID 0 (the player, as
	/// GetRelationship is called) and the partner, status 2 on each, and each pointing at the
	/// other's ID.
	/// </summary>
	static void Date(GameMain main, NPC partner)
	{
		main.relationships.GetRelationship(0, partner.ID).isDating = true;
		main.thePlayer.RelationshipStatus = partner.RelationshipStatus = 2;
		main.thePlayer.RelationshipWith = partner.ID;
		partner.RelationshipWith = 0;
	}

	[Fact]
	public void TheSteamObjectConnectsAndAPartnersDeathUnlocksItsAchievement()
	{
		GameMain main = Play.Load();
		Assert.NotNull(Steamworks.SteamInterface);
		// These are the ending types in the order the loaded record lists them.
		Assert.Equal(new[] { "Career", "Romance", "Money", "Bribery", "Schmoozing" }, Steamworks.Instance.completionInfo.infoItems.Select(i => i.endingType));
		Assert.True(File.Exists(RecordFile()));
		NPC partner = main.npcs.GetNPC(5);
		Date(main, partner);

		// The second argument is true here, for a death; the next test passes false for a partner
		// who leaves.
		main.KillorRemoveNPC(partner, true);
		Assert.True(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_MISC_STAR_CROSSED"));
		// After the death the player is expected to be single again: no partner ID (-1) and status
		// 0.
		Assert.Equal(-1, main.thePlayer.RelationshipWith);
		Assert.Equal(0, main.thePlayer.RelationshipStatus);
	}

	[Fact]
	public void APartnerWhoLeavesFreesThePlayerWithoutTheAchievement()
	{
		GameMain main = Play.Load();
		NPC partner = main.npcs.GetNPC(5);
		Date(main, partner);
		main.thePlayer.Happiness = 70;

		main.KillorRemoveNPC(partner, false);
		Assert.False(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_MISC_STAR_CROSSED"));
		Assert.Equal(0, main.thePlayer.RelationshipStatus);
		// Starting from 70, the departure is expected to leave happiness at 10, a loss of 60.
		Assert.Equal(10, main.thePlayer.Happiness);
	}

	[Fact]
	public void TheEndingsRecordIsLoadedNotReset()
	{
		Play.Load();
		byte[] original = File.ReadAllBytes(RecordFile());
		try
		{
			// The file is edited through a fresh GameMasterInfo. The following Play.Load must read
			// it back rather than write defaults: Romance is true and Money is still false.
			GameMasterInfo record = new GameMasterInfo().Load(RecordFile());
			record.GetItem("Romance").completed = true;
			record.Save(RecordFile());

			Play.Load();
			Assert.True(Steamworks.Instance.completionInfo.GetItem("Romance").completed);
			Assert.False(Steamworks.Instance.completionInfo.GetItem("Money").completed);
		}
		finally
		{
			// The original bytes go back even when an assert fails, so later tests start from the
			// same record.
			File.WriteAllBytes(RecordFile(), original);
		}
	}

	[Fact]
	public void LeavingWithATicketRecordsTheMoneyEndingForLaterGamesAndCountsCompletedEndings()
	{
		GameMain main = Play.Load();
		byte[] original = File.ReadAllBytes(RecordFile());
		try
		{
			main.theStation.SickbayThreshold = -80;
			// With Career already complete, the Money ending makes two endings, which the test
			// expects to unlock ACH_GAME_TWO but not ACH_GAME_ALL.
			Steamworks.Instance.completionInfo.GetItem("Career").completed = true;
			// The leave handler is not public, so it is reached by reflection and called with its
			// one argument as null.
			MethodInfo leave = typeof(StoryWatcher).GetMethod("DefinitelyLeaveStationTicket", BindingFlags.NonPublic | BindingFlags.Instance);

			leave.Invoke(main.storyWatcher, new object[] { null });
			Assert.True(main.theStation.wonGame);
			Assert.True(Steamworks.Instance.completionInfo.GetItem("Money").completed);
			Assert.False(Steamworks.Instance.completionInfo.GetItem("Bribery").completed);
			Assert.True(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_WIN_MONEY"));
			Assert.True(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_COMPLETE_DOCTOR"));
			Assert.True(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_GAME_TWO"));
			Assert.False(Steamworks.SteamInterface.IsAchievementUnlocked("ACH_GAME_ALL"));

			// The Money ending is seen after a reload, so it was written to the file and not only
			// held in memory.
			Play.Load();
			Assert.True(Steamworks.Instance.completionInfo.GetItem("Money").completed);
		}
		finally
		{
			File.WriteAllBytes(RecordFile(), original);
		}
	}
}
