/*
 * Tests the player's and NPCs' purchases from the loaded game. These cover buying extra actions at
 * a rising price, the balance check, per-item ownership limits, consumables, player-only items,
 * and the days-left text on an inventory listing. Each test calls Play.Load() and sets the buyer's
 * KarmaCreds itself before buying.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Shop asset IDs as the tests use them: an ownable item, a consumable, and one that only the
	/// player may buy.
	/// </summary>
	const int Hyperspanner = 5, SnackPack = 1, ShuttleTicket = 36;

	static int SkillXP(Character c, int skill)
	{
		// Total XP across the character's entries for that skill, or 0 if there are none.
		return c.mySkills.Where(s => s.SkillID == skill).Sum(s => s.SkillXP);
	}

	static double Interest(Character c, int interest)
	{
		return c.myInterests.Where(i => i.InterestID == interest).Sum(i => i.Value);
	}

	[Fact]
	public void BuyingTwoActionsAddsThemForTheirPrice()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		player.TodayActions = 0;
		player.WealthKarmaCreds = 1000;
		// Read before buying, because each purchase raises ExtraActionCost.
		int price = player.ExtraActionCost * 2;

		main.playerActions.Buy2Actions(null);

		Assert.Equal(2, player.TodayActions);
		Assert.Equal(1000 - price, player.WealthKarmaCreds);
	}

	[Fact]
	public void EveryActionBoughtRaisesThePriceOfTheNext()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		player.TodayActions = 0;
		player.WealthKarmaCreds = 2000;

		main.playerActions.Buy2Actions(null);
		main.playerActions.Buy4Actions(null);

		Assert.Equal(6, player.TodayActions);
		// The price is 100 times one more than the actions already bought. Two actions cost 100
		// each, then four cost 300 each, leaving 2000 - 200 - 1200 = 600 and a next price of 700.
		Assert.Equal(2000 - 2 * 100 - 4 * 300, player.WealthKarmaCreds);
		Assert.Equal(7 * 100, player.ExtraActionCost);
	}

	[Fact]
	public void ActionsAreNotSoldWithoutTheKarmaCredsForThem()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		player.TodayActions = 0;
		// One credit short of four actions, so nothing may be sold and the balance must stay the
		// same.
		player.WealthKarmaCreds = player.ExtraActionCost * 4 - 1;

		Play.InFrame(() => main.playerActions.Buy4Actions(null));

		Assert.Equal(0, player.TodayActions);
		Assert.Equal(player.ExtraActionCost * 4 - 1, player.WealthKarmaCreds);
	}

	[Fact]
	public void BuyingAnItemChargesItsPriceGrantsItsRewardsAndPostsIt()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		player.WealthKarmaCreds = 200;
		Asset item = main.shopAssets.getAsset(Hyperspanner);
		int skill = SkillXP(player, 2);
		double tech = Interest(player, 11), shopping = Interest(player, 9);

		// && runs BuyItem only if the balance check passes. The player's rewards come from the
		// separate DoRewards call: 30 XP in skill 2, plus 10 each in interests 11 and 9.
		Assert.True(player.CheckKarmaCredsPurchase(item.PurchaseCostKarmaCreds, true) && player.BuyItem(item.AssetID));
		player.DoRewards(item.Rewards, "S.H.O.P. Item");

		Assert.True(player.CheckAssetOwnership(Hyperspanner));
		Assert.Equal(200 - item.PurchaseCostKarmaCreds, player.WealthKarmaCreds);
		Assert.Equal(skill + 30, SkillXP(player, 2));
		Assert.Equal(tech + 10, Interest(player, 11));
		Assert.Equal(shopping + 10, Interest(player, 9));
		Assert.Contains(main.spacebook.StatusesAndWallPosts, e => e.CreatorID == 0 && e.TargetType == "Item" && e.NonNPCTargetID == Hyperspanner);
	}

	[Fact]
	public void APurchaseMayUseTheWholeBalanceButNoMore()
	{
		GameMain main = Play.Load();
		main.thePlayer.WealthKarmaCreds = 120;

		// The whole balance may be spent, but a single credit more is refused.
		Assert.True(main.thePlayer.CheckKarmaCredsPurchase(120, false));
		Assert.False(main.thePlayer.CheckKarmaCredsPurchase(121, false));
	}

	[Fact]
	public void ACopyBeyondTheOwnedLimitIsRefusedAndNotCharged()
	{
		GameMain main = Play.Load();
		NPC npc = main.npcs.GetNPC(5);
		npc.WealthKarmaCreds = 1000;

		Assert.True(npc.BuyItem(Hyperspanner));
		// The second copy is refused without charging, so the quantity stays at 1 and the price is
		// taken only once.
		Assert.False(npc.BuyItem(Hyperspanner));

		Assert.Equal(1, npc.GetMyAsset(Hyperspanner).Quantity);
		Assert.Equal(1000 - main.shopAssets.getAsset(Hyperspanner).PurchaseCostKarmaCreds, npc.WealthKarmaCreds);
	}

	[Fact]
	public void ConsumablesAreNotKeptSoNoLimitApplies()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		int owned = player.myAssets.Count, creds = player.WealthKarmaCreds;

		Assert.True(player.BuyItem(SnackPack));
		Assert.True(player.BuyItem(SnackPack));

		Assert.Equal(owned, player.myAssets.Count);
		// Both snack packs are charged, yet the owned assets do not grow.
		Assert.Equal(creds - 2 * main.shopAssets.getAsset(SnackPack).PurchaseCostKarmaCreds, player.WealthKarmaCreds);
	}

	[Fact]
	public void AnNPCsPurchasePaysItsRewardsButOnlyThePlayerMayBuyTheShuttleTicket()
	{
		GameMain main = Play.Load();
		NPC npc = main.npcs.GetNPC(5);
		npc.WealthKarmaCreds = 20000;
		main.thePlayer.WealthKarmaCreds = 20000;
		int skill = SkillXP(npc, 2);

		// Unlike the player test above, no DoRewards call is made here: the NPC's purchase alone
		// is expected to add the 30 XP.
		Assert.True(npc.BuyItem(Hyperspanner));
		Assert.False(npc.BuyItem(ShuttleTicket));
		Assert.True(main.thePlayer.BuyItem(ShuttleTicket));

		Assert.Equal(skill + 30, SkillXP(npc, 2));
		Assert.False(npc.CheckAssetOwnership(ShuttleTicket));
		Assert.True(main.thePlayer.CheckAssetOwnership(ShuttleTicket));
	}

	[Fact]
	public void RepairingAnItemRefreshesTheDaysLeftOnItsListing()
	{
		GameMain main = Play.Load();
		const int YogaMat = 4;
		// The inventory window and a listing, as their prefabs are laid out.
		GameObject window = (GameObject)Resources.Load("Panels/InventoryWindow");
		window.AddComponent<UIPanelX>();
		GameObject content = new GameObject("WindowContentPanel");
		content.AddComponent<UIPanel>();
		content.transform.parent = window.transform;
		new GameObject("Table").AddComponent<UITable>().transform.parent = content.transform;
		GameObject effects = new GameObject("Effects");
		effects.AddComponent<UILabel>();
		effects.transform.parent = ((GameObject)Resources.Load("Panels/Components/InventoryItem")).transform;
		main.thePlayer.WealthKarmaCreds = 500;
		Assert.True(main.thePlayer.BuyItem(YogaMat));
		CharacterAsset mat = main.thePlayer.GetMyAsset(YogaMat);
		// Bought three days ago and showing 2 days left, so the listing counts down from 5 days.
		mat.dateBought = main.theStation.stationTime.AddDays(-3);
		Scene.Add<GUIController>(main.windowXMgr.gameObject);
		GUIInventory inventory = Scene.Add<GUIInventory>(new GameObject("GUI"));

		inventory.ShowInventoryPanel();
		UILabel listing = GameObject.Find("Inventory Panel").GetComponentsInChildren<GUIAttachID>().Single(a => a.ID == YogaMat).GetComponentInChildren<UILabel>();
		Assert.EndsWith("(2 DAYS LEFT)", listing.text);
		mat.dateBought = main.theStation.stationTime;
		// Only this item's listing is rewritten, and it now shows the full 5 days again.
		inventory.UpdateListing(YogaMat);

		Assert.EndsWith("(5 DAYS LEFT)", listing.text);
	}
}
