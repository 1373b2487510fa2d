using UnityEngine;

/// <summary>
/// Loads the zone pictures. The pictures are art, so here each is the blank placeholder texture
/// that the game's resources give for its path; the callback gets it.
/// </summary>
public class ImageLoader
{
	static ImageLoader inst;

	public static ImageLoader Inst()
	{
		if (inst == null)
		{
			inst = new ImageLoader();
		}
		return inst;
	}

	public void LoadJpeg(string fileName, System.Action<Texture2D> onLoaded)
	{
		Texture2D texture = Resources.Load<Texture2D>(fileName);
		if (texture == null)
		{
			Debug.LogWarning("ImageLoader: no image " + fileName);
		}
		onLoaded(texture);
	}

	/// <summary>The URL of a picture file kept in the player's data folder.</summary>
	public static string GetFullPath(string fileName, string extension)
	{
		return "file://" + System.IO.Path.Combine(Application.persistentDataPath, fileName + extension);
	}
}
