using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in the host in-process, as `dotnet run --project host` does, in a fresh save
/// folder, and sends the host's typed commands.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected readonly GameHost host = new GameHost();
	protected readonly string saveDir = Directory.CreateTempSubdirectory("bingo-test-").FullName;
	protected string screen;

	/// <summary>A start of the game: the save is loaded (or a new game made), then the scene.</summary>
	protected string StartGame(string scene = "UI_TitleScreen")
	{
		LoadSave();
		return Open(scene);
	}

	/// <summary>The game's start loads the save from this test's folder.</summary>
	protected void LoadSave()
	{
		Environment.SetEnvironmentVariable("BINGO_SAVE_DIR", saveDir);
		GameVars.Load();
	}

	/// <summary>Starts in that scene with the game's state as it is, as Play on an open scene does.</summary>
	protected string Open(string scene)
	{
		host.Start(scene);
		return screen = host.Screen();
	}

	/// <summary>Facebook login on the title (which signs in to Firebase too), then Play to the map.</summary>
	protected void SignInToMap()
	{
		StartGame();
		Do("click facebookLoginButton", "click loggedInPlayButton", "wait 1");
		Assert.True(FirebaseHelper.IsLoggedIn());
	}

	/// <summary>What a stand-in (PlayerPrefs, Facebook, Firebase) keeps in that file beside the save; null before it writes one.</summary>
	protected JObject ReadStore(string file)
	{
		string path = Path.Combine(saveDir, file);
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
	}

	/// <summary>What a service stand-in finds in that file beside the save when the game starts.</summary>
	protected void WriteStore(string file, string json) => File.WriteAllText(Path.Combine(saveDir, file), json);

	protected string Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			screen = host.Execute(c);
		}
		return screen;
	}

	/// <summary>The value the screen shows for that name ("name: value"), or null.</summary>
	protected string Line(string name)
	{
		return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
	}

	/// <summary>Puts that ball of the round in the hole, answers it, and returns the time lost beyond the clock's.</summary>
	protected float Answer(string command, BingoBall.Type type, int index)
	{
		LevelController_Bingo lc = LevelController_Bingo.Inst();
		lc.bingoInfo.SetCurrentBall(lc.ballsHolder.balls.First(b => b.type == type && b.ballIndex == index));
		float before = lc.countdownTimer;
		Do(command);
		return before - lc.countdownTimer - host.SettleSeconds;
	}

	/// <summary>Plays the round on as a player reading the screen, to the results: accepts numbers on a card and the other good balls, rejects the rest.</summary>
	protected void PlayRoundToResults()
	{
		for (int i = 0; i < 400 && !screen.Contains("pop_scene_level_over"); i++)
		{
			string ball = Line("ballInHole");
			bool reject = ball == "bad ball" || int.TryParse(ball, out _) && !Regex.IsMatch(screen, @"(?m)^\s*card\d+: (.* )?" + ball + "[*sm]*( |$)");
			Do(ball == null ? "wait 1" : reject ? "key X" : "key M");
		}
		AssertAskedFor("pop_scene_level_over");
	}

	/// <summary>The screen asked for that scene: it is loaded, or the host logged it has none.</summary>
	protected void AssertAskedFor(string scene)
	{
		Assert.True(screen.Contains("== " + scene) || screen.Contains(" " + scene + " ==") || screen.Contains("'" + scene + "'"), screen);
	}

	/// <summary>The game's static state goes back to what a new process of the game starts with.</summary>
	public void Dispose()
	{
		EngineHost.Reset();
		AutoPlayerBase.isActive = false;
		GameVars.adCounter = 0;
		GameVars.serverAppVersionControlItem = null;
		GameVars_Bingo.dateTimeDayOffset = GameVars_Bingo.dateTimeSecondOffset = 0;
		typeof(Pop_XPHighScoreTable).GetField("lastReadDateTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0L);
		StoreStandIn.AnswerPaidForTests(false);
		Environment.SetEnvironmentVariable("BINGO_NON_FINAL", null);
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
