// Shared by the ad network stand-ins (stubs/GoogleMobileAds, ChartboostSDK, Supersonic, Pokkt): what
// each network's console holds (the ad units it serves: AdMob ad unit ids, Chartboost locations,
// Supersonic placements, Pokkt screens, each with the reward it reports) and the networks' timing on
// the simulated clock: a load answers after LoadSeconds; a shown ad opens on the next frame, plays
// for PlaySeconds, then reports its end and closes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetworks
{
	public class AdNetwork
	{
		public const float LoadSeconds = 0.5f, PlaySeconds = 2f;

		public static readonly AdNetwork AdMob = new AdNetwork(), Chartboost = new AdNetwork(), Supersonic = new AdNetwork(), Pokkt = new AdNetwork();

		/// <summary>Raised by Reset: the SDK stand-ins drop their state and listeners.</summary>
		public static event Action Resetting;

		/// <summary>The ad units served, with the reward (name, amount) each reports.</summary>
		public readonly Dictionary<string, (string Name, double Amount)> Units = new Dictionary<string, (string, double)>();

		/// <summary>A fresh device and empty consoles (between tests).</summary>
		public static void Reset()
		{
			foreach (AdNetwork n in new[] { AdMob, Chartboost, Supersonic, Pokkt }) n.Units.Clear();
			Resetting?.Invoke();
		}

		/// <summary>Loads an ad unit: after LoadSeconds, done(true) if the network serves it.</summary>
		public void Load(string unit, Action<bool> done) => Later(LoadSeconds, () => done(unit != null && Units.ContainsKey(unit)));

		/// <summary>Plays an ad: opened on the next frame, then ended and closed PlaySeconds later.</summary>
		public static void Play(Action opened, Action ended, Action closed)
		{
			Later(0, opened);
			Later(PlaySeconds, () => { ended?.Invoke(); closed(); });
		}

		class Runner : MonoBehaviour
		{
		}

		static Runner runner;

		public static void Later(float seconds, Action action)
		{
			if (runner == null)
			{
				var go = new GameObject("AdNetworks");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			runner.StartCoroutine(Run(seconds, action));
		}

		static IEnumerator Run(float seconds, Action action)
		{
			yield return seconds > 0 ? new WaitForSeconds(seconds) : null;
			action();
		}
	}
}
