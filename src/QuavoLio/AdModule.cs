using System;
using System.Collections.Generic;

namespace QuavoLio
{
	/// <summary>
	/// One ad network as AdManager drives it (formerly IAdModule): started with its settings, told
	/// Unity's messages, asked for ads by placement and ad unit; it reports back through its events.
	/// </summary>
	public interface AdModule
	{
		event EventHandler<AdModuleEventArgs> AdLoaded;
		event EventHandler<AdModuleEventArgs> AdFailedToLoad;
		event EventHandler<AdModuleEventArgs> AdOpening;
		event EventHandler<AdModuleEventArgs> AdClosed;
		event EventHandler<AdModuleEventArgs> AdLeavingApplication;
		event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;
		event EventHandler<AdRewardEventArgs> AdRewardReceived;

		string ModuleName { get; }

		void Initialize(Dictionary<string, object> param);
		void OnStart();
		void OnEnable();
		void OnDisable();
		void OnApplicationPause(bool IsPaused);
		void RequestAd(string placementId, string adunitId);
		void RequestAd(string placementId, string adunitId, Dictionary<string, object> param);
		bool IsAdReady(string placementId);
		void ShowAd(string placementId);
		void HideAd(string placementId);
		void Cleanup();
	}
}
