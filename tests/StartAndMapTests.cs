using System.IO;
using Xunit;

/// <summary>Issue 2: the start, the save, and the zone map.</summary>
public class StartAndMapTests : HostTest
{
	[Fact]
	public void FirstStartMakesAndSavesNewGameSecondStartLoadsIt()
	{
		StartGame();
		Assert.Contains("== UI_TitleScreen ==", screen);
		Assert.Equal(50, GameVars.bingo.GetGems());
		Assert.False(GameVars.bingo.levelsLocked[0]);
		Assert.True(File.Exists(Path.Combine(saveDir, "PlayerPrefs.json")));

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

		Do("click zone1");
		Assert.Contains("Pressed Level 1   Available:False", screen);
		Assert.DoesNotContain("pop_scene_pre_level", screen);

		GameVars.bingo.zoneIndex = 3;
		Do("click zone0");
		Assert.Equal(0, GameVars.bingo.zoneIndex);
		AssertAskedFor("pop_scene_pre_level");
	}

	[Fact]
	public void SideButtonsAskForTheirScreens()
	{
		StartGame("pop_scene_level_select");
		Do("click buttonShop");
		AssertAskedFor("pop_scene_shop");
	}
}
