/*
 * Tests the slot machine and the wheel of fortune: betting, paying for a spin, payouts, saves and
 * the coins overlay when funds run short. Two tests play full spins from the map. The two theories
 * skip the spin and call the screens' non-public CheckResults, CalculateSegment and WheelStopped
 * through reflection, feeding chosen reel stops or wheel angles. SceneKit reads and writes the
 * screens' fields by name.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The slot machine and the wheel of fortune, and their payout rules.</summary>
public class SlotsAndWheelTests : HostTest
{
	/// <summary>
	/// These flags let reflection reach non-public instance members.
	/// </summary>
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	static T Screen<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// GetMethod returns null for an unknown name, so a misspelt method fails here with an
	/// exception.
	/// </summary>
	static void Call(object target, string method, params object[] args)
	{
		target.GetType().GetMethod(method, Private).Invoke(target, args);
	}

	/// <summary>Opens a screen from the map, reached from the title (whose AdMob handler stays), with enough XP for a higher bet.</summary>
	void OpenFromMap(string button)
	{
		StartGame();
		// 5000 XP is enough to unlock a higher bet.
		GameVars.bingo.xp = 5000;
		Do("click playButton", "click " + button);
	}

	[Fact]
	public void SlotMachineBetsSpinsPaysAndAutoSpins()
	{
		OpenFromMap("buttonSlots");
		Assert.Contains("== pop_scene_slot_machine ==", screen);
		Assert.Contains("Ad: banner shown", screen);
		var machine = Screen<UI_SlotMachine>();
		var reel = SceneKit.Get<List<UI_SlotMachineItem>>(SceneKit.Get<List<UI_SlotMachineSlot>>(machine, "slots")[0], "items");
		// Each reel holds 20 rounds of 3 items, 60 in all.
		Assert.Equal(3 * 20, reel.Count);
		// The reel icons come from the stickers database for the player's sticker group.
		Assert.Equal(GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), 0).iconSprite,
			reel.Find(i => i.fruitIndex == 0).iconImage.sprite);

		Do("click button_betMore");
		// The higher bet costs 12, and betLess returns the cost to 10.
		Assert.Contains("text_bet_cost: 12", screen);
		Do("click button_betLess");
		Assert.Contains("buttonSpinAmountText: 10", screen);

		int cash = GameVars.GetCash();
		Do("click buttonSpin");
		// The spin is charged as soon as it starts. The winnings are added once the reels stop, so
		// after the wait the balance is cost-adjusted plus slotSession_coinsWon.
		Assert.Equal(cash - 10, GameVars.GetCash());
		Do("wait 3");
		Assert.Equal(3, machine.resultFruitIndices.Count);
		Assert.Equal(cash - 10 + SceneKit.Get<int>(machine, "slotSession_coinsWon"), GameVars.GetCash());

		Do("click buttonRealAutoplay", "wait 5");
		Assert.Contains("autoSpin: auto spin on", screen);
		Assert.True(machine.numGamesPlayed >= 3);
		// After autoplay is switched off, the wait lets the current spin finish, and the count
		// must then stay unchanged.
		Do("click buttonRealAutoplay", "wait 2");
		int played = machine.numGamesPlayed;
		Do("wait 5");
		Assert.Equal(played, machine.numGamesPlayed);

		// 5 coins cannot cover the 10 bet, so no spin starts and the spin button's line leaves the
		// screen.
		GameVars.SpendCash(GameVars.GetCash() - 5);
		Do("click buttonSpin");
		Assert.DoesNotContain("  buttonSpin  ", screen);
		Assert.Equal(5, GameVars.GetCash());
	}

	[Fact]
	public void WheelBetsSpinsPaysSavesAndAsksForCoins()
	{
		OpenFromMap("buttonSpin");
		Assert.Contains("== pop_scene_wheeloffortune ==", screen);
		Assert.Contains("Ad: banner shown", screen);
		// At bet 0 segment 0 shows 50. At bet 1 it shows 120 and a spin costs 100.
		Assert.Contains("segTexts0: 50", screen);
		Do("click button_betMore");
		Assert.Contains("segTexts0: 120", screen);
		Assert.Contains("spinCostText: 100", screen);
		Do("click button_betLess");

		int cash = GameVars.GetCash(), gems = GameVars.bingo.GetGems();
		Do("click buttonSpin");
		Assert.Equal(cash - 50, GameVars.GetCash());
		Assert.DoesNotContain("button_betMore", screen); // the bet stays as paid while the wheel turns
		// The spin's last step (decel 12 a frame) crosses the border of segments 0 and 1 at 15 degrees: it pays segment 1, where it is shown stopped.
		var wheel = Screen<UI_WheelOfFortune>();
		SceneKit.Set(wheel, "state", 3);
		SceneKit.Set(wheel, "angle", 14.8f);
		Do("wait 0.1");
		SceneKit.Set(wheel, "state", 2);
		SceneKit.Set(wheel, "vel", 15f);
		Do("wait 8");
		Assert.Contains("won 1 Gem", screen);
		Assert.Contains("popupTitleText: ", screen);
		Match won = Regex.Match(screen, @"won (\d+) (\w+)");
		// The popup gives the prize's amount and kind, and only the matching balance may change by
		// that amount.
		int value = int.Parse(won.Groups[1].Value), stars = GameVars.bingo.Stars_levelAndValue.value;
		Assert.Equal(cash - 50 + (won.Groups[2].Value == "Cash" ? value : 0), GameVars.GetCash());
		Assert.Equal(gems + (won.Groups[2].Value == "Gem" ? value : 0), GameVars.bingo.GetGems());
		Assert.Equal(won.Groups[2].Value == "Star" ? value : 0, stars);
		cash = GameVars.GetCash();
		// Reloading the save shows that the prize was written to disk.
		GameVars.Load();
		Assert.Equal(cash, GameVars.GetCash());
		Assert.Equal(stars, GameVars.bingo.Stars_levelAndValue.value);

		Do("click buttonPopup");
		Assert.DoesNotContain("popupTitleText", screen);
		// 10 coins are below the 50 bet, so the coins overlay opens over the wheel and nothing is
		// spent.
		GameVars.SpendCash(GameVars.GetCash() - 10);
		Do("click buttonSpin");
		Assert.Contains("== pop_scene_wheeloffortune, pop_scene_buy_coins_overlay ==", screen);
		Assert.Equal(10, GameVars.GetCash());
	}

	/// <summary>Payout lines at bet 0 (cost 10) pay their amount times the cost (per item on line 0); three token fruits reach the first token level, whose reward overlay pays 5 gems.</summary>
	[Theory]
	[InlineData(new[] { 0, 5, 0 }, 0, 20, 0, 0)]
	[InlineData(new[] { 1, 1, 1 }, 1, 50, 0, 0)]
	[InlineData(new[] { 3, 3, 3 }, 3, 0, 5, 20)]
	[InlineData(new[] { 4, 4, 4 }, 4, 0, 10, 0)]
	[InlineData(new[] { 1, 2, 3 }, -1, 0, 0, 0)]
	public void CheckResultsPaysTheMatchingLine(int[] stops, int line, int coins, int gems, int tokens)
	{
		StartGame("pop_scene_slot_machine");
		var machine = Screen<UI_SlotMachine>();
		int cash = GameVars.GetCash(), gemsBefore = GameVars.bingo.GetGems();
		Call(machine, "CheckResults", new List<int>(stops));
		Do("wait 0.3");
		Slots_PayoutLineBox[] lines = SceneKit.Get<Slots_PayoutBox>(machine, "payoutBox").lineBoxes;
		// The paying line is the one whose flash overlay has alpha above 0; FindIndex gives -1
		// when no line flashes.
		Assert.Equal(line, System.Array.FindIndex(lines, l => l.flashOverlay.color.a > 0));
		Assert.Equal(cash + coins, GameVars.GetCash());
		Assert.Equal(gemsBefore + gems, GameVars.bingo.GetGems());
		Assert.Equal(tokens, GameVars.bingo.SlotMachine_levelAndValue.value);
		Assert.Equal(tokens > 0, screen.Contains("textTitle: Slots Award!"));
		// numPayouts must count a payout only on the line that flashed.
		Assert.Equal(line, machine.numPayouts.FindIndex(n => n > 0));
	}

	/// <summary>The wheel pays the segment under the pointer (segments 30 degrees wide, 0 centred on 0) at the bet's values.</summary>
	[Theory]
	[InlineData(0, 350f, 50, 0, 0, "CONGRATS!")]
	[InlineData(0, 20f, 0, 1, 0, "CONGRATS!")]
	[InlineData(2, 60f, 0, 5, 5, "CONGRATS!")]
	[InlineData(0, 120f, 0, 0, 0, "NO WIN THIS TIME")]
	public void WheelPaysTheSegmentItStopsOn(int bet, float angle, int coins, int gems, int stars, string title)
	{
		StartGame("pop_scene_level_select");
		// The bet level is set before the wheel opens, so its segments show that bet's values.
		GameVars.bingo.wheelOfFortuneBetLevel = bet;
		Do("click buttonSpin");
		var wheel = Screen<UI_WheelOfFortune>();
		int cash = GameVars.GetCash(), gemsBefore = GameVars.bingo.GetGems();
		// With segments 30 degrees wide and segment 0 on 0, the angles map as follows: 350 wraps
		// into segment 0, 20 falls in segment 1, 60 in segment 2 and 120 in segment 4.
		typeof(UI_WheelOfFortune).GetField("angle", Private).SetValue(wheel, angle);
		Call(wheel, "CalculateSegment");
		Call(wheel, "WheelStopped");
		// The "show" step refreshes the screen text so the popup can be read.
		Do("show");
		Assert.Equal(cash + coins, GameVars.GetCash());
		Assert.Equal(gemsBefore + gems, GameVars.bingo.GetGems());
		Assert.Equal(stars, GameVars.bingo.Stars_levelAndValue.value);
		Assert.Contains("popupTitleText: " + title, screen);
		// Only 5 or more stars reach the star award.
		Assert.Equal(stars >= 5, screen.Contains("textTitle: Star Award!"));
	}
}
