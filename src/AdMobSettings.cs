using UnityEngine;

/// <summary>
/// Ad unit and app identifiers of the ad code; the "_OLD" entries are not read.
/// </summary>
public class AdMobSettings 
{
	
	// https://firebase.google.com/docs/admob/android/banner
	//
	public const string appID = "YOUR_ADMOB_APP_ID";

	public const string bannerID = "YOUR_ADMOB_BANNER_ID";
	
	// live ids
	public const string interstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	public const string interstitialID_OLD = "YOUR_ADMOB_INTERSTITIAL_ID_OLD";
	public const string rewardID = "YOUR_ADMOB_REWARD_ID";
	public const string rewardID_OLD = "YOUR_ADMOB_REWARD_ID_OLD";


	public const string unityGameId = "YOUR_UNITY_GAME_ID";
}
