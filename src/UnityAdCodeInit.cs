using UnityEngine;

using UnityEngine.Advertisements;

public class UnityAdCodeInit : MonoBehaviour
{	

	// Start is called before the first frame update
	void Start()
	{
		string gameId = "YOUR_UNITY_ADS_GAME_ID";

        // Starts Unity Ads with this game ID when the object starts.
        Advertisement.Initialize(gameId);
	}
}
