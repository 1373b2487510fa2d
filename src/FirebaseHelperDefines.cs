/*
 * Holds fixed service addresses and remote config key names, and Game_InitRemoteConfig writes a
 * default value under each key into a dictionary the caller supplies.
 */
using System.Collections.Generic;

public class FirebaseHelperDefines
{
	// Firebase
	public const string databaseURL 		= "https://sample-app-db.example/";
	public const string hostingURL 		= "https://sample-app-host.example/";
	public const string newVersionURL = "market://details?id=com.example.sampleapp";


	// Remote Config

	public const string Config_Ad_Frequency = "ad_frequency";
	public const string Config_Extra_Time_Video = "extra_time_video";
	public const string Config_Extra_Time_Purchase = "extra_time_purchase";
	public const string Config_Show_BannerAd_SlotMachine = "show_bannerad_slotmachine";
	public const string Config_Show_BannerAd_Spinner = "show_bannerad_spinner";
	public const string Config_Show_BannerAd_LevelSelect = "show_bannerad_levelselect";
	public const string Config_Show_BannerAd_Ingame = "show_bannerad_ingame";

	/// <summary>
	/// Uses Dictionary.Add, so a dictionary that already holds any of these keys throws
	/// ArgumentException, and the entries written before that key stay in it.
	/// </summary>
	public static void Game_InitRemoteConfig(ref Dictionary<string,System.Object> remoteConfigResults)
	{
		// Numbers are stored as boxed int and flags as boxed bool, so readers must unbox to
		// exactly those types or convert.
		remoteConfigResults.Add(Config_Ad_Frequency, 2);
		remoteConfigResults.Add(Config_Extra_Time_Video, 10);
		remoteConfigResults.Add(Config_Extra_Time_Purchase, 30);
		remoteConfigResults.Add(Config_Show_BannerAd_SlotMachine, true);
		remoteConfigResults.Add(Config_Show_BannerAd_Spinner, true);
		remoteConfigResults.Add(Config_Show_BannerAd_LevelSelect, false);
		remoteConfigResults.Add(Config_Show_BannerAd_Ingame, false);
	}
}
