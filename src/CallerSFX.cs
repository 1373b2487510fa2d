using UnityEngine;

/// <summary>
/// One caller voice: its clips live under "Caller/FOLDER/" in the game's resources (bingo lines,
/// the called numbers, and a few "get ready" lines).
/// </summary>
[System.Serializable]
public class CallerSFX
{
	[SerializeField]
	public string folder = "Caller0";
	[SerializeField]
	public int numGetReady = 3;

	/// <summary>linesIndex 0 is a single bingo, 1 double, 2 triple.</summary>
	public AudioClip GetBingo(int linesIndex)
	{
		return Load("Bingo" + (linesIndex + 1));
	}

	/// <summary>The clip calling the number of ball index (0-based, so index 0 says "1").</summary>
	public AudioClip GetNumberAudio(int index)
	{
		return Load("Number" + (index + 1));
	}

	public AudioClip GetRandomGetReady()
	{
		return Load("GetReady" + TNRandom.RandBetweenInt(1, Mathf.Max(1, numGetReady)));
	}

	AudioClip Load(string clipName)
	{
		return Resources.Load<AudioClip>("Caller/" + folder + "/" + clipName);
	}
}
