using System;
using GoogleMobileAds.Api;
using MiniJSON;
using UnityEngine;

namespace QuavoLio
{
	/// <summary>
	/// Links our ad manager to the AdMob rewarded video format.
	/// </summary>
	public class AdMobRewardedVideoAdModule : AdModule
	{
		public static string MODULE_NAME = "admob_rewardedvideo";

		private bool eventsRegistered;
		private System.Collections.Generic.Dictionary<string, RewardBasedVideoAd> ads = new System.Collections.Generic.Dictionary<string, RewardBasedVideoAd>();
		private System.Collections.Generic.Dictionary<string, object> paramset = new System.Collections.Generic.Dictionary<string, object>();
		private System.Collections.Generic.Dictionary<string, object> pendingViews = new System.Collections.Generic.Dictionary<string, object>();
		private string lastPlacementId = string.Empty;
		private string lastRequestedId = string.Empty;
		private string lastExtra = string.Empty;

		public event EventHandler<AdModuleEventArgs> AdLoaded;
		public event EventHandler<AdModuleEventArgs> AdFailedToLoad;
		public event EventHandler<AdModuleEventArgs> AdOpening;
		public event EventHandler<AdModuleEventArgs> AdClosed;
		public event EventHandler<AdModuleEventArgs> AdLeavingApplication;
		public event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;
		public event EventHandler<AdRewardEventArgs> AdRewardReceived;

		public string ModuleName {
			get {
				return MODULE_NAME;
			}
		}

		/// <summary>
		/// Perform any initialization required at game start.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void Initialize(System.Collections.Generic.Dictionary<string, object> param)
		{
			Debug.Log ("Initializing AdMobRewardedVideoAdModule");
		}

		#region Events
		#region EventCallbacks
		protected virtual void OnAdLoaded (AdModuleEventArgs e)
		{
			if (AdLoaded != null)
				AdLoaded (this, e);
		}

		protected virtual void OnAdFailedToLoad (AdModuleEventArgs e)
		{
			if (AdFailedToLoad != null)
				AdFailedToLoad (this, e);
		}

		protected virtual void OnAdOpening (AdModuleEventArgs e)
		{
			System.Collections.Generic.Dictionary<string, object> param = paramset [e.PlacementId] as System.Collections.Generic.Dictionary<string, object>;
			if (AdOpening != null)
				AdOpening (this, e);
		}

		protected virtual void OnAdClosed (AdModuleEventArgs e)
		{
			Debug.Log ("OnAdClosed " + e.PlacementId);
			if (AdClosed != null)
				AdClosed (this, e);
		}

		protected virtual void OnAdLeavingApplication (AdModuleEventArgs e)
		{
			if (AdLeavingApplication != null)
				AdLeavingApplication (this, e);
		}

		protected virtual void OnAdAvailabilityChanged (AdAvailabilityEventArgs e)
		{
			if (AdAvailabilityChanged != null)
				AdAvailabilityChanged (this, e);
		}

		/// <summary>
		/// Raises the ad reward received event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnAdRewardReceived (AdRewardEventArgs e)
		{
			// This assumes paramset holds an entry for the placement, and the indexer throws if it
			// does not. HandleRewardBasedVideoClosed removes that entry, so a reward event that
			// arrives after the close for the same placement fails here.
			System.Collections.Generic.Dictionary<string, object> param = paramset [e.Placement] as System.Collections.Generic.Dictionary<string, object>;
			if (param.ContainsKey ("rewards")) {
				System.Collections.Generic.List<object> rewards = param ["rewards"] as System.Collections.Generic.List<object>;

				// The start report is sent before the coroutine below begins. The coroutine only
				// reads pendingViews, so this callback is the only thing that fills it. A failed
				// request or a response without "data" or "challenge" leaves nothing stored, and
				// the poll then times out.
				ServerCommManager.ReportVideoImpressionStart (MODULE_NAME, e.Placement, delegate(bool success, System.Collections.Generic.Dictionary<string, object> response) {
					// The token to use to request rewards for closing an ad play is returned in the impression start response:
					if (success) {
						if (response.ContainsKey ("data")) {
							System.Collections.Generic.Dictionary<string, object> responseData = response ["data"] as System.Collections.Generic.Dictionary<string, object>;
							if (responseData.ContainsKey ("challenge")) {
								// The challenge arrives Base64-encoded and is decoded to UTF-8
								// text before Sentinel turns it into the token sent back with the
								// finish report.
								string challenge = System.Text.Encoding.UTF8.GetString (Convert.FromBase64String (responseData ["challenge"] as string));
								string token = Sentinel.Challenge (challenge);
								// Any earlier entry for this placement is removed first, because
								// Dictionary.Add throws on a duplicate key.
								if (pendingViews.ContainsKey (e.Placement)) {
									// We don't want to overwrite views (really this
									// should never happen, but it's a safety catch)
									pendingViews.Remove (e.Placement); 
								}
								System.Collections.Generic.Dictionary<string, string> tokenDict = new System.Collections.Generic.Dictionary<string, string> ();
								tokenDict.Add ("token", token);
								if (param.ContainsKey ("extra")) {
									tokenDict.Add ("extra", param ["extra"] as string);
									// The extra is also kept in lastExtra, so a later finish
									// report for a view stored without its own "extra" can still
									// send it.
									lastExtra = param["extra"] as string;
								}
								pendingViews.Add (e.Placement, tokenDict);
							}
						}
					}
				});

				// Only the first configured reward is used. An empty list still sends the start
				// report but never polls, so no finish report or reward event follows.
				if (rewards.Count > 0) {
					System.Collections.Generic.Dictionary<string, object> reward = rewards [0] as System.Collections.Generic.Dictionary<string, object>;
					AdManager.Instance.StartCoroutine (PollForImpressionToken(e.Placement, reward));
				}
			}
		}

		/// <summary>
		/// With AdMob, we cannot report success of the view until we receive the event back
		/// from them that the ad is closed and the session ended. This governing coroutine gets
		/// started when we attempt to play an ad, and polls until a token to report successful
		/// play has been retrieved. Once it has, a call to our servers will be made to
		/// reward the player for watching the video and the AdRewardReceived event will be
		/// fired. If no token has been retrieved after 30 seconds, we just abandon the process,
		/// although the ad module is instructed to continue with things as normal.
		/// </summary>
		/// <returns>Required return from coroutine.</returns>
		/// <param name="placementId">Identifier of the placement to be rewarded.</param>
		/// <param name="reward">Reward payload, containing metadata for how to reward the player.</param>
		protected virtual System.Collections.IEnumerator PollForImpressionToken(string placementId, System.Collections.Generic.Dictionary<string, object> reward) {
			// Polls once per second for up to 30 ticks, so the finish report waits at most about
			// 30 seconds for the impression-start callback to store a token under this placement.
			// If no token arrives by then, the view is dropped without a report and
			// AdRewardReceived is not raised.
			int pollTime = 0;
			do {
				pollTime++;
				yield return new WaitForSeconds(1f);
			} while (pollTime < 30 && !pendingViews.ContainsKey(placementId));

			if (pendingViews.ContainsKey(placementId)) {
				// We successfully retrieved a challenge token. Report the finished view
				// with it so the server can reward the player:
				System.Collections.Generic.Dictionary<string, string> viewdata = pendingViews[placementId] as System.Collections.Generic.Dictionary<string, string>;
				string token = viewdata["token"];
				string extra = string.Empty;
				if (viewdata.ContainsKey("extra")) {
					extra = viewdata["extra"];
				} else if (!string.Equals(lastExtra, string.Empty)) {
					extra = lastExtra;
				}
				ServerCommManager.ReportVideoImpressionFinish(MODULE_NAME, placementId, token, extra, delegate(bool success, System.Collections.Generic.Dictionary<string, object> response) {
					// The entry is cleared whether the finish call succeeded or not; the
					// reward is raised only when it succeeded.
					pendingViews.Remove(placementId);
					lastExtra = string.Empty;
					if (success && AdRewardReceived != null) {
						// The reward type and quantity come from the placement's configured
						// reward, not from the amount the ad network reported. "qty" goes through
						// Convert.ToInt32, so a JSON number such as 5 or 5.0 both give 5.
						AdRewardReceived (this, new AdRewardEventArgs(placementId, reward["type"] as string, Convert.ToInt32(reward["qty"])));
					}
				});
			}

			yield return null;
		}
		#endregion
		#endregion

		#region Public Interface
		/// <summary>
		/// Request an ad on for a specific placement. This function is backward-combatible, 
		/// but will provide default behaviors in the event that some parameters are not set
		/// (such as auto-show).
		/// </summary>
		/// <param name="placementId">Placement identifier.</param>
		/// <param name="adunitId">Adunit identifier.</param>
		public void RequestAd(string placementId, string adunitId)
		{
			RequestAd (placementId, adunitId, new System.Collections.Generic.Dictionary<string, object> ());
		}

		/// <summary>
		/// Requests the ad.
		/// </summary>
		/// <param name="placementId">Placement identifier.</param>
		/// <param name="adunitId">Adunit identifier.</param>
		/// <param name="param">Parameter.</param>
		public void RequestAd(string placementId, string adunitId, System.Collections.Generic.Dictionary<string, object> param)
		{
			if (param != null) {
				string response = Json.Serialize (param);
			}
			if (ads.ContainsKey(placementId)) {
				System.Collections.Generic.Dictionary<string, object> adParam = null;
				if (paramset.ContainsKey(placementId)) {
					adParam = paramset[placementId] as System.Collections.Generic.Dictionary<string, object>;
				}
				bool previousAutoShow = false;
				bool newAutoShow = false;
				if (adParam != null && adParam.ContainsKey("autoshow")) {
					previousAutoShow = (bool) adParam["autoshow"];
				}
				if (param != null && param.ContainsKey("autoshow")) {
					newAutoShow = (bool) param["autoshow"];
				}
				// This dereferences param without the null check used just above, so a null param
				// throws here when the placement is already registered.
				if (param.ContainsKey("extra")) {
					lastExtra = param["extra"] as string;
				}
				// Shows the loaded ad immediately only when autoshow changes from off to on and
				// the ad is ready. In every other case the registration is discarded and the ad is
				// requested again below.
				if (!(previousAutoShow) && newAutoShow && IsAdReady(placementId)) {
					ShowAd(placementId);
					return;
				} else {
					ads.Remove(placementId);
					paramset.Remove(placementId);
				}
			}
			// RewardBasedVideoAd.Instance is a single shared object, so every placement maps to
			// the same instance. The handlers therefore match the placement requested last (load
			// events) or shown last (play events).
			RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
			// Create an empty ad request.
			AdRequest.Builder builder = new AdRequest.Builder();
			// This also reads param without a null check, so a null param throws here.
			if (param.ContainsKey("testDevices")) {
				System.Collections.Generic.List<object> testDevices = param["testDevices"] as System.Collections.Generic.List<object>;
				if (testDevices != null) {
					foreach (object o in testDevices) {
						string d = o as string;
						if (d != null) {
							builder = builder.AddTestDevice((string) d);
						}
					}
				}
			}
			AdRequest request = builder.Build();

			// Add in event handlers:
			if (!eventsRegistered) {
				eventsRegistered = true;
				ad.OnAdLoaded += HandleRewardBasedVideoLoaded;
				ad.OnAdFailedToLoad += HandleRewardBasedVideoNotLoaded;
				ad.OnAdOpening += HandleRewardBasedVideoOpen;
				ad.OnAdStarted += HandleRewardBasedVideoStarted;
				ad.OnAdRewarded += HandleRewardBasedVideoRewarded;
				ad.OnAdClosed += HandleRewardBasedVideoClosed;
				ad.OnAdLeavingApplication += HandleRewardBasedVideoLeavingApp;
			}

			// Register adunit: the shared instance loads only the ad unit requested last.
			lastRequestedId = placementId;
			ad.LoadAd(request, adunitId);
			// Add throws if the placement is still present. The branch above removes it in every
			// path that reaches here.
			ads.Add(placementId, ad);
			if (paramset.ContainsKey(placementId)) {
				paramset.Remove(placementId);
			}
			if (param != null)
				paramset.Add(placementId, param);
		}

		/// <summary>
		/// Given an ad placement spot registered with the module,
		/// is the ad loaded and ready to show?
		/// </summary>
		/// <returns><c>true</c>, if ad is ready, <c>false</c> otherwise.</returns>
		/// <param name="placementId">Placement identifier.</param>
		public bool IsAdReady(string placementId)
		{
			if (ads.ContainsKey(placementId)) {
				return ads[placementId].IsLoaded();
			}
			return false;
		}

		/// <summary>
		/// Show the ad in a specific placement spot registered with the module.
		/// </summary>
		/// <param name="placementId">Placement identifier.</param>
		public void ShowAd(string placementId)
		{
			if (ads.ContainsKey(placementId)) {
				// Remembered because the reward and leaving-app callbacks use this placement
				// instead of looking it up from the sender.
				lastPlacementId = placementId;
				ads[placementId].Show();
			}
		}

		/// <summary>
		/// Hide the ad in a specific placement spot registered with the module.
		/// </summary>
		/// <param name="placementId">Placement identifier.</param>
		public void HideAd(string placementId)
		{
			// There's no equivalent method on AdMob
			// for this.
		}

		/// <summary>
		/// Cleanup this instance when leaving the game.
		/// </summary>
		public void Cleanup()
		{
			RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
			ad.OnAdLoaded -= HandleRewardBasedVideoLoaded;
			ad.OnAdFailedToLoad -= HandleRewardBasedVideoNotLoaded;
			ad.OnAdOpening -= HandleRewardBasedVideoOpen;
			ad.OnAdStarted -= HandleRewardBasedVideoStarted;
			ad.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			ad.OnAdClosed -= HandleRewardBasedVideoClosed;
			ad.OnAdLeavingApplication -= HandleRewardBasedVideoLeavingApp;
			eventsRegistered = false;
			ads.Clear();
		}

		/// <summary>
		/// Perform lifecycle events related to starting the application.
		/// </summary>
		public void OnStart()
		{
		}

		/// <summary>
		/// Perform lifecycle events related to enabling the application.
		/// </summary>
		public void OnEnable()
		{
		}

		/// <summary>
		/// Perform lifecycle events related to disabling the application.
		/// </summary>
		public void OnDisable()
		{
		}

		/// <summary>
		/// Perform lifecycle events related to pausing the application.
		/// </summary>
		/// <param name="IsPaused">If set to <c>true</c> is paused.</param>
		public void OnApplicationPause(bool IsPaused)
		{
		}
		#endregion

		#region Events and Helpers

		/// <summary>
		/// AdMob event handler for rewarded video ad loading.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
		{
			RewardBasedVideoAd ad = sender as RewardBasedVideoAd;
			string placementId = string.Empty;
			if (ad != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, RewardBasedVideoAd> entry in ads) {
					if (entry.Value == ad && entry.Key == lastRequestedId) {
						placementId = entry.Key;
						break;
					}
				}
			}
			// If the sender matched no entry, placementId stays empty and the loaded event still
			// fires with an empty placement.
			if (paramset.ContainsKey(placementId)) {
				System.Collections.Generic.Dictionary<string, object> param = paramset[placementId] as System.Collections.Generic.Dictionary<string, object>;
				if (param != null) {
					string response = Json.Serialize(param);
					if (param.ContainsKey("autoshow")) {
						bool autoShow = (bool) param["autoshow"];
						if (autoShow) {
							ShowAd(placementId);
						}
					}
				}
			}
			OnAdLoaded(new AdModuleEventArgs(string.Empty, placementId));
		}

		/// <summary>
		/// AdMob event handler for rewarded video ad load failure.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoNotLoaded(object sender, AdFailedToLoadEventArgs args)
		{
			RewardBasedVideoAd ad = sender as RewardBasedVideoAd;
			string placementId = string.Empty;
			if (ad != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, RewardBasedVideoAd> entry in ads) {
					if (entry.Value == ad && entry.Key == lastRequestedId) {
						placementId = entry.Key;
						break;
					}
				}
			}

			Debug.Log("OnAdFailedToLoad: " + args.Message);

			OnAdFailedToLoad(new AdModuleEventArgs(args.Message, placementId));
		}

		/// <summary>
		/// AdMob event handler for rewarded video ad playback.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoOpen(object sender, System.EventArgs args)
		{
			RewardBasedVideoAd ad = sender as RewardBasedVideoAd;
			string placementId = string.Empty;
			if (ad != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, RewardBasedVideoAd> entry in ads) {
					if (entry.Value == ad && entry.Key == lastPlacementId) {
						placementId = entry.Key;
						break;
					}
				}
			}

			OnAdOpening(new AdModuleEventArgs(string.Empty, placementId));
		}

		/// <summary>
		/// AdMob event handler for starting rewarded video ad play.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
		{
		}

		/// <summary>
		/// AdMob event handler for rewarded video ad rewarded event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoRewarded(object sender, Reward args)
		{
			// The amount is floored, so 2.9 becomes 2. OnAdRewardReceived ignores it and uses the
			// configured quantity.
			OnAdRewardReceived (new AdRewardEventArgs(lastPlacementId, args.Type, (int)Math.Floor(args.Amount)));
		}

		/// <summary>
		/// AdMob event handler for rewarded video ad closed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
		{
			RewardBasedVideoAd ad = sender as RewardBasedVideoAd;
			string placementId = string.Empty;
			if (ad != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, RewardBasedVideoAd> entry in ads) {
					if (entry.Value == ad && entry.Key == lastPlacementId) {
						placementId = entry.Key;
						// Listeners hear about the close after the placement's ad and params are
						// dropped and the handlers detached, so one may request the placement again.
						ads.Remove(entry.Key);
						paramset.Remove(entry.Key);
						// The handlers are detached from the shared instance on every close, so no
						// events reach this module until the next RequestAd registers them again.
						ad.OnAdLoaded -= HandleRewardBasedVideoLoaded;
						ad.OnAdFailedToLoad -= HandleRewardBasedVideoNotLoaded;
						ad.OnAdOpening -= HandleRewardBasedVideoOpen;
						ad.OnAdStarted -= HandleRewardBasedVideoStarted;
						ad.OnAdRewarded -= HandleRewardBasedVideoRewarded;
						ad.OnAdClosed -= HandleRewardBasedVideoClosed;
						ad.OnAdLeavingApplication -= HandleRewardBasedVideoLeavingApp;
						eventsRegistered = false;
						OnAdClosed(new AdModuleEventArgs(string.Empty, placementId));
						break;
					}
				}
			}
		}

		/// <summary>
		/// AdMob event handler for rewarded video ad leaving application event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void HandleRewardBasedVideoLeavingApp(object sender, System.EventArgs args)
		{
			RewardBasedVideoAd ad = sender as RewardBasedVideoAd;
			string placementId = string.Empty;
			if (ad != null) {
				// This reports the placement last passed to ShowAd, not the one that matches the
				// sender.
				OnAdLeavingApplication(new AdModuleEventArgs(string.Empty, lastPlacementId));
			}
		}
		#endregion
	}
}
