using System;
using System.IO;
using UnityEngine;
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
		Environment.SetEnvironmentVariable("BINGO_SAVE_DIR", saveDir);
		GameVars.Load();
		host.Start(scene);
		return screen = host.Screen();
	}

	protected string Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			screen = host.Execute(c);
		}
		return screen;
	}

	/// <summary>The screen asked for that scene: it is loaded, or the host logged it has none.</summary>
	protected void AssertAskedFor(string scene)
	{
		Assert.True(screen.Contains("== " + scene) || screen.Contains(" " + scene + " ==") || screen.Contains("'" + scene + "'"), screen);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		AutoPlayerBase.isActive = false;
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
