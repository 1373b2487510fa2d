using System;
using GoogleMobileAds.Api;

/// <summary>
/// Rewarded videos through AdMob's shared reward video. The handler hears (true, "video") when
/// the video was watched to its reward, (false, "video") when it closed without one or none was
/// ready.
/// </summary>
public static class AdMediator
{
	static ISuccessOrFailHandler pendingHandler;
	static bool rewarded;

	public static bool CanShowRewardAd()
	{
		RewardBasedVideoAd ad = Listen();
		if (!ad.IsLoaded())
		{
			// Asked for now; a network that answers at once has it ready.
			RequestAd(ad);
		}
		return ad.IsLoaded();
	}

	public static void ShowRewardAd(ISuccessOrFailHandler handler)
	{
		RewardBasedVideoAd ad = Listen();
		if (!ad.IsLoaded())
		{
			RequestAd(ad);
			Answer(handler, false);
			return;
		}
		pendingHandler = handler;
		rewarded = false;
		ad.Show();
	}

	static RewardBasedVideoAd Listen()
	{
		RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
		ad.OnAdRewarded -= OnAdRewarded;
		ad.OnAdRewarded += OnAdRewarded;
		ad.OnAdClosed -= OnAdClosed;
		ad.OnAdClosed += OnAdClosed;
		return ad;
	}

	static void RequestAd(RewardBasedVideoAd ad)
	{
		ad.LoadAd(new AdRequest.Builder().Build(), AdMobSettings.rewardID);
	}

	static void OnAdRewarded(object sender, Reward reward)
	{
		rewarded = true;
	}

	static void OnAdClosed(object sender, EventArgs args)
	{
		ISuccessOrFailHandler handler = pendingHandler;
		bool success = rewarded;
		pendingHandler = null;
		rewarded = false;
		RequestAd(RewardBasedVideoAd.Instance);
		Answer(handler, success);
	}

	static void Answer(ISuccessOrFailHandler handler, bool success)
	{
		// A screen left while the video played is gone; it is not called back.
		if (handler == null || (handler is UnityEngine.Object screen && screen == null))
		{
			return;
		}
		handler.SuccessOrFailCallback(success, "video");
	}
}
