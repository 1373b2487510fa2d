/*
 * Covers the game's server side through the local Firebase and Facebook stores. Tests write a
 * store file before the game starts, drive the map screens, and read the stores back. The covered
 * areas are the news feed, the version popup, the XP score table, friends' map markers, gifts and
 * invites, the like prompt, reloading game data from the data URL, remote config defaults and the
 * cloud save. Facebook builds the local Facebook store around the player's id, Me.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's server (database, remote config) and the Facebook friends' parts. Sharing
/// a completed picture is tested with the picture revealer in PicturesTests.
/// </summary>
public class ServerTests : HostTest
{
	/// <summary>
	/// This id is the player's in every Facebook store and also keys the cloud save as "facebook-"
	/// plus the id.
	/// </summary>
	const string Me = "100000000000001";

	/// <summary>A Facebook store with the player and friend Ann (id 200), plus the given parts.</summary>
	void Facebook(string more) => WriteStore("FacebookLocal.json", "{\"me\":{\"id\":\"" + Me + "\",\"name\":\"Local Player\"},"
		+ "\"friends\":[{\"id\":\"200\",\"name\":\"Ann Friend\"}]" + more + "}");

	[Fact]
	public void NewsItemsAreStoredAndShownInTurnOnTheMap()
	{
		SignInToMap();
		// Both items are stored under NewsFeed at once. The feed shows the first after half a
		// second and has moved on to the second after another four seconds.
		GameVars.bingo.SendNewsFeedItem("won 120 gems in Sunny Farm");
		GameVars.bingo.SendNewsFeedItem("leveled up to level 2");
		Do("wait 0.5");
		Assert.Contains("feedText: Local Player won 120 gems in Sunny Farm", screen);
		Assert.Equal(2, ((JObject)ReadStore("FirebaseDatabase.json")["NewsFeed"]).Count);
		Do("wait 4");
		Assert.Contains("feedText: Local Player leveled up to level 2", screen);
		Assert.StartsWith("news", UnityEngine.Object.FindObjectOfType<NewsHolder>().GetComponentInChildren<Image>().sprite.name);
		// This is a final build: the feed's test button is gone as a whole.
		Assert.Null(UnityEngine.GameObject.Find("testButton"));
	}

	[Theory]
	[InlineData("2.0", true)]
	[InlineData("1.0", false)]
	[InlineData("1.0.1", true)]
	public void NewVersionPopupShowsOnlyForAHigherServerVersion(string version, bool shows)
	{
		// Versions 2.0 and 1.0.1 count as higher than the game's own version but 1.0 does not.
		// This means the comparison also looks at the third part.
		WriteStore("FirebaseDatabase.json", "{\"AppVersionControl\":{\"text\":\"Version " + version + " is out\",\"version\":\"" + version + "\"}}");
		SignInToMap();
		Assert.Equal(shows, screen.Contains("textFromServer: Version " + version + " is out"));
		if (shows)
		{
			Do("click updateButton");
			Assert.Contains("OpenURL: market://details?id=com.example.bingoapp", screen);
			Do("click closeButton");
			// Closing the popup removes the server text from the screen.
			Assert.DoesNotContain("textFromServer", screen);
		}
	}

	[Fact]
	public void ScoreTableRanksTheTop100AndShowsThePlayersXP()
	{
		var scores = new JObject();
		// There are 101 scores of i × 10, so one falls outside the top 100. Player 101 with 1010
		// ranks first, Player 2 ranks 100th, and Player 1 with 10 is dropped.
		for (int i = 1; i <= 101; i++)
		{
			scores["user" + i] = new JObject { ["name"] = "Player " + i, ["score"] = i * 10 };
		}
		WriteStore("FirebaseDatabase.json", new JObject { ["highscores_xp"] = scores }.ToString());
		SignInToMap();
		// XP is set after entering the map, so the player's own row must read the current value
		// when the table opens.
		GameVars.bingo.xp = 75;
		Do("click buttonHighScores", "wait 0.5");
		// Rows with empty position text are unused slots and are not counted.
		var rows = UnityEngine.Object.FindObjectsOfType<Pop_HighScoreItem>().Where(r => r.positionText.text != "").ToList();
		Assert.Equal(100, rows.Count);
		Assert.Equal(("1", "Player 101", "1010"), (rows[0].positionText.text, rows[0].nameText.text, rows[0].scoreText.text));
		Assert.Equal(("100", "Player 2"), (rows[99].positionText.text, rows[99].nameText.text));
		Assert.Contains("yourScoreItem/nameText: Local Player", screen);
		Assert.Contains("yourScoreItem/scoreText: 75", screen);
	}

	[Fact]
	public void FriendsScoresPutMarkersOnTheMapLineAndThePlayersFollowsXP()
	{
		// The store starts with friend 200 at 350 and the player at 10.
		Facebook(",\"scores\":[{\"user\":{\"id\":\"200\",\"name\":\"Ann Friend\"},\"score\":350},{\"user\":{\"id\":\"" + Me + "\",\"name\":\"Local Player\"},\"score\":10}]");
		StartGame();
		GameVars.bingo.xp = 40;
		Do("click facebookLoginButton", "click loggedInPlayButton", "wait 1");
		// Entering the map posts the player's current XP of 40 over the stored 10.
		Assert.Equal(40, (int)ReadStore("FacebookLocal.json")["scores"][1]["score"]);
		var markers = UnityEngine.Object.FindObjectsOfType<FBFriendProgressImage>().ToDictionary(m => m.nameText.text);
		Assert.Equal(new[] { "Ann Friend", "Local Player" }, markers.Keys.OrderBy(k => k));
		Assert.Equal("zone0", markers["Local Player"].transform.parent.name);
		// XP one point past the level where zone 1 starts moves the marker to zone 1 within the
		// next frame.
		GameVars.bingo.xp = GameVars.bingo.GetXpForXpLevel(GlobalDatabase.GetAsset().levelInfo[1].GetXpLevelIndex()) + 1;
		Do("wait 0.1");
		Assert.Equal("zone1", markers["Local Player"].transform.parent.name);
		// Past the last zone's level the marker stays on the last zone.
		GameVars.bingo.xp = GameVars.bingo.GetXpForXpLevel(GlobalDatabase.GetAsset().levelInfo[3].GetXpLevelIndex() + 2);
		Do("wait 0.1");
		Assert.Equal("zone3", markers["Local Player"].transform.parent.name);
		Assert.DoesNotContain("EXCEPTION", screen);
	}

	[Fact]
	public void GiftsScreenSendsReceivesAndInvitesThroughFacebook()
	{
		Facebook(",\"apprequests\":[{\"id\":\"9_" + Me + "\",\"from\":{\"id\":\"200\",\"name\":\"Ann Friend\"},\"to\":[\"" + Me + "\"],"
			+ "\"action_type\":\"send\",\"object\":{\"id\":\"1261820763871537\",\"title\":\"Gift Box\",\"type\":\"product\",\"created_time\":\"2024-01-01T00:00:00+0000\"}}]");
		SignInToMap();
		// The gifts button's badge counts the one pending request.
		Assert.Contains("buttonGifts/textNumber: 1", screen);
		Do("click buttonGifts");
		Assert.Contains("== pop_scene_gifts ==", screen);
		Do("click receiveGiftsButton");
		Assert.Contains("GetPendingGiftsCallback 1", screen);
		Assert.Contains("9_" + Me + " : From Ann Friend / 200", screen);
		Assert.Contains("2024-01-01T00:00:00+0000   Gift Box   product", screen);
		Do("click sendGiftButton", "click inviteFriendsButton");
		// Requests to friend 200 are added to the store in the order they were sent: the gift as
		// "send", then the invitation as "invite".
		var sent = ReadStore("FacebookLocal.json")["apprequests"].Where(r => (string)r["to"][0] == "200").Select(r => (string)r["action_type"]);
		Assert.Equal(new[] { "send", "invite" }, sent);
	}

	[Fact]
	public void GiftWithoutSenderIsReceived()
	{
		// A request with no from field must still count as a received gift.
		Facebook(",\"apprequests\":[{\"id\":\"9_" + Me + "\",\"to\":[\"" + Me + "\"],\"action_type\":\"send\"}]");
		SignInToMap();
		Do("click buttonGifts", "click receiveGiftsButton");
		Assert.Contains("GetPendingGiftsCallback 1", screen);
	}

	[Fact]
	public void LikePromptOpensThePageOnYesAndClosesOnNo()
	{
		StartGame("pop_scene_level_select");
		// No closes the prompt without opening any URL.
		Do("click buttonFacebookLike", "click buttonNo");
		Assert.DoesNotContain("buttonYes", screen);
		Assert.DoesNotContain("OpenURL", screen);
		Do("click buttonFacebookLike", "click buttonYes");
		Assert.Contains("OpenURL: https://www.facebook.com/blitzbingo/", screen);
		Assert.DoesNotContain("buttonYes", screen);
	}

	[Fact]
	public void ReloadingTheGameDataFromTheDataUrlRefreshesTheMap()
	{
		// The game data is copied into the save directory with the first zone renamed, and
		// BINGO_DATA_URL is pointed at the copy as a file URI.
		string data = Path.Combine(saveDir, "GameData.json");
		File.WriteAllText(data, File.ReadAllText(new Uri(GlobalDatabase.GetDataURL()).LocalPath).Replace("Sunny Farm", "Reloaded Farm"));
		Environment.SetEnvironmentVariable("BINGO_DATA_URL", new Uri(data).AbsoluteUri);
		try
		{
			StartGame("pop_scene_level_select");
			Do("click buttonLoadServerData");
			Assert.Contains("Loading the latest game data", screen);
			Assert.Contains("GlobalDatabase: data loaded", screen);
			// After the load the map keeps the old name until Done is clicked.
			Assert.Contains("zone0/levelNameText: Sunny Farm", screen);
			Do("click buttonDone");
			Assert.Contains("zone0/levelNameText: Reloaded Farm", screen);
			Assert.DoesNotContain("buttonDone", screen);
		}
		finally
		{
			// The variable is cleared, and the load coroutine is stepped with MoveNext until it
			// ends. This puts the shared database back on the default data before any other test
			// runs.
			Environment.SetEnvironmentVariable("BINGO_DATA_URL", null);
			for (var load = GlobalDatabase.GetAsset().LoadWWWCR(new SpreadsheetImportOptions()); load.MoveNext();) { }
		}
	}

	[Fact]
	public void RemoteConfigAnswersTheGamesDefaults()
	{
		// The remote config answers with the game's default values when nothing else is
		// configured.
		Assert.Equal(2, FirebaseHelper.GetRemoteConfigValue("ad_frequency").LongValue);
		Assert.Equal(10, GameVars.bingo.GetMoreTimeNumber_Video());
		Assert.Equal(30, GameVars.bingo.GetMoreTimeNumber_Purchase());
		Assert.True(FirebaseHelper.GetRemoteConfigValue("show_bannerad_spinner").BooleanValue);
		Assert.False(FirebaseHelper.GetRemoteConfigValue("show_bannerad_ingame").BooleanValue);
	}

	[Fact]
	public void CloudSaveIsWrittenAndReadBackUnderTheUsersId()
	{
		SignInToMap();
		string loaded = null;
		// The save and the load run through PlayerLoopTasks.Run. The load's result arrives through
		// its callback, and the wait lets both finish before loaded is read.
		ServiceStandIns.PlayerLoopTasks.Run(() =>
		{
			FirebaseHelper.SaveSaveGameJson("{\"cash\":1234,\"savedAt\":\"2024-01-01T00:00:00Z\"}");
			FirebaseHelper.LoadSaveGameJson(json => loaded = json);
		});
		Do("wait 0.1");
		Assert.Equal("{\"cash\":1234,\"savedAt\":\"2024-01-01T00:00:00Z\"}", loaded);
		// The cloud save is stored under SaveStates, keyed by "facebook-" plus the player's id.
		Assert.Equal(1234, (int)ReadStore("FirebaseDatabase.json")["SaveStates"]["facebook-" + Me]["cash"]);
	}
}
