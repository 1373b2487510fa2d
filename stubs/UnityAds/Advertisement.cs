// Stand-in for Unity Ads (UnityEngine.Advertisements); no ad network can be reached here. The game only starts it.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Initialize(string gameId)
		{
			Debug.Log("Unity Ads initialized");
		}
	}
}
