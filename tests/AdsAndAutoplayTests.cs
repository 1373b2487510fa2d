/*
 * Drives the game through HostTest's text commands and checks the screen text and game state after
 * each step. The tests cover the picture export tool, ad loading and showing, per-screen help
 * pages, the autoplayer, and assorted title and map components. Each test starts from StartGame,
 * Open or LoadSave, then alternates Do calls with assertions, so the order of clicks and waits is
 * the scenario itself. Static switches such as InterstitialAd.NoFillForTests outlive a test, so
 * any test that sets one resets it in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Ads, help pages, autoplay, the export tool scene and the small components.</summary>
public class AdsAndAutoplayTests : HostTest
{
	[Fact]
	public void ExportToolWritesOneSharePagePerZoneAndPicture()
	{
		StartGame("SCENE_ExportPictureImages");
		// The inspect command runs SaveHtmls on the tool scene. The count check below expects
		// exactly five pages for each levelInfo entry.
		Do("inspect SCENE_ExportPictureImages SaveHtmls");
		string folder = Path.Combine(saveDir, "LinkShares");
		Assert.Equal(GlobalDatabase.GetAsset().levelInfo.Count * 5, Directory.GetFiles(folder, "*.html").Length);
		string page = File.ReadAllText(Path.Combine(folder, "PictureLinkShare2_1.html"));
		// Each page's meta content must point at its own html file and its own jpg under
		// LinkShares on the share host.
		Assert.Contains("content='https://share-host.example/LinkShares/PictureLinkShare2_1.html'", page);
		Assert.Contains("content='https://share-host.example/LinkShares/PictureLinkShare2_1.jpg'", page);
		Assert.Contains("PictureLinkShare2_1.jpg", screen);
	}

	[Fact]
	public void AdsLoadAtStartLastAcrossScenesInterstitialEverySecondRoundBannerOnSlots()
	{
		StartGame();
		// Initialisation must show before any click, because the ads load when the game starts.
		Assert.Contains("Unity Ads initialized", screen);
		Do("click playButton");
		// Finding the handler after the scene change shows it outlived the title scene, and a
		// rewarded ad is already loaded by then.
		Assert.NotNull(Object.FindObjectOfType<AdmobSplashscreenHandler>());
		Assert.True(AdmobSplashscreenHandler.Admob_IsRewardAvailable());
		for (int round = 1; round <= 2; round++)
		{
			// The round's end opens the results, whose Next goes back to the map.
			GlobalUIController.StartScreen("pop_scene_level_over", 0.3f);
			Do("wait 8", "click buttonNext");
			// The shown line is compared with round == 2, so the first round must show no
			// interstitial and the second must show one.
			Assert.Equal(round == 2, screen.Contains("Ad: interstitial shown"));
		}
		// Once the second round's interstitial has been shown, another one is ready again.
		Assert.True(AdmobSplashscreenHandler.Admob_IsInterstitialReady());
		Do("click buttonSlots");
		Assert.Contains("Ad: banner shown", screen);
		Do("click backButton");
		Assert.Contains("Ad: banner hidden", screen);
	}

	[Fact]
	public void AnInterstitialThatFailedToLoadIsAskedForAgainWhenOneIsDue()
	{
		// This is set before StartGame so that the load at start fails. Because the flag is
		// static, the finally block resets it for the other tests.
		GoogleMobileAds.Api.InterstitialAd.NoFillForTests = true;
		try
		{
			StartGame();
			Do("click playButton");
			Assert.False(AdmobSplashscreenHandler.Admob_IsInterstitialReady());
			// Fill is turned back on before the rounds, so the load made when the second round's
			// ad is due can succeed.
			GoogleMobileAds.Api.InterstitialAd.NoFillForTests = false;
			for (int round = 1; round <= 2; round++)
			{
				GlobalUIController.StartScreen("pop_scene_level_over", 0.3f);
				Do("wait 8", "click buttonNext");
			}
			// The second round's ad was missing; it is asked for again, for the next one.
			Assert.Contains("intersitial not ready", screen);
			Assert.True(AdmobSplashscreenHandler.Admob_IsInterstitialReady());
		}
		finally
		{
			GoogleMobileAds.Api.InterstitialAd.NoFillForTests = false;
		}
	}

	[Fact]
	public void HelpButtonOpensOnlyItsScreensPageAndCloseRemovesIt()
	{
		StartGame("pop_scene_level_select");
		Do("click helpButton");
		Assert.Contains("helpText: Pick a zone to play.", screen);
		// Exactly one page exists, and its overlay hangs under the level-select screen's own
		// object rather than elsewhere.
		Assert.Single(Object.FindObjectsOfType<Pop_HelpOverlayPage>());
		Assert.Equal("pop_scene_level_select", Object.FindObjectOfType<Pop_HelpOverlay>().transform.parent.name);
		Do("click closeButton");
		Assert.DoesNotContain("helpText", screen);
		// After entering a zone, the same button opens the bet screen's own page instead of the
		// map's.
		Do("click zone0", "click helpButton");
		Assert.Contains("helpText: Choose your bet", screen);
	}

	[Fact]
	public void AutoplayPlaysRoundsByItselfUntilToggledOffAndShowsStats()
	{
		StartGame();
		Do("click playButton", "click autoplayButton", "click zone0");
		// The third visit to the map after a round opens only the first available side screen (the
		// stickers, collected in the rounds) and presses no zone; the stickers' own autoplay adds
		// the scores and goes back.
		string before = screen;
		// The loop stops at the stickers screen, at four rounds, or after 8000 waits of 0.1 s
		// (about 800 s of game time). The variable before keeps the previous screen, so the checks
		// below also cover the screen shown just before the stickers opened.
		for (int i = 0; i < 8000 && !screen.Contains("== pop_scene_stickers") && GameVars.bingo.statsLevels[(int)GlobalStat.Rounds] < 4; i++)
		{
			before = screen;
			Do("wait 0.1");
		}
		Assert.Contains("== pop_scene_stickers", screen);
		Assert.DoesNotContain("Pressed Level", before + screen);
		Assert.DoesNotContain("pop_scene_the_mine", screen);
		Assert.DoesNotContain("pop_scene_pre_level", screen);
		// Exactly three rounds were played when the stickers opened, matching the third visit to
		// the map.
		Assert.Equal(3, GameVars.bingo.statsLevels[(int)GlobalStat.Rounds]);
		Do("wait 3");
		// Three seconds are enough for the stickers' autoplay to add every pending score.
		Assert.Equal(0, GameVars.bingo.GetNumStickersToAddScore());
		// The next visit presses the zone and plays on.
		for (int i = 0; i < 5000 && !(GameVars.bingo.statsLevels[(int)GlobalStat.Rounds] >= 4 && screen.Contains("== pop_scene_level_select")); i++)
		{
			Do("wait 0.1");
		}
		Do("click autoplayButton");
		Assert.Contains("Autoplayer Stopped", screen);
		Do("click autoplayStatsButton", "wait 5");
		// Rounds and the count are separated by a tab in the stats text, so the fourth round was
		// counted before autoplay stopped.
		Assert.Contains("statsText: Rounds\t4", screen);
		Assert.Contains("== pop_scene_level_select ==", screen);
		Assert.True(GameVars.bingo.statsLevels[(int)GlobalStat.Daubs] > 0);
	}

	[Fact]
	public void AutoplaysPictureTripFromThePreLevelPressesNothingThere()
	{
		LoadSave();
		// Zone 0 is given pieces to reveal, so the pre-level screen has a picture trip to make.
		GameVars.bingo.levelNewPiecesToReveal[0] = 2;
		Open("pop_scene_level_select");
		// The tool set, as its inspector allows, to make its picture trip on every pre-level visit.
		Object.FindObjectOfType<AutoPlayer>().subTaskMax1 = 1;
		Do("click autoplayButton", "click zone0", "wait 1");
		Assert.Contains("== pop_scene_picture_revealer", screen);
		// Bet level and card count both stay at index 0, showing that the autoplayer pressed
		// nothing on the pre-level screen.
		Assert.Equal(0, GameVars.bingo.betLevel);
		Assert.Equal(0, GameVars.bingo.numCardsIndex);
	}

	[Fact]
	public void SmallComponentsOnTitleAndMap()
	{
		StartGame();
		Transform play = GameObject.Find("playButton").transform;
		Do("wait 0.4");
		// After 0.4 s the play button's scale has moved away from one, so its animation is
		// running.
		Assert.NotEqual(Vector3.one, play.localScale);
		Assert.Equal(UnityEngine.UI.Extensions.Accordion.Transition.Tween, Object.FindObjectOfType<UnityEngine.UI.Extensions.Accordion>().transition);
		Assert.NotNull(GameObject.Find("optionsAccordion").GetComponent<VerticalLayoutGroup>());
		Assert.Equal("", BuildDate.buildTime);

		Do("click playButton");
		Assert.DoesNotContain("buttonMegaBingo", Line("buttons").Split("  ")); // locked below the Mega Room's level
		Assert.Contains("lock/xpText: 2", screen);
		Assert.Contains("messageText: Spin unlocks at level 2", screen);
		// The badge must equal the gems mined since the day started minus those already collected
		// today.
		Assert.Contains("buttonMine/textNumber: " + (GameVars.bingo.GemMine_GetNumGemsSinceDayStarted() - GameVars.bingo.GemMine_GetNumDailyGemsCollected()), screen);
		Do("click spinLockButton");
		Assert.Contains("text: Reach level 2 to spin the wheel", screen);
		Do("wait 3");
		// The locked-spin message is gone within three seconds.
		Assert.DoesNotContain("Reach level 2", screen);

		var flag = Object.FindObjectOfType<FlagImage>();
		var before = new List<UIVertex>();
		var after = new List<UIVertex>();
		flag.mesh.GetUIVertexStream(before);
		Do("wait 0.5");
		flag.mesh.GetUIVertexStream(after);
		Assert.Equal(36, flag.mesh.currentVertCount);
		// The eighth vertex moves within half a second, so the flag's 36-vertex mesh is being
		// animated.
		Assert.NotEqual(before[7].position, after[7].position);
		Assert.InRange(GameObject.Find("sunflower").GetComponent<Animation>()["sunflower"].time, 0f, 2f);
		Assert.InRange(GameObject.Find("birds").GetComponent<Animation>()["birds"].speed, 0.8f, 1.2f);
		GameObject.Find("levelsScrollRect").GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.6f;
		// The backdrop copies the levels' scroll position exactly.
		Assert.Equal(0.6f, GameObject.Find("backdropScrollRect").GetComponent<ScrollRect>().horizontalNormalizedPosition);
		float cloudsX = GameObject.Find("clouds").transform.position.x;
		GameObject.Find("levelsScrollRect/content").transform.position += new Vector3(100, 0, 0);
		Do("wait 0.1");
		// Moving the level content by 100 moves the clouds by 50, half the distance, checked to
		// three decimal places.
		Assert.Equal(cloudsX + 50, GameObject.Find("clouds").transform.position.x, 3);

		// Setting xp to the amount for level 2 and reopening the map removes both locks.
		GameVars.bingo.xp = GameVars.bingo.GetXpForXpLevel(2);
		Open("pop_scene_level_select");
		Assert.DoesNotContain("Spin unlocks", screen);
		Assert.DoesNotContain("lock/xpText", screen);
		Assert.Contains("buttonMegaBingo", Line("buttons").Split("  "));
	}
}
