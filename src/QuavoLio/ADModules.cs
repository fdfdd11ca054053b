using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuavoLio
{
	/// <summary>
	/// Pokkt module handler
	/// </summary>
	public class PokktModule : AdModule 
	{
		public static string MODULE_NAME = "pokkt";

		// initilization parameters
		public static string KEY_APPID		= "appid";
		public static string KEY_SEC		= "seckey";
		public static string KEY_UID		= "uid";
		public static string KEY_DEBUG		= "debug";
		public static string KEY_FLURRY		= "flurry";
		public static string KEY_TYPE		= "type";
		public static string KEY_APIKEY		= "apikey";

		// extra parameters
		public static string KEY_REWARDS 	= "rewards";
		public static string KEY_ALLOW_BACK = "allowBack";
		public static string KEY_ALLOW_SKIP = "allowSkip";
		public static string KEY_SKIP_TIME 	= "skipTime";

		// ad state parameters
		public static string KEY_ADCONFIG = "adconfig";
		public static string KEY_READY 	 = "ready";
		
		/// <summary>
		/// Maps placementId to the request parameters, to which this class adds KEY_ADCONFIG,
		/// "adunit", KEY_READY and "prev_autoshow". An entry lives from RequestAd until the ad
		/// closes or caching fails.
		/// </summary>
		private Dictionary<string, object> ads = new Dictionary<string, object>();
		/// <summary>
		/// Maps placementId to a string dictionary with "token" and an optional "extra". The server
		/// callback in ReportVideoImpression fills it and PollForImpressionToken consumes it.
		/// </summary>
		private Dictionary<string, object> pendingViews = new Dictionary<string, object>();
		/// <summary>
		/// Fallback extra string used when the pending view data carries none. It is cleared after
		/// each finish report.
		/// </summary>
		private string lastExtra = string.Empty;

		public event EventHandler<AdModuleEventArgs> AdLoaded;
		public event EventHandler<AdModuleEventArgs> AdFailedToLoad;
		public event EventHandler<AdModuleEventArgs> AdOpening;
		public event EventHandler<AdModuleEventArgs> AdClosed;
		public event EventHandler<AdModuleEventArgs> AdLeavingApplication;
		public event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;
		/// <summary>
		/// Starts with an empty handler, so raising it never needs a subscriber.
		/// </summary>
		public event EventHandler<AdRewardEventArgs> AdRewardReceived = delegate {};


		public string ModuleName
		{
			get { return MODULE_NAME; }
		}

		/// <summary>
		/// Handles initialization of the module.
		/// </summary>
		/// <param name="param">A dictionary containing initialization parameters.</param>
		public void Initialize(Dictionary<string, object> param)
		{	
			// The session starts even when param is null or lacks the app id and security key. In
			// that case InitPokkt is never called and no dispatcher handlers are attached, so no
			// caching events reach this module.
			Pokkt.PokktManager.StartSession();
			
			// Both keys are required. Values that are not strings become null through the as cast.
			if(param != null && param.ContainsKey(KEY_APPID) && param.ContainsKey(KEY_SEC))
			{
				string appId = param[KEY_APPID] as string;
				string sec = param[KEY_SEC] as string;
				
				Pokkt.PokktConfig config = new Pokkt.PokktConfig();
				config.ApplicationId = appId;
				config.SecurityKey = sec;
				
				if(param.ContainsKey(KEY_UID))
				{
					string uid = param[KEY_UID] as string;
					config.ThirdPartyUserId = uid;
				}
				
				if(param.ContainsKey(KEY_FLURRY))
				{
					Dictionary<string, object> flurryObj = param[KEY_FLURRY] as Dictionary<string, object>;
					if(flurryObj != null && flurryObj.ContainsKey(KEY_TYPE) && flurryObj.ContainsKey(KEY_APIKEY))
					{
						// These direct casts throw InvalidCastException if the values are not
						// strings.
						string type = (string)flurryObj[KEY_TYPE];
						string apikey = (string)flurryObj[KEY_APIKEY];
						
						config.SelectedAnalyticsType = type;
						config.FlurryApplicationKey = apikey;
					}
				}
				
				Pokkt.PokktManager.InitPokkt(config);
				
				// Handlers are attached after InitPokkt. Calling Initialize twice attaches them
				// twice, and each event is then handled twice.
				Pokkt.PokktManager.Dispatcher.AdCachingCompletedEvent += OnPokktAdCachingComplete;
				Pokkt.PokktManager.Dispatcher.AdCachingFailedEvent += OnPokktAdCachingFailed;
				Pokkt.PokktManager.Dispatcher.AdDisplayedEvent += OnPokktAdDisplayed;
				Pokkt.PokktManager.Dispatcher.AdClosedEvent += OnPokktAdClosed;
				Pokkt.PokktManager.Dispatcher.AdGratifiedEvent += OnPokktAdGratified;
			
			
				if(param.ContainsKey(KEY_DEBUG))
				{
					// KEY_DEBUG must hold a boxed bool; any other type throws.
					bool debug = (bool)param[KEY_DEBUG];
					if(debug)
					{
						Pokkt.PokktManager.SetDebug(true);
					}
				}
			}
		}

		/// <summary>
		/// Handles the Unity method 'OnStart';
		/// </summary>
		public void OnStart()
		{
		}

		/// <summary>
		/// Handles the Unity method 'OnEnable';
		/// </summary>
		public void OnEnable()
		{
			
		}
		
		/// <summary>
		/// Handles the Unity method 'OnDisable'.
		/// </summary>
		public void OnDisable()
		{
		}
		
		/// <summary>
		/// Handles the Unity method 'OnApplicationPause'.
		/// </summary>
		/// <param name="IsPaused">If set to <c>true</c> is paused.</param>
		public void OnApplicationPause(bool IsPaused)
		{
		}
		
		/// <summary>
		/// Requests the ad, with no parameters.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		/// <param name="adunitId">Ad unit identifier.</param>
		public void RequestAd(string placementId, string adunitId)
		{
			RequestAd(placementId, adunitId, new Dictionary<string, object>());
		}
		
		/// <summary>
		/// Requests the ad.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		/// <param name="adunitId">Ad unit identifier.</param>
		/// <param name="param">A dictionary of Ad request parameters.</param>
		public void RequestAd(string placementId, string adunitId, Dictionary<string, object> param)
		{
			// A placement that already has an entry is never cached again. A repeat request can
			// only show the cached ad when autoshow is switched on for the first time.
			if(ads.ContainsKey(placementId))
			{
				// read parameters out to determine our action
				Dictionary<string, object> adParams = null;
				if(ads.ContainsKey(placementId))
					adParams = ads[placementId] as Dictionary<string, object>;
				
				bool lastAutoshow = false;
				bool autoshow = false;
				if(adParams != null && adParams.ContainsKey("prev_autoshow"))
					lastAutoshow = (bool)adParams["prev_autoshow"];
				if(param != null && param.ContainsKey("autoshow"))
					autoshow = (bool)param["autoshow"];
				if(param != null && param.ContainsKey("extra"))
					lastExtra = param["extra"] as string;
				
				// Shows only when autoshow turns from false at the first request to true now, and
				// only once caching has completed. Otherwise it falls through, and because the
				// placement is still in ads the caching block below is skipped as well.
				if(!lastAutoshow && autoshow && IsAdReady(placementId))
				{
					ShowAd(placementId);
					return;
				}
			}
			
			// A null param never creates an entry. The two-argument overload passes an empty
			// dictionary so this path still runs.
			if(param != null && !ads.ContainsKey(placementId))
			{
				Pokkt.AdConfig adconfig = new Pokkt.AdConfig();
				adconfig.ScreenName = adunitId;
				
				if(param.ContainsKey("extra"))
					lastExtra = param["extra"] as string;
				
				// The mere presence of KEY_REWARDS marks the ad rewarded; its value is read only
				// in OnPokktAdGratified.
				bool containsRewards = param.ContainsKey(KEY_REWARDS);
				adconfig.IsRewarded = containsRewards;
				
				bool allowBack = false;
				if(param.ContainsKey(KEY_ALLOW_BACK))
					allowBack = (bool)param[KEY_ALLOW_BACK];
				// The back button stays disabled unless allowBack is explicitly true.
				adconfig.BackButtonDisabled = !allowBack;
				
				bool allowSkip = false;
				if(param.ContainsKey(KEY_ALLOW_SKIP))
					allowSkip = (bool)param[KEY_ALLOW_SKIP];
				adconfig.ShouldAllowSkip = allowSkip;
				
				int skipTime = 0;
				if(param.ContainsKey(KEY_SKIP_TIME))
					skipTime = Convert.ToInt32(param[KEY_SKIP_TIME]);
				adconfig.DefaultSkipTime = skipTime;
				
				// The caller's dictionary is stored and changed in place. Add throws
				// ArgumentException if it already holds KEY_ADCONFIG.
				param.Add(KEY_ADCONFIG, adconfig);
				// findPlacement maps the SDK's callbacks back to this entry by its "adunit".
				param["adunit"] = adunitId;
				if(param.ContainsKey("autoshow"))
				{
					if(param.ContainsKey("prev_autoshow"))
						param.Remove("prev_autoshow");
					
					// Records the autoshow value from the first request so the check above can
					// detect a later change.
					param.Add("prev_autoshow", (bool)param["autoshow"]); // track what autoshow determined
				}
				
				// Overwrite existing value
				ads.Remove(placementId);
				ads.Add(placementId, param);
				
				// Readiness is set only by OnPokktAdCachingComplete, which finds the entry in ads,
				// so the entry must be stored before caching starts.
				Pokkt.PokktManager.CacheAd(adconfig);
			}
		}
		
		/// <summary>
		/// Shows the ad.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		public void ShowAd(string placementId)
		{
			if(ads.ContainsKey(placementId))
			{
				Dictionary<string, object> adParams = ads[placementId] as Dictionary<string, object>;
				Pokkt.AdConfig adconfig = adParams[KEY_ADCONFIG] as Pokkt.AdConfig;
				
				bool containsRewards = adParams.ContainsKey(KEY_REWARDS);
				if(containsRewards)
				{
					// The impression start is reported before the ad is shown, so the server token
					// request is in flight while the video plays.
					ReportVideoImpression(placementId);
				}
				Pokkt.PokktManager.ShowAd(adconfig);	
			}
		}
		
		/// <summary>
		/// Hides the ad. For POKKT, this does absolutely nothing.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		public void HideAd(string placementId)
		{
		}
		
		/// <summary>
		/// Determines if an Ad is ready for the supplied placementId.
		/// </summary>
		/// <returns>True if ready, false otherwise.</returns>
		/// <param name="placementId">Unique Placement Id.</param>
		public bool IsAdReady(string placementId)
		{
			if(ads.ContainsKey(placementId))
			{
				Dictionary<string, object> adParams = ads[placementId] as Dictionary<string, object>;
				
				// Ready only after the caching-complete callback set KEY_READY. A placement that
				// was never requested is never ready.
				bool ready = adParams.ContainsKey(KEY_READY) && (bool)adParams[KEY_READY] == true;
				if(ready)
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Cleanup this module.
		/// </summary>
		public void Cleanup()
		{
			// Pairs with StartSession in Initialize.
			Pokkt.PokktManager.EndSession();
			
			Pokkt.PokktManager.Dispatcher.AdCachingCompletedEvent -= OnPokktAdCachingComplete;
			Pokkt.PokktManager.Dispatcher.AdCachingFailedEvent -= OnPokktAdCachingFailed;
			Pokkt.PokktManager.Dispatcher.AdDisplayedEvent -= OnPokktAdDisplayed;
			Pokkt.PokktManager.Dispatcher.AdClosedEvent -= OnPokktAdClosed;
			Pokkt.PokktManager.Dispatcher.AdGratifiedEvent -= OnPokktAdGratified;
		}

		/// <summary>
		/// Reports a video impression to our game API, this MUST be called by modules to participate
		/// in the reward system.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		protected void ReportVideoImpression(string placementId)
		{
			// Non-rewarded placements and unknown ids make no server call.
			if(placementId != null && ads.ContainsKey(placementId))
			{
				// make sure this ad placement is supposed to give a reward
				Dictionary<string, object> paramset = ads[placementId] as Dictionary<string, object>;
				if(paramset != null && paramset.ContainsKey(KEY_REWARDS))
				{
					ServerCommManager.ReportVideoImpressionStart(MODULE_NAME, placementId, delegate(bool success, Dictionary<string, object> response)
					{
						// On failure, or when the response has no data.challenge, nothing is
						// stored. The poll then runs out and no reward event fires.
						if(success)
						{
							if(response.ContainsKey("data"))
							{
								// we have the data, build the token
								Dictionary<string, object> dataObj = response["data"] as Dictionary<string, object>;
								if(dataObj.ContainsKey("challenge"))
								{
									string tokenString = dataObj["challenge"] as string;
									// The challenge arrives Base64-encoded. Malformed input throws
									// FormatException inside the server callback.
									byte[] tokenData = Convert.FromBase64String(tokenString);
									
									string challCode = System.Text.Encoding.UTF8.GetString(tokenData);
									string hash = Sentinel.Challenge(challCode);
									
									// remove any existing view data
									if(pendingViews.ContainsKey(placementId))
										pendingViews.Remove(placementId);
									
									// track a new view data
									Dictionary<string, string> viewdata = new Dictionary<string, string>();
									viewdata.Add("token", hash);
									
									if(paramset.ContainsKey("extra"))
									{
										viewdata.Add("extra", paramset["extra"] as string);
										lastExtra = paramset["extra"] as string;
									}
									
									pendingViews.Add(placementId, viewdata);
								}
							}
						}
						
					});
				}
			}
		}
		
		/// <summary>
		/// Polls for token approval to trigger AdRewardRecieved event.
		/// </summary>
		/// <param name="placementId">Unique Placement Id.</param>
		protected virtual IEnumerator PollForImpressionToken(string placementId, Dictionary<string, object> reward)
		{
			// Checks once per second, at most 30 times, so a reward waits about 30 seconds for the
			// server token. The first check comes after one second even if the token is already
			// there.
			int iter = 0;
			do
			{
				iter++;
				yield return new WaitForSeconds(1F);
				
			}while(iter < 30 && pendingViews.ContainsKey(placementId) == false);	// run 30 times or until the impression token is there
			
			if(pendingViews.ContainsKey(placementId))
			{
				// we have a token, complete the process
				Dictionary<string, string> viewdata = pendingViews[placementId] as Dictionary<string, string>;
				string token = viewdata["token"];
				string extra = string.Empty;
				if(viewdata.ContainsKey("extra"))
					extra = viewdata["extra"];
				else if(lastExtra != string.Empty)
					extra = lastExtra;
				
				ServerCommManager.ReportVideoImpressionFinish(MODULE_NAME, placementId, 
					token, extra, delegate(bool success, Dictionary<string, object> response)
					{
						// Runs for both outcomes of the finish report: it clears the per-view
						// state, and raises the reward event only when the server accepted it.
						lastExtra = string.Empty;
						pendingViews.Remove(placementId);
						if(success && AdRewardReceived != null)
							AdRewardReceived(this, new AdRewardEventArgs(placementId, reward["type"] as string, Convert.ToInt32(reward["qty"])));
					});
			}
			
			yield return null;
		}
		
		/// <summary>
		/// Finds the placement by screen name.
		/// </summary>
		/// <returns>The placement, if found, null otherwise.</returns>
		/// <param name="screenName">Screen name.</param>
		protected string findPlacement(string screenName)
		{
			// Matches only entries whose request parameters carry an "adunit" value equal to the
			// screen name. Returns the first match, or null when none matches.
			foreach(string placementId in ads.Keys)
			{
				Dictionary<string, object> ad = ads[placementId] as Dictionary<string, object>;
				if(ad.ContainsKey("adunit") && (string)ad["adunit"] == screenName)
				{
					return (string)placementId;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Event handler for POKKT's caching complete event.
		/// </summary>
		/// <param name="adconfig">The ad config.</param>
		/// <param name="vc">The virtual currency value.</param>
		protected void OnPokktAdCachingComplete(Pokkt.AdConfig adconfig, float vc)
		{
			// Caching callbacks map back to placements through the screen name. Two placements
			// that share an ad unit id resolve to whichever is found first.
			string placementId = findPlacement(adconfig.ScreenName);	
			if(placementId != null)
			{
				Dictionary<string, object> adParams = ads[placementId] as Dictionary<string, object>;
				
				// remove any existing KEY_READY settings
				adParams.Remove(KEY_READY);
				adParams.Add(KEY_READY, true);
				
				// fire off the event
				OnAdLoaded(new AdModuleEventArgs(string.Empty, placementId));
				
				// do autoshow if required
				if(adParams.ContainsKey("autoshow") && (bool)adParams["autoshow"])
				{
					ShowAd(placementId);
				}
			}
		}
		
		/// <summary>
		/// Event handler for POKKT's caching failed event.
		/// </summary>
		/// <param name="adconfig">The ad config.</param>
		/// <param name="message">The failure message.</param>
		protected void OnPokktAdCachingFailed(Pokkt.AdConfig adconfig, string message)
		{
			Debug.Log("[POKKT] Caching Failed: " + message);
			
			string placementId = findPlacement(adconfig.ScreenName);	
			// Dropping the entry lets the next RequestAd for this placement cache again.
			if(placementId != null)
				ads.Remove(placementId);
			
			OnAdFailedToLoad(new AdModuleEventArgs(message, placementId));
		}
		
		/// <summary>
		/// Event handler for POKKT's displayed event.
		/// </summary>
		/// <param name="adconfig">The ad config.</param>
		protected void OnPokktAdDisplayed(Pokkt.AdConfig adconfig)
		{
			string placementId = findPlacement(adconfig.ScreenName);	
			
			// This is a second report alongside the one in ShowAd. ReportVideoImpression ignores
			// non-rewarded and unknown placements.
			ReportVideoImpression(placementId);
			
			OnAdOpening(new AdModuleEventArgs(string.Empty, placementId));
		}
		
		/// <summary>
		/// Event handler for POKKT's closed event.
		/// </summary>
		/// <param name="adconfig">The ad config.</param>
		/// <param name="backButton">If set to <c>true</c> back button.</param>
		protected void OnPokktAdClosed(Pokkt.AdConfig adconfig, bool backButton)
		{
			string placementId = findPlacement(adconfig.ScreenName);	
			if(placementId != null)
			{
				// After removal, IsAdReady returns false until a new RequestAd has cached a fresh
				// ad.
				ads.Remove(placementId);
			}
			
			OnAdClosed(new AdModuleEventArgs(string.Empty, placementId));
		}
		
		/// <summary>
		/// Event handler for POKKT's gratified event.
		/// </summary>
		/// <param name="adconfig">The ad config.</param>
		/// <param name="points">The gratified points.</param>
		protected void OnPokktAdGratified(Pokkt.AdConfig adconfig, float points)
		{
			string placementId = findPlacement(adconfig.ScreenName);	
			if(placementId != null && ads.ContainsKey(placementId))
			{
				Dictionary<string, object> adPayload = ads[placementId] as Dictionary<string, object>;
				if(adPayload != null && adPayload.ContainsKey(KEY_REWARDS))
				{
					// pull the reward out and stick a coroutine off in AdManager to poll for the reward status.
					List<object> rewards = adPayload[KEY_REWARDS] as List<object>;
					// Only the first reward in the list is granted. KEY_REWARDS must hold a
					// List<object> of dictionaries.
					if(rewards.Count > 0)
					{
						Dictionary<string, object> reward = rewards[0] as Dictionary<string, object>;
						
						// run in AdManager since some modules (like this one) are not monobehaviors
						AdManager.Instance.StartCoroutine(PollForImpressionToken(placementId, reward));
					}
				}
			}
		}
		
		protected virtual void OnAdLoaded(AdModuleEventArgs e)
		{
			if(AdLoaded != null)
				AdLoaded(this, e);
		}
		
		protected virtual void OnAdFailedToLoad(AdModuleEventArgs e)
		{
			if(AdFailedToLoad != null)
				AdFailedToLoad(this, e);
		}
		
		protected virtual void OnAdOpening(AdModuleEventArgs e)
		{
			if(AdOpening != null)
				AdOpening(this, e);
		}
		
		protected virtual void OnAdClosed(AdModuleEventArgs e)
		{
			if(AdClosed != null)
				AdClosed(this, e);
		}
		
		protected virtual void OnAdLeavingApplication(AdModuleEventArgs e)
		{
			if(AdLeavingApplication != null)
				AdLeavingApplication(this, e);
		}
		
		protected virtual void OnAdAvailabilityChanged(AdAvailabilityEventArgs e)
		{
			if(AdAvailabilityChanged != null)
				AdAvailabilityChanged(this, e);
		}
		
		protected virtual void OnAdRewardReceived(AdRewardEventArgs e)
		{
			if(AdRewardReceived != null)
				AdRewardReceived(this, e);
		}

	}
	
	/// <summary>
	/// Supersonic ad module.
	/// </summary>
	public class SupersonicAdModule : AdModule
	{
		protected static string MODULE_NAME = "supersonic";
		protected static string APP_KEY = "appkey";
		
		/// <summary>
		/// One flag for the whole module, set by the availability event. IsAdReady ignores
		/// placementId.
		/// </summary>
		private bool isAdReady;
		
		private bool started = false;
		private bool enabled = false;
		
		private string appkey = string.Empty;
		private string uid = string.Empty;
		
		/// <summary>
		/// Every event raised below carries this value as its placement id.
		/// </summary>
		private string lastPlacement = string.Empty;

		private Dictionary<String, object> placements = new Dictionary<string, object>();
		
		/// <summary>
		/// Occurs when a new Ad has been loaded.
		/// </summary>
		public event EventHandler<AdModuleEventArgs> AdLoaded;

		/// <summary>
		/// Occurs when an Ad failed to load.
		/// </summary>
		public event EventHandler<AdModuleEventArgs> AdFailedToLoad;

		/// <summary>
		/// Occurs when an Ad is about to load.
		/// </summary>
		public event EventHandler<AdModuleEventArgs> AdOpening;

		/// <summary>
		/// Occurs when an Ad is closed.
		/// </summary>
		public event EventHandler<AdModuleEventArgs> AdClosed ;

		/// <summary>
		/// Occurs when ad leaving application.
		/// </summary>
		public event EventHandler<AdModuleEventArgs> AdLeavingApplication ;
		
		/// <summary>
		/// Occurs when ad availability changes.
		/// </summary>
		public event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;
		
		/// <summary>
		/// Occurs when ad reward has been recieved.
		/// </summary>
		public event EventHandler<AdRewardEventArgs> AdRewardReceived;


		/// <summary>
		/// Gets the name of the module.
		/// </summary>
		/// <value>The name of the module.</value>
		public string ModuleName
		{
			get { return MODULE_NAME; }
		}

		/// <summary>
		/// Handles initialization of the module.
		/// </summary>
		/// <param name="param">A dictionary containing initialization parameters.</param>
		public void Initialize(Dictionary<string, object> param)
		{
			Debug.Log("Initializing " + ModuleName);
			
			// param must not be null. If a key is missing, appkey and uid stay empty, and OnStart
			// still passes them to initRewardedVideo.
			if(param.ContainsKey(APP_KEY) && param.ContainsKey(AdManager.UIDKEY))
			{
				appkey = (string)param[APP_KEY];
				uid = (string)param[AdManager.UIDKEY];
			}
			else
			{
				Debug.LogError("Invalid Initialization Parameters for SuperSonicAdModule");
			}
		}

		/// <summary>
		/// Handles the Unity method 'OnStart';
		/// </summary>
		public void OnStart()
		{
			// started gates pause handling and ad requests so nothing reaches the SDK before
			// start.
			started = true;
			
			Supersonic.Agent.start();
			Supersonic.Agent.initRewardedVideo(appkey, uid);
		}

		/// <summary>
		/// Handles the Unity method 'OnEnable';
		/// </summary>
		public void OnEnable()
		{
			// The guard keeps the handlers from being attached twice, which would raise each event
			// twice.
			if(enabled)
				return;
			
			enabled = true;
			
			SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
			SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
			SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			SupersonicEvents.onVideoStartEvent += VideoStartEvent;
			SupersonicEvents.onVideoEndEvent += VideoEndEvent;
			SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
			SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		}
		
		/// <summary>
		/// Handles the Unity method 'OnDisable'.
		/// </summary>
		public void OnDisable()
		{
			if(!enabled)
				return;
			
			enabled = false;
			
			SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
			SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
			SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
			SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
			SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
			SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
			SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
			SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		}
		
		/// <summary>
		/// Handles the Unity method 'OnApplicationPause'.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> is paused.</param>
		public void OnApplicationPause(bool isPaused)
		{
			if(!started)
				return;
			
			if (isPaused)
	        {
	            Supersonic.Agent.onPause();
	        }
	        else
	        {
	            Supersonic.Agent.onResume();
	        }
		}
		
		/// <summary>
		/// Requests the ad, with no parameters.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		/// <param name="adunitId">Ad unit identifier.</param>
		public void RequestAd(string placementId, string adunitId)
		{
			if(!started)
				return;
			
			RequestAd(placementId, adunitId, null);
		}
		
		/// <summary>
		/// Requests the ad.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		/// <param name="adunitId">Ad unit identifier.</param>
		/// <param name="param">A dictionary of Ad request parameters.</param>
		public void RequestAd(string placementId, string adunitId, Dictionary<string, object> param)
		{
			if(!started)
				return;
			
			// Remove before Add because Add throws on duplicate keys. The adunitId is later used
			// as the Supersonic placement name.
			if(placements.ContainsKey(placementId))
				placements.Remove(placementId);
			placements.Add(placementId, adunitId);
			
			// handle the autoshow parameter
			if(param != null && param.ContainsKey("autoshow") && (bool)param["autoshow"])
			{
				// Autoshow does nothing unless availability has already been reported as true.
				this.ShowAd(placementId);
			}
		}
		
		/// <summary>
		/// Determines if an Ad is ready for the supplied placementId.
		/// </summary>
		/// <returns>True if ready, false otherwise.</returns>
		/// <param name="placementId">Unique Placement Id.</param>
		public bool IsAdReady(string placementId)
		{
			return isAdReady;
		}
		
		/// <summary>
		/// Shows the ad.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		public void ShowAd(string placementId)
		{
			if(IsAdReady(placementId))
			{
				lastPlacement = placementId;
				// Placements that were never requested fall back to the SDK's default placement.
				if(placements.ContainsKey(placementId))
					Supersonic.Agent.showRewardedVideo((string)placements[placementId]);
				else
					Supersonic.Agent.showRewardedVideo();
			}
		}
		
		/// <summary>
		/// Hides the ad. For Supersonic, this does nothing.
		/// </summary>
		/// <param name="placementId">Unique placement Id.</param>
		public void HideAd(string placementId)
		{
		}

		/// <summary>
		/// Cleanup this module.
		/// </summary>
		public void Cleanup()
		{
		}
		
		#region Supersonic Callbacks
		
		private void RewardedVideoInitSuccessEvent() {
			OnAdLoaded(new AdModuleEventArgs(string.Empty, lastPlacement));
		}

		private void RewardedVideoInitFailEvent(SupersonicError error){
			Debug.Log("[SupersonicAdModule] NOT Initialized");
			Debug.Log(error.getDescription());
						
			OnAdFailedToLoad(new AdModuleEventArgs(error.getDescription(), lastPlacement));
		}

		private void RewardedVideoAdOpenedEvent() {
			OnAdOpening(new AdModuleEventArgs(string.Empty, lastPlacement));
		}
		
		private void RewardedVideoAdClosedEvent() {
			OnAdClosed(new AdModuleEventArgs(string.Empty, lastPlacement));
		}
		
		private void VideoAvailabilityChangedEvent(bool available){
			isAdReady = available;
			OnAdAvailabilityChanged(new AdAvailabilityEventArgs(available));
		}
		
		private void VideoStartEvent(){
			
		}
		
		private void VideoEndEvent(){
			
		}
		
		private void RewardedVideoAdRewardedEvent(SupersonicPlacement placement) {
			//send the user his reward...
			string placementId = string.Empty;
			// Maps the SDK placement name back to a placement id. If no name matches, the id is
			// empty but the reward still fires.
			foreach(KeyValuePair<string, object> kp in placements)
			{
				string pname = kp.Value as string;
				if(pname != null && pname == placement.getPlacementName())
				{
					placementId = kp.Key;
					break;
				}
			}
			
			OnAdRewardReceived(new AdRewardEventArgs(placementId, placement.getRewardName(), placement.getRewardAmount()));
		}
		
		#endregion	


		protected virtual void OnAdLoaded(AdModuleEventArgs e)
		{
			if(AdLoaded != null)
				AdLoaded(this, e);
		}
		
		protected virtual void OnAdFailedToLoad(AdModuleEventArgs e)
		{
			if(AdFailedToLoad != null)
				AdFailedToLoad(this, e);
		}
		
		protected virtual void OnAdOpening(AdModuleEventArgs e)
		{
			if(AdOpening != null)
				AdOpening(this, e);
		}
		
		protected virtual void OnAdClosed(AdModuleEventArgs e)
		{
			if(AdClosed != null)
				AdClosed(this, e);
		}
		
		protected virtual void OnAdLeavingApplication(AdModuleEventArgs e)
		{
			if(AdLeavingApplication != null)
				AdLeavingApplication(this, e);
		}
		
		protected virtual void OnAdAvailabilityChanged(AdAvailabilityEventArgs e)
		{
			if(AdAvailabilityChanged != null)
				AdAvailabilityChanged(this, e);
		}
		
		protected virtual void OnAdRewardReceived(AdRewardEventArgs e)
		{
			if(AdRewardReceived != null)
				AdRewardReceived(this, e);
		}

	}
}
