/*
 * Drives the end-of-round results screen through the test host and checks its text and the
 * GameVars balances. EndRound pays a round's winnings straight into GameVars and the stats, then
 * opens the results popup. The first test clicks through both level-up award popups, the animated
 * stat rows and Next, and then reloads the save. The second test plays the hi-lo gamble: a forced
 * miss, the retry that comes with a rewarded ad, and four right guesses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Xunit;

/// <summary>The results screen, its XP level-up award and the hi-lo gamble.</summary>
public class LevelOverTests : HostTest
{
	/// <summary>A round won these figures and paid them as LevelController_Bingo's end of round does.</summary>
	void EndRound(int cash, int gems, int xp)
	{
		StartGame();
		// The XP level is read before the round's XP is added, so xpLevelAwarded is true only when
		// this round crosses a level boundary. For example, 150 XP in the first test gives level
		// 2.
		int prevXpLevel = GameVars.bingo.GetXPLevel();
		LevelCompleteStats.Reset();
		LevelCompleteStats.levelCash = cash;
		LevelCompleteStats.levelGems = gems;
		LevelCompleteStats.levelXP = xp;
		GameVars.AddCash(cash);
		GameVars.bingo.AddGems(gems);
		GameVars.bingo.xp += xp;
		LevelCompleteStats.xpLevelAwarded = GameVars.bingo.GetXPLevel() > prevXpLevel;
		GameVars.hasComeFromUI = true;
		Open("pop_scene_level_over");
	}

	[Fact]
	public void ResultsShowTheWinningsPayTheLevelUpAndNextSavesToTheMap()
	{
		EndRound(120, 4, 150);
		// Balances are taken after the round's own payout but before the level-up awards, so the
		// later asserts measure only the awards: 5 gems after the first popup and 200 coins after
		// the second.
		int gems = GameVars.bingo.GetGems(), cash = GameVars.GetCash();
		Assert.Contains("Now Level 2", screen);
		Assert.Contains("200 Coins Awarded", screen);
		Assert.Contains("5 Gems Awarded", screen);

		Do("click xpLevelUpOverlay/button");
		Assert.Contains("XP Levelup Award 1", screen);
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());
		Do("click closeButton");
		Assert.Contains("XP Levelup Award 2", screen);
		Assert.Equal(cash + 200, GameVars.GetCash());
		// The wait lets the stat rows finish animating in before their icons and values are read.
		Do("click closeButton", "wait 6");
		// Each stat row's icon is read by field name through SceneKit, and the rows must come back
		// in the order gems, coins, xp.
		var icons = Object.FindObjectsOfType<UI_LevelOverStat>().Select(s => SceneKit.Get<Image>(s, "iconImage").sprite.name);
		Assert.Equal(new[] { "gems", "coins", "xp" }, icons);
		// The coins row shows only the round's 120, not the 200-coin level-up award.
		Assert.Contains("textValue#2: 120", screen);

		Do("click buttonNext");
		Assert.Contains("== pop_scene_level_select ==", screen);
		Assert.Contains("xpLevelText: 2", screen);
		Assert.Contains("xpText: 150", screen);
		// Reloading after Next shows that the awarded coins reached the save, not just memory.
		GameVars.Load();
		Assert.Equal(cash + 200, GameVars.GetCash());
	}

	[Fact]
	public void GambleMissOffersAnotherChanceAndFourRightGuessesPayThePrize()
	{
		EndRound(50, 0, 10);
		int cash = GameVars.GetCash();
		Do("click buttonGamble");
		Assert.Contains("textPrize1: 100", screen);
		var balls = SceneKit.Get<List<UI_LevelOverGambleBall>>(Object.FindObjectOfType<UI_LevelOverGamble_HiLow>(), "gambleBalls");
		// Guess compares neighbouring balls. With right true it clicks Higher when ball i+1 has
		// the larger highLowNumber and Lower otherwise; with right false it picks the opposite,
		// which forces a miss.
		string Guess(int i, bool right) => (balls[i + 1].highLowNumber > balls[i].highLowNumber) == right ? "click buttonHigher" : "click buttonLower";

		Do(Guess(0, false));
		Assert.Contains("BAD LUCK", screen);
		// While the ad plays there is no guess to make: the retry comes with the ad's reward.
		bool guessDuringAd = true;
		// The flag starts true, so the assert below also fails if the ad never starts. The handler
		// records whether buttonHigher exists at the moment the ad begins.
		System.EventHandler<System.EventArgs> started = (o, e) => guessDuringAd = GameObject.Find("buttonHigher") != null;
		RewardBasedVideoAd.Instance.OnAdStarted += started;
		Do("click buttonAnotherChance");
		// Unsubscribing straight away keeps this handler off the shared ad instance.
		RewardBasedVideoAd.Instance.OnAdStarted -= started;
		Assert.False(guessDuringAd);
		Assert.Contains("Ad: rewarded video shown", screen);
		Assert.Contains("HIGHER OR LOWER", screen);
		// After the retry the guesses restart at ball 0, so four right guesses run through balls 0
		// to 4.
		Do(Guess(0, true), Guess(1, true), Guess(2, true), Guess(3, true));
		Assert.Contains("YOU WON 100", screen);
		Assert.Equal(cash + 100, GameVars.GetCash());
	}
}
