using UnityEngine;

/// <summary>
/// A screen's sounds: child AudioPlayers found by name. A sound the scene does not hold gets a
/// player made on first use.
/// </summary>
public class AudioPlayerGroup : MonoBehaviour
{
	public AudioPlayer GetAudioPlayer(string soundName)
	{
		foreach (AudioPlayer p in GetComponentsInChildren<AudioPlayer>(true))
		{
			if (p.gameObject.name == soundName)
			{
				return p;
			}
		}
		GameObject go = new GameObject(soundName);
		go.transform.SetParent(transform);
		return go.AddComponent<AudioPlayer>();
	}

	public AudioPlayer Play(string soundName)
	{
		AudioPlayer player = GetAudioPlayer(soundName);
		player.Play();
		return player;
	}
}
