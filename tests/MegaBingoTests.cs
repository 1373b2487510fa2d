using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Mega Bingo pre-level, a Mega round, and the mega token track.</summary>
public class MegaBingoTests : HostTest
{
	[Fact]
	public void RoomsListedLockedByXpAndPlaySpendsGems()
	{
		LoadSave();
		GameVars.bingo.xp = 100; // player level 1: the first room (XpLevel 2) opens, and the map's Mega button with it
		Open("pop_scene_level_select");
		Do("click buttonMegaBingo");
		Assert.Contains("text_levelName#1: Mega Room", screen);
		Assert.Contains("xpLevelText#1: 2", screen);
		Assert.Contains("text_bonus4#1: 10", screen); // one line: LineScore1 2 x MaxBets 5
		Assert.Contains("text_bonus2#1: 40", screen);
		Assert.Contains("text_play_cost#1: 20", screen); // MaxBets 5 x 4 cards
		Assert.Contains("text_play_cost#2: 40", screen);
		Assert.Contains("text_bonus2#2: 120", screen);
		Assert.DoesNotContain("lock#", screen); // the one lock, under the second room
		Assert.True(screen.IndexOf("lock: locked") > screen.IndexOf("Super Mega Room"));

		Do("click button_play#2");
		Assert.Contains("== pop_scene_pre_level_megabingo ==", screen);
		Assert.Equal(50, GameVars.bingo.GetGems());

		GameVars.bingo.SpendGems(31);
		Do("click button_play#1");
		AssertAskedFor("pop_scene_buy_gems_overlay");
		Assert.Equal(19, GameVars.bingo.GetGems());

		GameVars.bingo.AddGems(1);
		GameVars.bingo.zoneIndex_megaBingo = 1;
		Do("click button_play#1");
		AssertAskedFor("pop_scene_powerups");
		Assert.Equal(0, GameVars.bingo.GetGems());
		Assert.Equal(0, GameVars.bingo.zoneIndex_megaBingo);
		Assert.Equal(3, GameVars.bingo.numCardsIndex);
		Assert.True(GameVars.bingo.isPlayingMegaBingo);
	}

	[Fact]
	public void MegaRoundPlaysFourCardsBesideTheMegaBackdropAndCountsTokens()
	{
		LoadSave();
		GameVars.bingo.xp = 100;
		GameVars.bingo.hasShownIngameHelp = true;
		GameVars.bingo.levelLottoPrize = 7; // left by an earlier round: a Mega round has no lotto
		GameVars.bingo.betLevel = 2; // the last normal zone's bet: a Mega round's lines pay what its room shows
		Open("pop_scene_level_select");
		Do("click buttonMegaBingo", "click button_play#1", "click buttonPlay", "wait 4");
		Assert.Contains("== pop_scene_game, ZoneOverlay_MegaBingo", screen);
		Assert.Equal(RenderMode.ScreenSpaceCamera, Object.FindObjectOfType<Pop_ZoneOverlay_MegaBingo>().GetComponentInChildren<Canvas>().renderMode);
		Assert.Contains("card3: ", screen);
		Assert.DoesNotContain("card4: ", screen);
		LevelController_Bingo lc = LevelController_Bingo.Inst();
		List<BingoCard> cards = lc.bingoCards.ToList();
		List<int> numbers = cards[0].GetAllOccupiedNumbers().Where(n => n.GetRowIndex() == 0).Select(n => n.cardIndex).ToList();
		numbers.Add(cards.SelectMany(c => c.GetAllOccupiedNumbers()).First(n => n.hasMegaToken && !numbers.Contains(n.cardIndex)).cardIndex);
		foreach (int number in numbers)
		{
			Answer("key M", BingoBall.Type.Number, number);
		}
		Assert.Equal(1, cards[0].GetNumLinesComplete());
		lc.countdownTimer = 0.1f;
		Do("wait 4");
		AssertAskedFor("pop_scene_level_over");
		// One line in the Mega Room pays the 10 its pre-level showed, not LineScore1 x (betLevel + 1).
		Assert.Equal(10, LevelCompleteStats.levelGems);
		Assert.True(LevelCompleteStats.levelMegaTokens > 0);
		Assert.Equal(LevelCompleteStats.levelMegaTokens, GameVars.bingo.numMegaTokensCollected);
		Assert.Equal(0, LevelCompleteStats.levelLottoPrize);
		// The results (after the level-up rewards) list the tokens; Next goes to the map, whose Mega button counts them.
		Do("click xpLevelUpOverlay/button", "click closeButton", "click closeButton", "wait 6");
		Assert.Contains("mega tokens", Object.FindObjectsOfType<UI_LevelOverStat>().Select(s => SceneKit.Get<Image>(s, "iconImage").sprite.name));
		Do("click buttonNext");
		Assert.Contains("== pop_scene_level_select ==", screen);
		Assert.Contains("buttonMegaBingo/textNumber: " + LevelCompleteStats.levelMegaTokens, screen);
	}

	[Fact]
	public void TokensFillTheTrackPayEachLevelAndStayInTheSave()
	{
		StartGame();
		GameVars.bingo.numMegaTokensCollected = 17;
		SaveData.SaveAll();
		StartGame("pop_scene_pre_level_megabingo");
		Assert.Contains("textNumTokensOnButton: 17", screen);
		Assert.Contains("valueText: 0/5", screen);

		// 5 tokens complete level 1 (5 gems), the other 12 count towards level 2's 15; a second
		// press while they are being awarded awards nothing more.
		Do("click useTokensButton", "click useTokensButton", "wait 2");
		Assert.Contains("textTitle: MegaBingo Reward", screen);
		Assert.Contains("textValue: 5", screen);
		Assert.Equal(55, GameVars.bingo.GetGems());
		Assert.Contains("levelText: Level 2/3", screen);
		Assert.Contains("valueText: 12/15", screen);
		Assert.Contains("textNumTokensOnButton: 0", screen);

		Do("click closeButton");
		StartGame("pop_scene_pre_level_megabingo");
		Assert.Contains("valueText: 12/15", screen);
		Assert.Equal(0, GameVars.bingo.numMegaTokensCollected);
		Assert.Equal(55, GameVars.bingo.GetGems());
	}
}
