/*
 * Tests the treasure and sticker screens by changing GameVars.bingo directly, then clicking
 * through the screens. Each test checks the screen text, the gem and cash totals, and what is
 * still there after a restart.
 */
using System;
using Xunit;

/// <summary>The treasure and the stickers screens.</summary>
public class TreasureAndStickersTests : HostTest
{
	[Fact]
	public void ChestsWonInRoundsOpenToTreasuresThatFillTheTrackAndSell()
	{
		StartGame("pop_scene_level_select");
		GameVars_Treasure treasure = GameVars.bingo.treasure;
		Do("click buttonTreasure");

		// Each chest (one per round won with five bonuses) gives a random treasure; once opened, the
		// second kind owned reaches the track's first level (5 gems).
		int gems = GameVars.bingo.GetGems();
		// Treasures are random, so chests are added one at a time, up to a limit of 20. The loop
		// stops as soon as the award appears.
		for (int n = 0; n < 20 && !screen.Contains("Treasure Award!"); n++)
		{
			treasure.numUnopenedChests++;
			Assert.Contains("openChestText: Tap to open the chest", Do("wait 1"));
			Do("click overlayButton", "wait 6");
		}
		Assert.Contains("textTitle: Treasure Award!", screen);
		Assert.Contains("levelText: Level 2/3", screen);
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());

		// The first kind owned is sold, and its database item gives the coins and gems the sale
		// should pay.
		int i = Array.FindIndex(treasure.ownedTreasureCounts, c => c > 0);
		TreasureDatabaseItem item = TreasureDatabase.GetAsset().GetItem(i);
		Assert.Contains("treasure" + i + "/treasureText: " + item.name, screen);
		int owned = treasure.ownedTreasureCounts[i], cash = GameVars.GetCash();
		gems = GameVars.bingo.GetGems();
		Do("click treasure" + i + "/button");
		Assert.Equal(cash + item.coins, GameVars.GetCash());
		Assert.Equal(gems + item.gems, GameVars.bingo.GetGems());

		// After the restart the count is one lower and the cash is kept, so the sale was saved.
		StartGame();
		Assert.Equal(owned - 1, GameVars.bingo.treasure.ownedTreasureCounts[i]);
		Assert.Equal(cash + item.coins, GameVars.GetCash());
	}

	[Fact]
	public void WeeksStickersAddScoresToTheWeeksTrackWhichRestartsWithTheWeek()
	{
		StartGame("pop_scene_level_select");
		GameVars.bingo.stickersCollected[0] += 3; // as a round adds its collected stickers
		GameVars.bingo.stickersCollected[8] += 2;
		Do("click buttonStickers");
		Assert.Contains("sticker0/textValue: 10 points", screen);
		Assert.Contains("sticker0/textAmt: 3", screen);
		Assert.Contains("sticker8/textAmt: 2", screen);
		Assert.Contains("timeText: Time Left 0", screen);

		// 3×10 + 2×50 = 130 points pass the first level (100, 5 gems).
		int gems = GameVars.bingo.GetGems();
		Do("click buttonAddScores");
		Assert.Contains("textTitle: Sticker Award!", screen);
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());
		// 130 points stay on the track, which now aims at its next level of 300.
		Assert.Contains("valueText: 130/300", screen);
		Assert.Contains("sticker0/textAmt: 0", screen);

		// Moving the date a week ahead and waiting one step starts a new week. The score resets to
		// 0 and the track goes back to its first level of 100.
		GameVars_Bingo.dateTimeDayOffset = 7;
		Do("wait 1");
		Assert.Equal(0, GameVars.bingo.totalScore);
		Assert.Contains("valueText: 0/100", screen);
	}
}
