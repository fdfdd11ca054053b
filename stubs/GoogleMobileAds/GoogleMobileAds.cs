// Stand-in for the Google Mobile Ads Unity plug-in before v5 (GoogleMobileAds.Api): interstitials
// and the shared rewarded video on the AdMob network stand-in (stubs/AdNetworks). A load answers on
// a later frame: loaded for an ad unit the network serves, failed with "No fill" otherwise. A shown
// ad opens, plays, reports the reward its ad unit gives (rewarded video) and closes.
using System;
using System.Collections.Generic;
using AdNetworks;
using UnityEngine;

namespace GoogleMobileAds.Api
{
#pragma warning disable CS0067, CS0414 // no one clicks an ad here: the click (leaving-application) events are never raised
	public class AdRequest
	{
		public readonly List<string> TestDevices;

		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public class Builder
		{
			readonly List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() => new AdRequest(new List<string>(testDevices));
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		readonly string adUnitId;
		bool loaded, destroyed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		/// <summary>
		/// The request is not used: test devices and anything else in it change nothing here, while
		/// the plug-in passes the request to the native SDK.
		/// </summary>
		public void LoadAd(AdRequest request) => AdNetwork.AdMob.Load(adUnitId, served =>
		{
			if (destroyed) return;
			loaded = served;
			if (served) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		});

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) { Debug.Log("AdMob: interstitial " + adUnitId + " is not ready"); return; }
			loaded = false;
			AdNetwork.Play(() => { if (!destroyed) OnAdOpening?.Invoke(this, EventArgs.Empty); }, null, () => { if (!destroyed) OnAdClosed?.Invoke(this, EventArgs.Empty); });
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;

		static RewardBasedVideoAd() { AdNetwork.Resetting += () => instance = null; }

		public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		string adUnitId;
		bool loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			loaded = false;
			AdNetwork.AdMob.Load(adUnitId, served =>
			{
				if (adUnitId != this.adUnitId) return;
				loaded = served;
				if (served) OnAdLoaded?.Invoke(this, EventArgs.Empty);
				else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			});
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) { Debug.Log("AdMob: rewarded video is not ready"); return; }
			loaded = false;
			var reward = AdNetwork.AdMob.Units[adUnitId];
			AdNetwork.Play(
				() => { OnAdOpening?.Invoke(this, EventArgs.Empty); OnAdStarted?.Invoke(this, EventArgs.Empty); },
				() => OnAdRewarded?.Invoke(this, new Reward { Type = reward.Name, Amount = reward.Amount }),
				() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}
}
