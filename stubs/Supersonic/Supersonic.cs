// Stand-in for the Supersonic Unity plug-in's rewarded video: Supersonic.Agent and the static
// SupersonicEvents, on the Supersonic network stand-in (stubs/AdNetworks), whose units are its
// placements. initRewardedVideo needs start() and an app key; it then reports init success and, once
// loaded, a video available (when the network serves any placement). A shown video opens, starts,
// ends, rewards with its placement's reward (when the network serves that placement), closes, and
// loads the next one. onPause holds the SDK's events until onResume.
using System;
using System.Collections.Generic;
using AdNetworks;
using UnityEngine;

public class SupersonicError
{
	readonly int code;
	readonly string description;

	public SupersonicError(int code, string description) { this.code = code; this.description = description; }

	public int getCode() => code;
	public string getDescription() => description;
}

public class SupersonicPlacement
{
	readonly string name, rewardName;
	readonly int rewardAmount;

	public SupersonicPlacement(string name, string rewardName, int rewardAmount) { this.name = name; this.rewardName = rewardName; this.rewardAmount = rewardAmount; }

	public string getPlacementName() => name;
	public string getRewardName() => rewardName;
	public int getRewardAmount() => rewardAmount;
}

public class Supersonic
{
	public const string DEFAULT_PLACEMENT = "DefaultRewardedVideo";

	public static Supersonic Agent { get; private set; } = new Supersonic();

	static Supersonic() { AdNetwork.Resetting += () => Agent = new Supersonic(); }

	bool started, initialized, available, paused;
	readonly List<Action> held = new List<Action>();

	public void start() => started = true;

	public void initRewardedVideo(string appKey, string userId)
	{
		if (!started || string.IsNullOrEmpty(appKey))
		{
			Later(0, () => SupersonicEvents.InitFail(new SupersonicError(508, started ? "Init failed: no app key" : "Init failed: Supersonic is not started")));
			return;
		}
		initialized = true;
		Later(0, () => SupersonicEvents.InitSuccess());
		LoadNext();
	}

	public void onPause() { paused = true; Debug.Log("Supersonic: paused"); }

	public void onResume()
	{
		paused = false;
		Debug.Log("Supersonic: resumed");
		foreach (Action a in held.ToArray()) a();
		held.Clear();
	}

	public void showRewardedVideo() => showRewardedVideo(DEFAULT_PLACEMENT);

	public void showRewardedVideo(string placementName)
	{
		if (!available) { Debug.Log("Supersonic: no video available"); return; }
		available = false;
		SupersonicEvents.Availability(false);
		SupersonicPlacement placement = AdNetwork.Supersonic.Units.TryGetValue(placementName, out var reward) ? new SupersonicPlacement(placementName, reward.Name, (int)reward.Amount) : null;
		AdNetwork.Play(() => Deliver(SupersonicEvents.Opened), () => Deliver(() => SupersonicEvents.Ended(placement)), () => Deliver(() => { SupersonicEvents.Closed(); LoadNext(); }));
	}

	void LoadNext() => Later(AdNetwork.LoadSeconds, () =>
	{
		if (!initialized || AdNetwork.Supersonic.Units.Count == 0) return;
		available = true;
		SupersonicEvents.Availability(true);
	});

	void Later(float seconds, Action action) => AdNetwork.Later(seconds, () => Deliver(action));

	/// <summary>Runs an SDK event now, or at onResume while paused; none after a reset.</summary>
	void Deliver(Action action)
	{
		if (Agent != this) return;
		if (paused) held.Add(action);
		else action();
	}
}

public static class SupersonicEvents
{
	public static event Action onRewardedVideoInitSuccessEvent, onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onVideoStartEvent, onVideoEndEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;

	static SupersonicEvents()
	{
		AdNetwork.Resetting += () =>
		{
			onRewardedVideoInitSuccessEvent = onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onVideoStartEvent = onVideoEndEvent = null;
			onRewardedVideoInitFailEvent = null;
			onVideoAvailabilityChangedEvent = null;
			onRewardedVideoAdRewardedEvent = null;
		};
	}

	internal static void InitSuccess() => onRewardedVideoInitSuccessEvent?.Invoke();
	internal static void InitFail(SupersonicError error) => onRewardedVideoInitFailEvent?.Invoke(error);
	internal static void Availability(bool available) => onVideoAvailabilityChangedEvent?.Invoke(available);
	internal static void Opened() { onRewardedVideoAdOpenedEvent?.Invoke(); onVideoStartEvent?.Invoke(); }
	internal static void Ended(SupersonicPlacement reward)
	{
		onVideoEndEvent?.Invoke();
		if (reward != null) onRewardedVideoAdRewardedEvent?.Invoke(reward);
	}
	internal static void Closed() => onRewardedVideoAdClosedEvent?.Invoke();
}

/// <summary>
/// com.supersonic.unity.androidbridge.AndroidBridge, the plug-in's Java side as ChartboostConfig
/// reaches it: it keeps the Chartboost app id and signature for Supersonic's Chartboost adapter.
/// </summary>
public class SupersonicAndroidBridge
{
	static readonly SupersonicAndroidBridge instance = new SupersonicAndroidBridge();

	public string ChartboostAppId { get; private set; }
	public string ChartboostAppSignature { get; private set; }

	public static SupersonicAndroidBridge getInstance() => instance;

	public void setChartboostAppId(string appId) => ChartboostAppId = appId;
	public void setChartboostAppSignature(string appSignature) => ChartboostAppSignature = appSignature;

#pragma warning disable CA2255 // registers the Java class before any lookup, as stubs/Aether/Registration.cs does
	[System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
	internal static void Register() => AndroidJava.Register("com.supersonic.unity.androidbridge.AndroidBridge", typeof(SupersonicAndroidBridge));
}
