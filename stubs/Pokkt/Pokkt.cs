// Stand-in for the Pokkt Unity SDK (Pokkt): video ads cached and shown by screen name on the Pokkt
// network stand-in (stubs/AdNetworks). Caching needs InitPokkt with an application id and security
// key and a screen the network serves, else it fails with a message. A shown ad is displayed, plays,
// gratifies the screen's points when rewarded, and closes; the dispatcher raises each on a later frame.
using System;
using System.Collections.Generic;
using AdNetworks;
using UnityEngine;

namespace Pokkt
{
	public class PokktConfig
	{
		public string ApplicationId, SecurityKey, ThirdPartyUserId, SelectedAnalyticsType, FlurryApplicationKey;
	}

	public class AdConfig
	{
		public string ScreenName;
		public bool IsRewarded, BackButtonDisabled, ShouldAllowSkip;
		public int DefaultSkipTime;
	}

	public class PokktDispatcher
	{
		public event Action<AdConfig, float> AdCachingCompletedEvent, AdGratifiedEvent;
		public event Action<AdConfig, string> AdCachingFailedEvent;
		public event Action<AdConfig> AdDisplayedEvent;
		public event Action<AdConfig, bool> AdClosedEvent;

		internal void CachingCompleted(AdConfig ad, float points) => AdCachingCompletedEvent?.Invoke(ad, points);
		internal void CachingFailed(AdConfig ad, string message) => AdCachingFailedEvent?.Invoke(ad, message);
		internal void Displayed(AdConfig ad) => AdDisplayedEvent?.Invoke(ad);
		internal void Gratified(AdConfig ad, float points) => AdGratifiedEvent?.Invoke(ad, points);
		internal void Closed(AdConfig ad, bool backButton) => AdClosedEvent?.Invoke(ad, backButton);
	}

	public static class PokktManager
	{
		public static PokktDispatcher Dispatcher { get; private set; } = new PokktDispatcher();

		static PokktConfig config;
		static readonly HashSet<string> cached = new HashSet<string>();

		static PokktManager()
		{
			AdNetwork.Resetting += () =>
			{
				Dispatcher = new PokktDispatcher();
				config = null;
				cached.Clear();
			};
		}

		public static void StartSession() => Debug.Log("Pokkt: session started");
		public static void EndSession() => Debug.Log("Pokkt: session ended");
		public static void SetDebug(bool on) => Debug.Log("Pokkt: debug " + (on ? "on" : "off"));

		public static void InitPokkt(PokktConfig pokktConfig)
		{
			if (string.IsNullOrEmpty(pokktConfig.ApplicationId) || string.IsNullOrEmpty(pokktConfig.SecurityKey)) { Debug.LogError("Pokkt: an application id and security key are needed"); return; }
			config = pokktConfig;
		}

		public static void CacheAd(AdConfig ad)
		{
			PokktDispatcher dispatcher = Dispatcher;
			if (config == null) { AdNetwork.Later(0, () => dispatcher.CachingFailed(ad, "Pokkt is not initialised")); return; }
			AdNetwork.Pokkt.Load(ad.ScreenName, served =>
			{
				if (!served) { dispatcher.CachingFailed(ad, "No ad for screen " + ad.ScreenName); return; }
				cached.Add(ad.ScreenName);
				dispatcher.CachingCompleted(ad, (float)AdNetwork.Pokkt.Units[ad.ScreenName].Amount);
			});
		}

		public static void ShowAd(AdConfig ad)
		{
			if (!cached.Remove(ad.ScreenName)) { Debug.Log("Pokkt: no ad cached for screen " + ad.ScreenName); return; }
			PokktDispatcher dispatcher = Dispatcher;
			float points = (float)AdNetwork.Pokkt.Units[ad.ScreenName].Amount;
			AdNetwork.Play(() => dispatcher.Displayed(ad), () => { if (ad.IsRewarded) dispatcher.Gratified(ad, points); }, () => dispatcher.Closed(ad, false));
		}
	}
}
