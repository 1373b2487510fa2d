/*
 * Tests drive the game through HostTest: StartGame starts or restarts it, Do sends click and wait
 * commands, and the screen text is checked afterwards. GameVars.bingo holds the state being
 * checked; SaveData.SaveAll stores it, and StartGame or GameVars.Load reads it back.
 */
using Xunit;

/// <summary>The start, the save, and the zone map.</summary>
public class StartAndMapTests : HostTest
{
	[Fact]
	public void FirstStartMakesAndSavesNewGameSecondStartLoadsIt()
	{
		StartGame();
		Assert.Contains("== UI_TitleScreen ==", screen);
		Assert.Equal(50, GameVars.bingo.GetGems());
		Assert.False(GameVars.bingo.levelsLocked[0]);
		Assert.NotNull(ReadStore("PlayerPrefs.json"));

		// 50 + 7 = 57 after a save and restart shows that the second start loads the save rather
		// than making a new game.
		GameVars.bingo.AddGems(7);
		SaveData.SaveAll();
		StartGame();
		Assert.Equal(57, GameVars.bingo.GetGems());
	}

	[Fact]
	public void MapShowsZonesAndOpensOnlyOpenZones()
	{
		StartGame();
		Do("click playButton");
		Assert.Contains("== pop_scene_level_select ==", screen);
		Assert.Contains("zone0/levelNameText: Sunny Farm", screen);
		Assert.DoesNotContain("zone0/lock: locked", screen);
		Assert.Contains("zone1/lock: locked", screen);
		Assert.Contains("xpLevelText: 1", screen);

		// zone1 is locked, so pressing it only logs that it is unavailable and opens no pre-level
		// screen.
		Do("click zone1");
		Assert.Contains("Pressed Level 1   Available:False", screen);
		Assert.DoesNotContain("pop_scene_pre_level", screen);

		// Saving zoneIndex 3 and then clicking zone0 shows the click stores the chosen zone: after
		// the reload zoneIndex reads 0.
		GameVars.bingo.zoneIndex = 3;
		SaveData.SaveAll();
		Do("click zone0");
		AssertAskedFor("pop_scene_pre_level");
		GameVars.Load();
		Assert.Equal(0, GameVars.bingo.zoneIndex);
	}

	[Fact]
	public void SideButtonsAskForTheirScreens()
	{
		foreach (var (button, scene) in new[] { ("buttonShop", "pop_scene_shop"), ("buttonTasks", "pop_scene_daily_tasks"),
			("buttonSpin", "pop_scene_wheeloffortune"), ("buttonTreasure", "pop_scene_treasure"), ("buttonStickers", "pop_scene_stickers"),
			("buttonMine", "pop_scene_the_mine"), ("buttonGifts", "pop_scene_gifts"), ("buttonSlots", "pop_scene_slot_machine"),
			("buttonSpecialOffer", "pop_scene_buy_special_offer"), ("buttonHighScores", "pop_scene_score_table"),
			("buttonMegaBingo", "pop_scene_pre_level_megabingo"), ("buttonDailyBonus", "pop_scene_daily_ball_bonus"),
			("buttonGallery", "pop_scene_gallery"), ("buttonOptions", "pop_scene_controls_overlay") })
		{
			// Each button starts from a freshly loaded save, so one screen's changes don't carry
			// over to the next.
			LoadSave();
			GameVars.bingo.xp = 100; // the Mega button opens at the Mega Room's level
			Open("pop_scene_level_select");
			Do("click " + button);
			AssertAskedFor(scene);
		}
	}
}
