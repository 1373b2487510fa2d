using UnityEngine;

/// <summary>
/// The one music player, kept across scenes. PlayMusic switches the track (same track: only the
/// volume changes); PlaySFX plays a one-shot UI sound. Silent here: it keeps what is playing.
/// </summary>
public class MusicController : MonoBehaviour
{
	static MusicController inst;

	public AudioClip currentMusic;
	public float musicVolume;
	public AudioClip lastSFX;

	public static MusicController Inst()
	{
		if (inst == null)
		{
			inst = FindObjectOfType<MusicController>();
		}
		if (inst == null)
		{
			GameObject go = new GameObject("MusicController");
			DontDestroyOnLoad(go);
			inst = go.AddComponent<MusicController>();
		}
		return inst;
	}

	public void PlayMusic(AudioClip clip, float volume)
	{
		currentMusic = clip;
		musicVolume = volume;
	}

	public void PlaySFX(AudioClip clip)
	{
		lastSFX = clip;
	}
}
