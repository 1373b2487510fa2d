using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One named sound (its GameObject's name) with a list of clips; Play picks one of them. Audio is
/// silent here, so playing only keeps what would be heard: the clip, volume, pitch and loop.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	[SerializeField]
	public List<AudioClip> audioClips = new List<AudioClip>();
	[SerializeField]
	public float volume = 1f;
	[SerializeField]
	public bool loop;

	/// <summary>A volume factor set from outside (e.g. the round's ticking clock fading).</summary>
	public float externalVolume = 1f;

	public float pitch = 1f;
	public AudioClip currentClip;
	public bool isPlaying;
	float playTimer;

	public float CurrentVolume
	{
		get { return volume * externalVolume; }
	}

	public void AddAudioClip(AudioClip clip)
	{
		if (clip != null)
		{
			audioClips.Add(clip);
		}
	}

	public void ClearAudioClips()
	{
		audioClips.Clear();
	}

	public void SetPitch(float p)
	{
		pitch = p;
	}

	public void Play()
	{
		if (audioClips.Count == 0)
		{
			return;
		}
		currentClip = audioClips[TNRandom.RandBetweenInt(0, audioClips.Count - 1)];
		playTimer = currentClip.length / Mathf.Max(0.01f, pitch);
		isPlaying = true;
	}

	public void StopLoop()
	{
		isPlaying = false;
	}

	void Update()
	{
		if (isPlaying && !loop)
		{
			playTimer -= Time.deltaTime;
			if (playTimer <= 0f)
			{
				isPlaying = false;
			}
		}
	}
}
