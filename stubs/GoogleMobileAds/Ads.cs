// Stand-in for Google Mobile Ads (AdMob, the v3 GoogleMobileAds.Api); no ad network can be reached here.
// Ads load at once (a test may make interstitial loads fail, as with no network). A rewarded video plays as a
// blank ad that is watched to the end (opening, started, rewarded, closed); an interstitial opens and closes; the
// banner only keeps a shown flag. Each show (and hiding a shown banner) is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition
	{
		BottomRight
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>The shared rewarded video.</summary>
	public class RewardBasedVideoAd
	{
		bool loaded;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		// Never raised: loading always works and nobody leaves the application.
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			Debug.Log("Ad: rewarded video shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		// Never raised: nobody leaves the application.
		public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

		/// <summary>Set by a test: loads fail with no fill, as with no network.</summary>
		public static bool NoFillForTests;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "The ad was destroyed" });
				return;
			}
			if (NoFillForTests)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!loaded || destroyed)
			{
				return;
			}
			loaded = false;
			Debug.Log("Ad: interstitial shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}

	public class BannerView
	{
		bool loaded;
		bool shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		/// <summary>A loaded banner shows until hidden, as AdMob's does.</summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			shown = true;
		}

		public void Show()
		{
			if (loaded && !shown)
			{
				shown = true;
				Debug.Log("Ad: banner shown");
			}
		}

		public void Hide()
		{
			if (shown)
			{
				Debug.Log("Ad: banner hidden");
			}
			shown = false;
		}
	}
}
