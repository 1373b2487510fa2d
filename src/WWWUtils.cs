using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads of profile pictures: getCachedWWW starts one, doLoad waits for it and reports an error.
/// </summary>
public static class WWWUtils
{
	public static WWW getCachedWWW(string url, string cacheName)
	{
		return new WWW(url);
	}

	public static IEnumerator doLoad(WWW www)
	{
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("WWW " + www.url + ": " + www.error);
		}
	}
}
