using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bingo round (pop_scene_game) and the rules it rests on.</summary>
public class RoundTests : HostTest
{
	static LevelController_Bingo Lc => LevelController_Bingo.Inst();

	/// <summary>A round as the powerups screen starts it: zone 0, one card, bet 0, the extra-time and Helping Hands powerups.</summary>
	void StartRound(bool helpShown = true)
	{
		LoadSave();
		GameVars.hasComeFromUI = true;
		GameVars.bingo.hasShownIngameHelp = helpShown;
		GameVars.bingo.zoneIndex = GameVars.bingo.numCardsIndex = GameVars.bingo.betLevel = 0;
		GameVars.bingo.levelPowerups = new List<int> { 0, 8 };
		Open("pop_scene_game");
	}

	[Fact]
	public void NewSavePlaysHelpThenRoundToResultsAndSavesPayout()
	{
		StartRound(helpShown: false);
		Do("wait 5");
		Assert.Contains("UI_HelpOverlay", screen);
		Assert.Equal("90", Line("timeLeft"));
		Assert.All(SceneKit.Get<SpriteRenderer[]>(Lc.timerRing, "segments"), s => Assert.Equal(1f, s.color.a)); // a full ring at full time
		Do("click closeButton");
		Assert.False(UI_HelpOverlay.isActive);
		Assert.Equal("3", Line("countdown"));
		int cash = GameVars.GetCash();

		PlayRoundToResults();
		Assert.True(LevelCompleteStats.levelXP > 0 && LevelCompleteStats.levelCash > 0);
		GameVars.Load();
		Assert.Equal(cash + LevelCompleteStats.levelCash, GameVars.GetCash());
		Assert.Equal(LevelCompleteStats.levelXP, GameVars.bingo.xp);
		Assert.True(GameVars.bingo.hasShownIngameHelp);
	}

	[Theory]
	[InlineData("watchVideoButton", true)]
	[InlineData("buyBallsButton", false)]
	public void MoreTimeOfferVideoAddsTimePurchaseIsUnpaid(string choice, bool addsTime)
	{
		AdMediator.CanShowRewardAd(); // the reward video loads at the game's start (the title's AdMob handler)
		StartRound();
		Do("wait 77", "click openButton", "wait 3");
		Assert.Contains("buyBallsText: Buy 30 more seconds play for -", screen);
		float before = Lc.countdownTimer;
		Do("click " + choice);
		Assert.Equal(LevelController_Bingo.State.InPlay, Lc.state);
		float added = addsTime ? GameVars.bingo.GetMoreTimeNumber_Video() : 0;
		Assert.InRange(Lc.countdownTimer - before, added - 0.6f, added);
		Assert.Contains(addsTime ? "Time added " + added : "purchase of extratime_1 failed (not paid)", screen);
	}

	[Fact]
	public void AcceptAndRejectOutcomes()
	{
		StartRound();
		Do("wait 5");
		BingoCard card = Lc.bingoCards[0];
		BingoCardNumber cell = card.GetAllOccupiedNumbers()[0], other = card.GetAllOccupiedNumbers()[1];
		int notOnCard = card.GetUnusedNumbers()[0];

		// Taking a number out of the drum leaves the keys, powerup, bad and token balls of its index in it.
		Lc.ballsHolder.RemoveBall(Enumerable.Range(0, 5).First(i => i != cell.cardIndex && i != other.cardIndex && i != notOnCard));
		Assert.DoesNotContain(Lc.ballsHolder.balls, b => b.type != BingoBall.Type.Number && b.state == BingoBall.State.Inactive);

		// A right daub: XP 5 (5 a daub x 1 card x zone multiplier 1), 2 coins, the cell daubed.
		Assert.InRange(Answer("click acceptButton", BingoBall.Type.Number, cell.cardIndex), -0.1f, 0.1f);
		Assert.True(cell.IsChecked());
		Assert.Equal((5, 2, 1, 0), (Lc.levelXP, Lc.levelCash, Lc.levelDaubs, Lc.numMisses));
		// A wrong daub: a miss and 5 seconds lost.
		Assert.InRange(Answer("key M", BingoBall.Type.Number, notOnCard), 4.9f, 5.1f);
		Assert.Equal((5, 2, 1), (Lc.levelXP, Lc.levelCash, Lc.numMisses));
		// Rejecting a ball on no card pays XP and coins.
		Assert.InRange(Answer("key X", BingoBall.Type.Number, notOnCard), -0.1f, 0.1f);
		Assert.Equal((10, 4, 1), (Lc.levelXP, Lc.levelCash, Lc.numMisses));
		// Rejecting a number on the card: a miss, time lost, the ball back in the drum, the cell open.
		Assert.InRange(Answer("click rejectButton", BingoBall.Type.Number, other.cardIndex), 4.9f, 5.1f);
		Assert.Equal(2, Lc.numMisses);
		Assert.False(other.IsChecked());
		Assert.Equal(BingoBall.State.InPlay, Lc.ballsHolder.FindNumberBall(other.cardIndex).state);
		Assert.InRange(Lc.ballsHolder.FindNumberBall(other.cardIndex).transform.localPosition.magnitude, 0f, Lc.ballsHolder.radius);
		// A bad ball: accepting it loses time, rejecting it pays coins.
		Assert.InRange(Answer("key M", BingoBall.Type.Bad, 0), 4.9f, 5.1f);
		Assert.InRange(Answer("key X", BingoBall.Type.Bad, 1), -0.1f, 0.1f);
		Assert.Equal(6, Lc.levelCash);
		// The extra-time powerup ball adds its 10 seconds, counts as used and pays coins.
		Assert.InRange(Answer("key M", BingoBall.Type.Powerup, 0), -10.1f, -9.9f);
		Assert.Equal((1, 8), (Lc.levelPowerupsUsed, Lc.levelCash));
		// Rejecting a token ball: a miss and time lost, no XP.
		Assert.InRange(Answer("key X", BingoBall.Type.GalleryToken, 0), 4.9f, 5.1f);
		Assert.Equal((15, 3), (Lc.levelXP, Lc.numMisses));
		// Helping Hands hints over the next balls, which bounce off the drum's rim and drop after the hole's 2 s shut: accept for a number on the card, else reject.
		Answer("key M", BingoBall.Type.Powerup, 1);
		for (int i = 0; i < 12 && !screen.Contains("hint: "); i++)
		{
			Do("wait 0.5");
		}
		BingoBall b = Lc.bingoInfo.GetCurrentBall();
		bool accept = b.type != BingoBall.Type.Bad && (b.type != BingoBall.Type.Number || card.GetAllOccupiedNumbers().Any(n => n.cardIndex == b.ballIndex));
		Assert.Contains(accept ? "hint: accept" : "hint: reject", screen);
		// The rejected balls that slid off the board are gone from the scene.
		Do("wait 3");
		Assert.Empty(SceneKit.Get<GameObject>(Lc.bingoInfo, "removedBallHolder").transform);
	}

	[Fact]
	public void LinesKeysAndStickersArePaidAndSavedAtRoundEnd()
	{
		StartRound();
		Do("wait 5");
		int gems = GameVars.bingo.GetGems(), cash = GameVars.GetCash(), chests = GameVars.bingo.treasure.numUnopenedChests;
		BingoCard card = Lc.bingoCards[0];
		List<BingoCardNumber> twoRows = card.GetAllOccupiedNumbers().Where(n => n.GetRowIndex() < 2).ToList();
		for (int i = 0; i < 10; i++)
		{
			Answer("key M", BingoBall.Type.Number, twoRows[i].cardIndex);
			Assert.Equal(i < 4 ? 0 : i < 9 ? 1 : 2, card.GetNumLinesComplete());
			Assert.Contains(i == 4 ? ": BINGO!" : i == 9 ? ": DOUBLE BINGO!" : "", screen);
		}
		for (int k = 0; k < 5; k++)
		{
			Answer("key M", BingoBall.Type.Bonus, k);
		}
		Assert.Contains("chest: treasure chest unlocked", screen);

		Lc.countdownTimer = 0.1f; // time runs out with no ball in the hole
		Do("wait 4");
		AssertAskedFor("pop_scene_level_over");
		// Two lines on one card at bet 0: LineScore2 (5) gems, plus the lotto prize; 15 right answers.
		Assert.Equal(5 + LevelCompleteStats.levelLottoPrize, LevelCompleteStats.levelGems);
		Assert.Equal((1, 30, 75), (LevelCompleteStats.levelDoubleLines, LevelCompleteStats.levelCash, LevelCompleteStats.levelXP));
		Assert.Equal(twoRows.Count(n => n.hasSticker), LevelCompleteStats.levelCollectedStickers);
		Assert.True(LevelCompleteStats.treasureCollectedInLevel);
		GameVars.Load();
		Assert.Equal((gems + LevelCompleteStats.levelGems, cash + 30, chests + 1),
			(GameVars.bingo.GetGems(), GameVars.GetCash(), GameVars.bingo.treasure.numUnopenedChests));
		Assert.Equal(LevelCompleteStats.levelCollectedStickers, GameVars.bingo.stickersCollected.Sum());
	}
}
