// Stand-in for the Chartboost Unity SDK (ChartboostSDK): interstitials, More Apps pages and rewarded
// videos cached and shown by location on the Chartboost network stand-in (stubs/AdNetworks). Caching
// needs a session (CreateWithAppId with an app id and signature) and a location the network serves,
// else it fails (SessionNotStarted, NoAdFound). Showing an ad that is not cached yet caches it and
// shows it when it arrives, as the SDK does. Events come on later frames.
using System;
using System.Collections.Generic;
using AdNetworks;
using UnityEngine;

namespace ChartboostSDK
{
#pragma warning disable CS0067, CS0414 // no one clicks an ad here: the click (leaving-application) events are never raised
	public enum CBImpressionError
	{
		Internal,
		SessionNotStarted,
		NoAdFound,
	}

	public class CBLocation
	{
		static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();
		readonly string name;

		CBLocation(string name) { this.name = name; }

		public static CBLocation locationFromName(string name)
		{
			if (!locations.TryGetValue(name, out CBLocation l)) locations[name] = l = new CBLocation(name);
			return l;
		}

		public override string ToString() => name;
	}

	/// <summary>
	/// In the SDK, Chartboost is a MonoBehaviour that CreateWithAppId adds to a new GameObject;
	/// here it is a plain class, and the instance it returns only marks the session as started.
	/// </summary>
	public class Chartboost
	{
		enum Kind { Interstitial, MoreApps, RewardedVideo }

		public static event Action<CBLocation> didCacheInterstitial, didCacheMoreApps, didCacheRewardedVideo;
		public static event Action<CBLocation> didDisplayInterstitial, didDisplayMoreApps, didDisplayRewardedVideo;
		public static event Action<CBLocation> didDismissInterstitial, didDismissMoreApps, didDismissRewardedVideo;
		public static event Action<CBLocation> didClickInterstitial, didClickMoreApps, didClickRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo;

		static Chartboost session;
		static readonly HashSet<(Kind, CBLocation)> loading = new HashSet<(Kind, CBLocation)>(), cached = new HashSet<(Kind, CBLocation)>(), showing = new HashSet<(Kind, CBLocation)>();

		static Chartboost()
		{
			AdNetwork.Resetting += () =>
			{
				session = null;
				loading.Clear(); cached.Clear(); showing.Clear();
				didCacheInterstitial = didCacheMoreApps = didCacheRewardedVideo = null;
				didDisplayInterstitial = didDisplayMoreApps = didDisplayRewardedVideo = null;
				didDismissInterstitial = didDismissMoreApps = didDismissRewardedVideo = null;
				didClickInterstitial = didClickMoreApps = didClickRewardedVideo = null;
				didFailToLoadInterstitial = didFailToLoadMoreApps = didFailToLoadRewardedVideo = null;
			};
		}

		public static Chartboost CreateWithAppId(string appId, string appSignature)
		{
			if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appSignature)) { Debug.LogError("Chartboost: an app id and signature are needed"); return null; }
			return session = new Chartboost();
		}

		public static void cacheInterstitial(CBLocation location) => Cache(Kind.Interstitial, location);
		public static void cacheMoreApps(CBLocation location) => Cache(Kind.MoreApps, location);
		public static void cacheRewardedVideo(CBLocation location) => Cache(Kind.RewardedVideo, location);
		public static bool hasInterstitial(CBLocation location) => cached.Contains((Kind.Interstitial, location));
		public static bool hasMoreApps(CBLocation location) => cached.Contains((Kind.MoreApps, location));
		public static bool hasRewardedVideo(CBLocation location) => cached.Contains((Kind.RewardedVideo, location));
		public static void showInterstitial(CBLocation location) => Show(Kind.Interstitial, location);
		public static void showMoreApps(CBLocation location) => Show(Kind.MoreApps, location);
		public static void showRewardedVideo(CBLocation location) => Show(Kind.RewardedVideo, location);

		static void Cache(Kind kind, CBLocation location)
		{
			var ad = (kind, location);
			if (session == null) { AdNetwork.Later(0, () => Failed(kind)?.Invoke(location, CBImpressionError.SessionNotStarted)); return; }
			if (cached.Contains(ad)) { AdNetwork.Later(0, () => Cached(kind)?.Invoke(location)); return; }
			if (!loading.Add(ad)) return;
			AdNetwork.Chartboost.Load(location.ToString(), served =>
			{
				if (!loading.Remove(ad)) return;
				if (!served)
				{
					showing.Remove(ad);
					Failed(kind)?.Invoke(location, CBImpressionError.NoAdFound);
					return;
				}
				cached.Add(ad);
				Cached(kind)?.Invoke(location);
				if (showing.Remove(ad)) Show(kind, location);
			});
		}

		static void Show(Kind kind, CBLocation location)
		{
			if (!cached.Remove((kind, location)))
			{
				showing.Add((kind, location));
				Cache(kind, location);
				return;
			}
			AdNetwork.Play(() => Event(kind, didDisplayInterstitial, didDisplayMoreApps, didDisplayRewardedVideo)?.Invoke(location), null,
				() => Event(kind, didDismissInterstitial, didDismissMoreApps, didDismissRewardedVideo)?.Invoke(location));
		}

		static Action<CBLocation> Cached(Kind kind) => Event(kind, didCacheInterstitial, didCacheMoreApps, didCacheRewardedVideo);

		static Action<CBLocation, CBImpressionError> Failed(Kind kind) =>
			kind == Kind.Interstitial ? didFailToLoadInterstitial : kind == Kind.MoreApps ? didFailToLoadMoreApps : didFailToLoadRewardedVideo;

		static Action<CBLocation> Event(Kind kind, Action<CBLocation> interstitial, Action<CBLocation> moreApps, Action<CBLocation> rewardedVideo) =>
			kind == Kind.Interstitial ? interstitial : kind == Kind.MoreApps ? moreApps : rewardedVideo;
	}
}
