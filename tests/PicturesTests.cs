/*
 * Tests the picture revealer and the creature collection. Each test seeds GameVars.bingo progress
 * directly, drives the screens with clicks and keys, and reloads the save to check what persisted.
 * Box looks up the open revealer, and PictureShown reads the name of its picture texture. The
 * footprint test turns on non-final-build behaviour by setting an environment variable partway
 * through.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The picture revealer and the creature collection.</summary>
public class PicturesTests : HostTest
{
	/// <summary>
	/// Box searches the scene on every access, so it always reaches whichever revealer is open at
	/// that moment.
	/// </summary>
	static UI_PictureRevealBox Box => Object.FindObjectOfType<UI_PictureRevealBox>();

	static string PictureShown() => SceneKit.Get<RawImage>(Box, "pictureImage").texture.name;

	[Fact]
	public void TokensUncoverTilesCompletedPicturePaysIsSavedAndShared()
	{
		SignInToMap();
		// Tokens won in a round, as the round adds them.
		GameVars.bingo.levelNewPiecesToReveal[0] += 6;
		Do("click zone0/pictureButton");
		Assert.Contains("textPictureName: Barn", screen);
		Assert.Contains("textNumTokensOnButton: 6", screen);
		Assert.Equal("zone0_picture0", PictureShown());
		// Zone 0's first picture is split into 4 tiles; the next picture, checked below, has 6.
		Assert.Equal(4, Box.GetItemsOrder().Count);

		int gems = GameVars.bingo.GetGems();
		// Spending 6 tokens works out as follows: 4 uncover the last of the Barn tiles and pay 5
		// gems, and the other 2 carry over to the next picture, giving 2/6 uncovered.
		Do("click useTokensButton", "wait 3");
		Assert.Contains("textTitle: Revealed A Picture!", screen);
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());
		Assert.Contains("textPictureName: Tractor", screen);
		Assert.Contains("valueText: 2/6", screen);
		Assert.Equal(2, Box.GetItemsOrder().Count(t => t.uncovered));
		Assert.Equal(6, Box.GetItemsOrder().Count);
		Assert.Contains("shareOverlayText: Whoo, you unlocked Barn", screen);
		// The progress and the spent tokens are in the save.
		GameVars.Load();
		// The save holds picture index 1 with 2 tiles uncovered, and no tokens left for zone 0.
		Assert.Equal(1, GameVars.bingo.levelNumPuzzlePieces[0].level);
		Assert.Equal(2, GameVars.bingo.levelNumPuzzlePieces[0].value);
		Assert.Equal(0, GameVars.bingo.levelNewPiecesToReveal[0]);

		Do("click closeButton", "click buttonFacebookShare");
		// The share goes to the local Facebook store. The post id starts with the player's id, and
		// the first post links to the page for zone 0's first picture.
		Assert.Contains("{\"postId\":\"100000000000001_", screen);
		Assert.Equal("https://bingo-world-app.example/LinkShares/PictureLinkShare0_0.html", (string)ReadStore("FacebookLocal.json")["posts"][0]["link"]);
	}

	[Fact]
	public void CompletedZoneShowsItsLastPictureOnPreLevelAndRevealer()
	{
		StartGame("pop_scene_level_select");
		// Level 5 with value 16 marks zone 0 as complete. Both the pre-level screen and the
		// revealer then show picture index 4, the last one.
		GameVars.bingo.levelNumPuzzlePieces[0] = new LevelAndValue { level = 5, value = 16 };
		Do("click zone0");
		Assert.Contains("pictureTitleText: Orchard", screen);
		Assert.Equal("zone0_picture4", PictureShown());
		Do("click button_picture");
		Assert.Contains("textPictureName: Orchard", screen);
		Assert.Equal("zone0_picture4", PictureShown());
		// A final build has no debug keys: R would reset the track, A add tokens.
		Do("key R", "key A");
		// The picture and the token count stay unchanged after the keys.
		Assert.Contains("textPictureName: Orchard", screen);
		Assert.Contains("textNumTokensOnButton: 0", screen);
	}

	[Fact]
	public void FourFootprintsFreeACreatureAndALevelPays()
	{
		LoadSave();
		Open("UI_CreatureCollection");
		// A final build gives no footprints.
		Assert.Contains("numFootprintsText: 0", screen);

		// A non-final build adds ten on each entry, and key A one more.
		System.Environment.SetEnvironmentVariable("BINGO_NON_FINAL", "1");
		Open("UI_CreatureCollection");
		Assert.Contains("numFootprintsText: 10", screen);

		int gems = GameVars.bingo.GetGems();
		// Four clicks uncover one creature's four footprints and spend four footprints, taking the
		// count from 10 to 6. The wait lets the reveal finish.
		string[] freeOne = { "click footprint0", "click footprint1", "click footprint2", "click footprint3", "wait 8" };
		Do(freeOne);
		Assert.Contains("numFootprintsText: 6", screen);
		Assert.Contains("valueText: 1/3", screen);
		Do(freeOne);
		// After two frees the count is 10 - 8 = 2. Each press of A adds one, giving 4, and S
		// leaves the count unchanged.
		Do("key A", "key A", "key S");
		Assert.Contains("numFootprintsText: 4", screen);
		Do(freeOne);
		// The third free finishes the creature level, so the reward overlay shows level 2/3. After
		// closing it, the save holds 5 more gems.
		Assert.Contains("textTitle: Unicorn Reward!", screen);
		Assert.Contains("levelText: Level 2/3", screen);
		Do("click closeButton");
		GameVars.Load();
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());
	}
}
