/*
 * Checks the pre-level screen's bet and card steppers, the gem cost of playing, and the powerups
 * screen's paid draws. The first test walks both steppers to their limits, then sets the gem
 * balance just below and then exactly at the play cost. The second test narrows zone 0's bet range
 * in the shared database and restores it afterwards. The third test buys powerup sets with coins
 * and checks which set goes into the round.
 */
using System.Linq;
using Xunit;

/// <summary>The pre-level screen and the powerups screen.</summary>
public class PreLevelTests : HostTest
{
	[Fact]
	public void BetAndCardsFollowTheZoneAndPlaySpendsGems()
	{
		StartGame("pop_scene_level_select");
		Do("click zone0");
		Assert.Contains("textTitle: Sunny Farm", screen);
		// The play cost is bet times cards: 1 × 1 = 1 here. Later values follow the same rule: 3 ×
		// 2 = 6, 3 × 4 = 12 and 2 × 2 = 4.
		Assert.Contains("text_play_cost: 1", screen);

		// Zone 0 allows bets 1..3 and 1..4 cards, never 3 cards.
		Do("click button_betMore", "click button_betMore", "click button_cardsMore");
		Assert.Contains("text_bet_cost: 3", screen);
		Assert.DoesNotContain("button_betMore", screen);
		Assert.Contains("Cards: 2", screen);
		Assert.Contains("text_play_cost: 6", screen);
		Assert.Contains("text_bonus1: 30", screen);
		Assert.Contains("text_bonus4: 102", screen);
		// From 2 cards the next step is 4, and cardsMore then disappears.
		Do("click button_cardsMore");
		Assert.Contains("Cards: 4", screen);
		Assert.Contains("text_play_cost: 12", screen);
		Assert.DoesNotContain("button_cardsMore", screen);
		Do("click button_betLess", "click button_cardsLess");
		Assert.Contains("text_bet_cost: 2", screen);
		Assert.Contains("text_play_cost: 4", screen); // 2 cards, skipping 3
		// This returns to bet 3 with 4 cards, a cost of 12 gems.
		Do("click button_betMore", "click button_cardsMore");

		// This leaves 11 gems, one short of 12, so Play asks for the buy-gems overlay and spends
		// nothing.
		GameVars.bingo.SpendGems(GameVars.bingo.GetGems() - 11);
		Do("click button_play");
		AssertAskedFor("pop_scene_buy_gems_overlay");
		Assert.Equal(11, GameVars.bingo.GetGems());

		// With exactly 12 gems, Play spends all of them and records 12 as spent for the level.
		GameVars.bingo.AddGems(1);
		Do("click button_play");
		AssertAskedFor("pop_scene_powerups");
		Assert.Equal(0, GameVars.bingo.GetGems());
		Assert.Equal(12, GameVars.bingo.amtSpentForLevel_Gems);
	}

	[Fact]
	public void BetLessStopsAtTheZonesMinimumBet()
	{
		// The zone asset is shared by every test. The finally block puts back the values 1, 3 and
		// 1 that the first test's bet range depends on.
		LevelInfo zone = GlobalDatabase.GetAsset().levelInfo[0];
		try
		{
			zone.MinBets = 3;
			zone.MaxBets = 4;
			zone.BetIncrement = 2;
			StartGame("pop_scene_level_select");
			// Whatever value betMore reaches, betLess must stop at the minimum of 3 and then hide,
			// rather than stepping down to 3 - 2 = 1.
			Do("click zone0", "click button_betMore", "click button_betLess");
			Assert.Contains("text_bet_cost: 3", screen);
			Assert.DoesNotContain("button_betLess", screen);
		}
		finally
		{
			zone.MinBets = 1;
			zone.MaxBets = 3;
			zone.BetIncrement = 1;
		}
	}

	[Fact]
	public void PaidDrawsSpendCoinsAndPlaySendsTheChosenOne()
	{
		StartGame("pop_scene_powerups");
		// The powerups screen opens with three free draws listed.
		Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("freeDrawList")));
		Assert.Contains("Draw a set of powerups.", screen);
		// Cash is set to exactly 400, so the draws can be traced: Draw 1 costs 100 (400 to 300)
		// and Draw 2 costs 300 (300 to 0).
		GameVars.AddCash(400 - GameVars.GetCash());

		Do("click buttonDraw1");
		Assert.Contains("Draw 1/1", screen);
		Assert.Equal(300, GameVars.GetCash());
		Do("click buttonDraw2");
		Assert.Contains("Draw 2/2", screen);
		Assert.Equal(0, GameVars.GetCash());
		// Stepping back to the first set makes it the current one, and its three display names are
		// captured as the chosen set.
		Do("click buttonPrevSet");
		Assert.Contains("Draw 1/2", screen);
		string[] chosen = screen.Split('\n').Where(l => l.Contains("currentDrawList")).Select(l => l.Split(": ")[1].Trim()).ToArray();
		Assert.Equal(3, chosen.Length);

		// With no coins, another draw asks for the coins overlay and leaves the chosen set in
		// place.
		Do("click buttonDraw1");
		AssertAskedFor("pop_scene_buy_coins_overlay");
		Assert.Contains("Draw 1/2", screen);

		Do("click buttonPlay");
		AssertAskedFor("pop_scene_game");
		var powerups = GlobalDatabase.GetAsset().powerupDatabase;
		Assert.Equal(6, GameVars.bingo.levelPowerups.Count);
		// The round receives six powerups, and entries 3 to 5 are the chosen set in order.
		Assert.Equal(chosen, GameVars.bingo.levelPowerups.Skip(3).Select(i => powerups.GetItem(i).GetDisplayName()));
	}
}
