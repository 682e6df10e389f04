// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, AdMob), an ad service that can't be had here:
// LoadAd loads an ad; Show reports it on the console and unloads it. A reward ad rewards and closes at
// once; the player closes an interstitial on the next frame.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class Reward : EventArgs { }

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		string unit;

		public void LoadAd(AdRequest request, string adUnitId) { unit = adUnitId; }

		public bool IsLoaded() => unit != null;

		public void Show()
		{
			Console.WriteLine("AdMob: reward ad " + unit + " shown");
			unit = null;
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;
		readonly string unit;
		bool loaded;

		public InterstitialAd(string adUnitId) { unit = adUnitId; }

		public void LoadAd(AdRequest request) { loaded = true; }

		public bool IsLoaded() => loaded;

		public void Show()
		{
			Console.WriteLine("AdMob: interstitial " + unit + " shown");
			loaded = false;
			UnityEngine.Engine.routines.Add(new UnityEngine.Routine { body = Closed(), frame = UnityEngine.Engine.frame });
		}

		System.Collections.IEnumerator Closed()
		{
			OnAdClosed?.Invoke(this, EventArgs.Empty);
			yield break;
		}

		public void Destroy() { loaded = false; }
	}
}
