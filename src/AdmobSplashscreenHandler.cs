using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Persistent singleton that loads and shows banner, interstitial and reward video ads through
/// static wrappers.
/// </summary>
public class AdmobSplashscreenHandler : MonoBehaviour 
{
	static AdmobSplashscreenHandler inst;

	public RewardBasedVideoAd rewardAd;
	public InterstitialAd interstitialAd;

	List<string> messageQueue;

	private BannerView bannerView;

	bool adIsLoaded;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// The last instance created becomes the one the static methods use.
		inst = this;

		messageQueue = new List<string>();
		interstitialAd = null;
		rewardAd = null;
	}


	void log(string s)
	{
		// Debug messages are dropped in final builds.
		if (SKUHelper.IsFinal())
		{
			return;
		}
		messageQueue.Add(s);
	}

	void Start()
	{
		InitReward();
		InitBanner();
		LoadInterstitial();
		Debug.LogError("Admob is initialised");

	}


	void Update()
	{
		// Only one queued message is written per frame.
		if (messageQueue.Count > 0)
		{
			Debug.Log(messageQueue[0]);
			messageQueue.RemoveAt(0);
		}
	}

	public static void Admob_ShowBanner(bool show)
	{
		if (inst == null)
		{
			return;
		}

		if (show == true)
		{
			// Assumes InitBanner has run in Start; calling before then leaves bannerView null.
			inst.bannerView.Show();
		}

		if (show == false)
		{
			inst.bannerView.Hide();
		}
	}

	public static bool Admob_IsInterstitialReady()
	{
		if (inst == null)
		{
			return false;
		}
		if (inst.interstitialAd == null)
		{
			return false;
		}
		if (inst.adIsLoaded == false)
		{
			return false;
		}
		return true;
	}


	public static void Admob_Interstitial()
	{
		if (inst == null)
		{
			return;
		}
		if (Admob_IsInterstitialReady() == false)
		{
			Debug.LogError("intersitial not ready");
			// One that failed to load is requested again, to be ready the next time.
			inst.LoadInterstitial();
			return;
		}
		// Cleared before showing so the same loaded ad cannot be shown twice.
		inst.adIsLoaded = false;
		inst.interstitialAd.Show();
	}

	public static void Admob_Reward()
	{
		if (inst == null)
		{
			return;
		}
		inst.Reward();
	}

	public static bool Admob_IsRewardAvailable()
	{
		
		if (inst == null)
		{
			return false;
		}
		if (inst.rewardAd == null)
		{
			return false;
		}
		return inst.rewardAd.IsLoaded();	
	}

	void InitBanner()
	{
		string adUnitId = AdMobSettings.bannerID;
		log("Admob_Banner " + adUnitId);

		// Create a 320x50 banner at the bottom right of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.BottomRight);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(request);
		// The banner loads hidden and appears only through Admob_ShowBanner(true).
		bannerView.Hide();
	}

	void LoadInterstitial()
	{
		adIsLoaded = false;
		// Guards against a second load while one interstitial object is alive; the closed and failed
		// handlers null it first.
		if (interstitialAd != null)
		{
			log("loadingIntersitial != null, exiting");
			return;
		}
		string adUnitId = AdMobSettings.interstitialID;
		log("Admob_Interstitial " + adUnitId);
		interstitialAd = new InterstitialAd(adUnitId);

		// Called when an ad request has successfully loaded.
		interstitialAd.OnAdLoaded += OnAdLoaded;
		// Called when an ad request failed to load.
		interstitialAd.OnAdFailedToLoad += OnAdFailedToLoad;
		// Called when the ad is closed.
		interstitialAd.OnAdClosed += OnAdClosed;
		// Called when the ad click caused the user to leave the application.
		interstitialAd.OnAdLeavingApplication += OnAdLeavingApplication;

		interstitialAd.OnAdOpening += OnAdOpening;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitialAd.LoadAd(request);
		
	}

	public void OnAdLoaded(object sender, EventArgs args)
	{
		log("OnAdLoaded event received.");
		adIsLoaded = true;
	}

	public void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		log("OnAdLoaded " + args.Message);
		adIsLoaded = false;
		// A failed ad is of no more use: it is dropped so a later LoadInterstitial requests a new one.
		interstitialAd.Destroy ();
		interstitialAd = null;
	}

	public void OnAdClosed(object sender, EventArgs args)
	{
		log("OnAdClosed");
		// Each interstitial is single use: after closing it is destroyed and a fresh one is
		// requested.
		interstitialAd.Destroy ();
		interstitialAd = null;
		adIsLoaded = false;
		LoadInterstitial ();
	}

	public void OnAdLeavingApplication(object sender, EventArgs args)
	{
		log("OnAdLeavingApplication");
	}

	public void OnAdOpening(object sender, EventArgs args)
	{
		log("OnAdOpening");
	}


	void InitReward()
	{
		// The reward video is a shared instance, so its handlers are attached once here.
		rewardAd = RewardBasedVideoAd.Instance;

		rewardAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardAd.OnAdOpening += HandleRewardBasedVideoOpened;
		rewardAd.OnAdStarted += HandleRewardBasedVideoStarted;
		rewardAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardAd.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		LoadRewardAd();
		log("Admob InitReward");
	}

	void LoadRewardAd()
	{
		AdRequest request = new AdRequest.Builder().Build();
		rewardAd.LoadAd(request, AdMobSettings.rewardID);
	}

	void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		log("HandleRewardBasedVideoLoaded");
	}

	void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		log("HandleRewardBasedVideoFailedToLoad " + args.Message);
	}

	void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		log("HandleRewardBasedVideoOpened");
	}

	void HandleRewardBasedVideoStarted (object sender, EventArgs args)
	{
		log("HandleRewardBasedVideoStarted");
	}

	void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		log("HandleRewardBasedVideoRewarded " + args.Amount + " " + args.Type);
	}

	void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		log("HandleRewardBasedVideoClosed");
		// Requests the next reward video as soon as one closes so it is ready for later use.
		LoadRewardAd();
	}

	void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		log("HandleRewardBasedVideoLeftApplication");
	}
	void Reward()
	{
		if (rewardAd.IsLoaded()) 
		{
			rewardAd.Show();
			log("Reward based video ad showing");
		} 
		else 
		{
			log("Reward based video ad is not ready yet");
			// One that failed to load is requested again, to be ready the next time.
			LoadRewardAd();
		}
	}
}
