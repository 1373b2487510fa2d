/*
 * Tests the shop and the buy coins and buy gems overlays, the special offer and restore purchases,
 * all against the local store. Purchases are unpaid by default, so paid packs grant nothing until
 * a test calls StoreStandIn.AnswerPaidForTests. The first test buys and selects items across three
 * tabs, then starts a round and checks that the card, dauber and caller come from the saved
 * choices. Buyables gives short access to the shared buyables database.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop, the buy coins / gems overlays, the special offer, restore purchases.</summary>
public class ShopTests : HostTest
{
	static Pop_Buyables Buyables => GlobalDatabase.GetAsset().buyablesDatabase;

	[Fact]
	public void ShopBuysAndSelectsItemsAndTheNextRoundUsesTheSavedChoice()
	{
		StartGame("pop_scene_shop");
		Assert.Contains("item1/textItemName: Blue Dauber", screen);
		Assert.Contains("item1/textCost: 500", screen);
		// Buying the 500-coin dauber leaves 500 coins, and the item becomes owned and selected.
		Do("click item1");
		Assert.Equal(500, GameVars.GetCash());
		Assert.True(GameVars.bingo.GetOwnedShopItem(1));
		// Once item 1 is bought, the Red Dauber entry offers Select.
		Assert.Contains("Red Dauber\n  selectButtonGO: Select", screen);
		// Clicking the owned item 0 selects it at no cost and deselects item 1.
		Do("click item0");
		Assert.Equal(500, GameVars.GetCash());
		Assert.False(GameVars.bingo.GetSelectedShopItem(1));

		// Level 3 and the coins for the Wood Card (1000) and the caller Max (3000).
		GameVars.bingo.xp = 450;
		// Adding 4000 brings the balance to 4500. Re-selecting the owned dauber is free, so the
		// card skin (1000) and the caller (3000) leave 4500 - 4000 = 500.
		GameVars.BuyCash(4000);
		Do("click item1", "click tabCardSkins", "click item1", "click tabCallers", "click item1");
		Assert.Equal(500, GameVars.GetCash());

		StartGame();
		// The round reads the saved choices: the card back comes from def 22, the daub mark from
		// def 1, and the caller from def 28's group.
		Do("click playButton", "click zone0", "click button_play", "click buttonPlay");
		BingoCard card = Object.FindObjectOfType<BingoCard>();
		Assert.Equal(Buyables.GetDef(22).gameSprite, SceneKit.Get<SpriteRenderer>(card, "backSpriteRenderer").sprite);
		BingoCardNumber cell = SceneKit.Get<System.Collections.Generic.List<BingoCardNumber>>(card, "cardNumbers")[0];
		Assert.Equal(Buyables.GetDef(1).gameSprite, SceneKit.Get<SpriteRenderer>(cell, "checkSpriteRenderer").sprite);
		Assert.Equal(Buyables.GetDef(28).groupIndex, GameVars.bingo.callerIndex);
	}

	[Fact]
	public void TooFewCoinsBuysNothingAndOffersCoins()
	{
		StartGame("pop_scene_shop");
		// Spending 600 of 1000 leaves 400, which is below the dauber's 500.
		GameVars.SpendCash(600);
		Do("click tabDaubers", "click item1");
		Assert.False(GameVars.bingo.GetOwnedShopItem(1));
		Assert.Equal(400, GameVars.GetCash());
		AssertAskedFor("pop_scene_buy_coins_overlay");
	}

	[Fact]
	public void TooLowLevelBuysNothingAndOffersCoinsWhichAreUnpaidButTheVideoPackPays()
	{
		StartGame();
		Do("click playButton", "click buttonShop");
		// Item 2 needs XP level 2, so the click is refused and the coins overlay opens over the
		// shop.
		Assert.Contains("item2/requiredXPText: 2", screen);
		Do("click item2");
		Assert.False(GameVars.bingo.GetOwnedShopItem(2));
		Assert.Contains("== pop_scene_shop, pop_scene_buy_coins_overlay ==", screen);
		Assert.Contains("pack1/textAmount: 1000", screen);
		Do("click pack1");
		// The store answers unpaid, so the coins stay at 1000 and no bought overlay appears.
		Assert.Contains("IAP: purchase of coins_1 failed (not paid)", screen);
		Assert.Equal(1000, GameVars.GetCash());
		Assert.DoesNotContain("boughtOverlayText", screen);

		Do("click watchVideoButton");
		// The video pack pays 100 coins without going through the store.
		Assert.Equal(1100, GameVars.GetCash());
		Assert.Contains("boughtOverlayText: 100", screen);
		Do("click closeButton");
		Assert.Contains("== pop_scene_shop ==", screen);
	}

	[Fact]
	public void BuyGemsUnpaidGrantsNothingAndTheVideoPackPays()
	{
		StartGame();
		Do("click playButton", "click zone0");
		GameVars.bingo.ClearGems();
		GameVars.bingo.xp = 700; // level 4: the 10% pack bonus
		Do("click button_play");
		Assert.Contains("== pop_scene_pre_level, pop_scene_buy_gems_overlay ==", screen);
		// At level 4 the 20-gem pack shows 22 gems, 10% more.
		Assert.Contains("pack1/textOriginalAmount: 20\n  pack1/textAmount: 22", screen);
		Do("click pack2");
		Assert.Contains("IAP: purchase of gems_2 failed (not paid)", screen);
		Assert.Equal(0, GameVars.bingo.GetGems());

		Do("click watchVideoButton", "click closeButton");
		// The video pack pays 3 gems, and closing returns to the pre-level screen.
		Assert.Equal(3, GameVars.bingo.GetGems());
		Assert.Contains("== pop_scene_pre_level ==", screen);
		Assert.Contains("textTitle: Sunny Farm", screen);
	}

	[Fact]
	public void SpecialOfferUnpaidGrantsNothingAndOnlyATestsPaidAnswerGrantsItOnce()
	{
		StartGame();
		Do("click playButton", "click buttonSpecialOffer");
		var offer = GameVars.GetIAPDataById(GameVars.bingo.GetCurrentSpecialOffer());
		Assert.Contains("coinsText: " + offer.Coins, screen);
		Do("click buyOfferButton");
		// The first offer purchase is unpaid, so the 1000 coins and 50 gems are unchanged.
		Assert.Equal(1000, GameVars.GetCash());
		Assert.Equal(50, GameVars.bingo.GetGems());

		// The store is switched to answer paid, and the offer then grants its coins and gems
		// exactly once.
		StoreStandIn.AnswerPaidForTests(true);
		Do("click buyOfferButton");
		Assert.Equal(1000 + offer.Coins, GameVars.GetCash());
		Assert.Equal(50 + offer.Gems, GameVars.bingo.GetGems());
		Assert.Contains("boughtOverlayText: " + offer.Coins, screen);
		Do("click closeButton");
		Assert.Contains("== pop_scene_level_select ==", screen);
	}

	[Fact]
	public void RestorePurchasesButtonRemovesItselfOnThisBuild()
	{
		StartGame("pop_scene_buy_coins_overlay");
		Assert.DoesNotContain("restorePurchasesButton", screen);
		// AllObjects has no such object, so the button is gone from the scene rather than just
		// hidden.
		Assert.DoesNotContain(EngineHost.AllObjects(), go => go.name == "restorePurchasesButton");
	}
}
