using UnityEngine;

/// <summary>
/// One named sound (its GameObject's name) with its clips. Audio plays silently here, so playing,
/// stopping, the clips and the pitch change nothing that is heard.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	/// <summary>A volume factor set from outside (e.g. the round's ticking clock fading).</summary>
	public float externalVolume = 1f;

	public void AddAudioClip(AudioClip clip)
	{
	}

	public void ClearAudioClips()
	{
	}

	public void SetPitch(float p)
	{
	}

	public void Play()
	{
	}

	public void StopLoop()
	{
	}
}
