using UnityEngine;

/// <summary>
/// Outside links the game opens.
/// </summary>
public static class TNLinks
{
	public static void DoFacebookLike()
	{
		Application.OpenURL(FacebookHelperDefines.facebookLikeURL);
	}
}
