using UnityEngine;

/// <summary>
/// The one music player, kept across scenes. Audio plays silently here, so switching the track
/// changes nothing that is heard.
/// </summary>
public class MusicController
{
	static readonly MusicController inst = new MusicController();

	public static MusicController Inst()
	{
		return inst;
	}

	public void PlayMusic(AudioClip clip, float volume)
	{
	}
}
