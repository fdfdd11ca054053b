/*
 * Loads and shows AdMob interstitials per placement id and turns the SDK's callbacks into the
 * module's own events. RequestAd keeps one InterstitialAd in ads and its request options in
 * paramset under the placement id, and each SDK handler finds the placement by searching ads for
 * the sending ad. For placements whose adtype is rewarded_interstitial, opening the ad asks the
 * server to start an impression and stores the returned token in pendingViews. Closing it starts a
 * coroutine that waits for that token, reports the finish and then raises AdRewardReceived. The
 * SDK callbacks and the server callbacks share ads, paramset, pendingViews and lastExtra.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace QuavoLio
{
	public class AdMobInterstitialModule : AdModule
	{
		public static string MODULE_NAME = "admob_interstitial";
		public event System.EventHandler<AdModuleEventArgs> AdLoaded;
		public event System.EventHandler<AdModuleEventArgs> AdFailedToLoad;
		public event System.EventHandler<AdModuleEventArgs> AdOpening;
		public event System.EventHandler<AdModuleEventArgs> AdClosed;
		public event System.EventHandler<AdModuleEventArgs> AdLeavingApplication;
		public event System.EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;
		public event System.EventHandler<AdRewardEventArgs> AdRewardReceived;

		/// <summary>
		/// Holds at most one ad per placement id: RequestAd either returns early or removes the old
		/// entry before adding, so the Add there never meets a duplicate key.
		/// </summary>
		private Dictionary<string,InterstitialAd> ads = new Dictionary<string,InterstitialAd>();
		/// <summary>
		/// Options of each placement as given to RequestAd, read for autoshow, adtype, extra and
		/// rewards; a placement requested with null options has no entry here.
		/// </summary>
		private Dictionary<string,object> paramset = new Dictionary<string,object>();
		/// <summary>
		/// Per placement, a Dictionary&lt;string,string&gt; with the server token and an optional
		/// extra; the impression-start callback fills it and the finish-report callback removes it.
		/// </summary>
		private Dictionary<string,object> pendingViews = new Dictionary<string,object>();
		/// <summary>
		/// Most recent extra string seen in request options or at opening, used when a pending view
		/// carries none.
		/// </summary>
		private string lastExtra = string.Empty;

		public AdMobInterstitialModule ()
		{
			

		}

		public string ModuleName
		{
			get { return MODULE_NAME; }
		}

		public void Initialize(Dictionary<string,object> param)
		{
			Debug.Log("Initializing AdMobInterstitialModule");

		}

		protected virtual void OnAdLoaded(AdModuleEventArgs e)
		{
			if(AdLoaded != null)
			{
				AdLoaded(this,e);
			}
		}

		protected virtual void OnAdFailedToLoad(AdModuleEventArgs e)
		{
			if(AdFailedToLoad != null)
			{
				AdFailedToLoad(this,e);
			}
		}

		/// <summary>
		/// Falls back to interstitial when the placement has no options or no adtype key, as after
		/// the two-argument RequestAd, which stores empty options.
		/// </summary>
		public string GetAdType(string placementId)
		{
			if(paramset.ContainsKey(placementId))
			{
				Dictionary<string,object> ps = paramset[placementId] as Dictionary<string,object>;
				if(ps.ContainsKey("adtype"))
				{
					Debug.Log("AdType "+ps["adtype"]);
					return ps["adtype"] as string;
				}
			}
			Debug.Log("AdType not found");
			return "interstitial";
		}

		protected virtual void OnAdOpening(AdModuleEventArgs e)
		{			
			// Only rewarded_interstitial placements start a server impression, and that call
			// answers asynchronously, so AdOpening below is raised before any token exists.
			if(paramset.ContainsKey(e.PlacementId))
			{
				Dictionary<string,object> ps = paramset[e.PlacementId] as Dictionary<string,object>;
				if(ps.ContainsKey("adtype"))
				{
					string adtype = ps["adtype"] as string;
					if(adtype == "rewarded_interstitial")
					{
						Debug.Log("Invoke ReportVideoImpressionStart");
						ServerCommManager.ReportVideoImpressionStart(MODULE_NAME,e.PlacementId,
							(bool success, Dictionary<string,object> response)=>{
								Debug.Log("ReportVideoImpressionStart "+success);
								if(success)
								{
									Debug.Log(MiniJSON.Json.Serialize(response));
									if(response.ContainsKey("data"))
									{
										Dictionary<string,object> data = response["data"] as Dictionary<string,object>;
										if(data.ContainsKey("challenge"))
										{
											// The challenge arrives base64-encoded and is decoded
											// to UTF-8 text; the result of Sentinel.Challenge is
											// the token later sent with the finish report.
											string challenge = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(data["challenge"] as string));
											Debug.Log("Remote Challenge: "+challenge);
											string token = Sentinel.Challenge(challenge);
											// A stale entry from an earlier view of the same
											// placement is dropped so the Add below cannot throw
											// on a duplicate key.
											if(pendingViews.ContainsKey(e.PlacementId))
											{
												pendingViews.Remove(e.PlacementId);
											}
											Debug.Log("Adding token "+e.PlacementId);
											var viewdata = new Dictionary<string,string>();
											viewdata.Add("token",token);
											if(ps.ContainsKey("extra"))
											{
												viewdata.Add("extra",ps["extra"] as string);
												lastExtra = ps["extra"] as string;
											}
											pendingViews.Add(e.PlacementId,viewdata);

										}
									}
								}
							});
					}
				}
			}

			if(AdOpening != null)
			{
				AdOpening(this,e);
			}
		}

		protected virtual void OnAdClosed(AdModuleEventArgs e)
		{
			Debug.Log("OnAdClosed "+e.PlacementId);
			// The reward is polled for here rather than reported, because the token from the
			// opening callback may still be on its way; only the first entry of the rewards list
			// is granted.
			if(paramset.ContainsKey(e.PlacementId))
			{
				Dictionary<string,object> ps = paramset[e.PlacementId] as Dictionary<string,object>;
				if(ps.ContainsKey("adtype"))
				{
					string adtype = ps["adtype"] as string;
					if(adtype == "rewarded_interstitial")
					{
						if(ps.ContainsKey("rewards"))
						{
							var rewards = ps["rewards"] as List<object>;
							if(rewards.Count>0)
							{
								var reward1 = rewards[0] as Dictionary<string,object>;
								AdManager.Instance.StartCoroutine(PollForImpressionToken(e.PlacementId,reward1));
							}
						}
					}
				}
			}

			if(AdClosed != null)
			{
				AdClosed(this,e);
			}
		}

		/// <summary>
		/// Checks once a second, giving up after 30 checks (about 30 seconds); the do-while body
		/// always runs once, so at least one second passes even if the token is already there. If
		/// no token arrives, nothing is reported and no reward event is raised.
		/// </summary>
		protected virtual IEnumerator PollForImpressionToken(string placementId,Dictionary<string,object> reward)
		{
			int count = 0;
			do{
				count++;
				yield return new WaitForSeconds(1.0f); 
			} while(count<30 && !pendingViews.ContainsKey(placementId));

			if(pendingViews.ContainsKey(placementId))
			{
				Dictionary<string,string> viewdata = pendingViews[placementId] as Dictionary<string,string>;
				string token = viewdata["token"];
				// Extra comes from the view data, else from lastExtra, else stays empty.
				string extra = string.Empty;
				if(viewdata.ContainsKey("extra"))
				{
					extra = viewdata["extra"];
				}
				else if(lastExtra!=string.Empty)
				{
					extra = lastExtra;
				}
				Debug.Log("ReportVideoImpressionFinish "+placementId);
				ServerCommManager.ReportVideoImpressionFinish(MODULE_NAME,placementId,token,extra,
					(bool success, Dictionary<string,object> response)=>{
						// The entry is removed whether or not the report succeeded, so the next
						// view of this placement starts clean; on success the reward's type and
						// its qty, converted to int, go into the event.
						pendingViews.Remove(placementId);
						Debug.Log("ReportVideoImpressionFinish "+success);
						if(success && AdRewardReceived!=null){
							AdRewardReceived(this,new AdRewardEventArgs(placementId,reward["type"] as string,System.Convert.ToInt32(reward["qty"])));
						}
					});
			}

			yield return null;
		}

		protected virtual void OnAdLeavingApplication(AdModuleEventArgs e)
		{
			if(AdLeavingApplication != null)
			{
				AdLeavingApplication(this,e);
			}
		}

		protected virtual void OnAdAvailabilityChanged(AdAvailabilityEventArgs e)
		{
			if(AdAvailabilityChanged != null)
			{
				AdAvailabilityChanged(this,e);
			}
		}

		protected virtual void OnAdRewardReceived(AdRewardEventArgs e)
		{
			if(AdRewardReceived != null)
			{
				AdRewardReceived(this,e);
			}
		}



		/// <summary>
		/// Passes empty options rather than null, so the placement still gets a paramset entry,
		/// with no keys.
		/// </summary>
		public void RequestAd(string placementId, string adunitId)
		{
			RequestAd(placementId,adunitId,new Dictionary<string,object>());
		}

		public void RequestAd(string placementId, string adunitId, Dictionary<string, object> param)
		{
			Debug.Log("Request Ad "+placementId+" : "+adunitId);
			if(param!=null)
			{
				string paramstr = MiniJSON.Json.Serialize(param);
				Debug.Log("Params: "+paramstr);
			}

			// If the placement already has an ad and autoshow is newly turned on while that ad is
			// loaded, it is shown instead of reloading; otherwise the old ad is destroyed and
			// replaced.
			if(ads.ContainsKey(placementId))
			{
				Dictionary<string,object> oldparam = null;
				if(paramset.ContainsKey(placementId))
				{
					oldparam = paramset[placementId] as Dictionary<string,object>;
				}

				// currentlyShowing is only the previous request's autoshow flag. Example: old
				// autoshow false, new true and the ad loaded, so the loaded ad is shown and the
				// method returns, leaving the old options (autoshow false) in paramset and loading
				// nothing new.
				bool currentlyShowing = false;
				bool autoshow = false;

				if(oldparam!=null && oldparam.ContainsKey("autoshow"))
				{
					currentlyShowing = (bool)oldparam["autoshow"];
				}

				if(param!=null && param.ContainsKey("autoshow"))
				{
					autoshow = (bool)param["autoshow"];
				}

				// Recorded before the early return below, which does not store the new options.
				if(param!=null && param.ContainsKey("extra"))
				{
					lastExtra = param["extra"] as string;
				}

				if(!currentlyShowing && autoshow && this.IsAdReady(placementId))
				{
					this.ShowAd(placementId);
					return;
				}
				else
				{
					// The old ad is destroyed and both maps are cleared for the placement before a
					// new ad is created.
					ads[placementId].Destroy();
					ads.Remove(placementId);
					paramset.Remove(placementId);
				}
			}

			InterstitialAd interstitial = new InterstitialAd(adunitId);

			AdRequest.Builder builder = new AdRequest.Builder();
			// Only string entries of testDevices are added; a value that is not a list, and any
			// non-string entries, are ignored.
			if(param!=null && param.ContainsKey("testDevices"))
			{
				List<object> tdevices = param["testDevices"] as List<object>;
				if(tdevices!=null)
				{
					foreach(object t in tdevices )
					{
						string devId = t as string;
						if(devId!=null)
						{
							builder = builder.AddTestDevice(devId);
						}
					}
				}
			}

			// create our request used to load the ad.
			AdRequest request = builder.Build();

			// Handlers are attached before LoadAd so the load result reaches
			// HandleOnInterstitialLoaded or HandleOnInterstitialNotLoaded.
			interstitial.OnAdLoaded += HandleOnInterstitialLoaded;
			interstitial.OnAdFailedToLoad += HandleOnInterstitialNotLoaded;
			interstitial.OnAdOpening += HandleOnInterstitialOpen;
			interstitial.OnAdClosed += HandleOnInterstitialClosed;
			interstitial.OnAdLeavingApplication += HandleOnInterstitialLeavingApp;
			interstitial.OnAdClosed += HandleOnInterstitialClosed;
			interstitial.LoadAd(request);

			// Handlers recover the placement from this entry and then read its options from
			// paramset, so both maps are keyed by the same placement id.
			ads.Add(placementId,interstitial);
			if(paramset.ContainsKey(placementId))
			{
				paramset.Remove(placementId);
			}
			if(param!=null)
			{
				paramset.Add(placementId,param);
			}
		}

		/// <summary>
		/// False for unknown placements; otherwise the SDK's own loaded state.
		/// </summary>
		public bool IsAdReady(string placementId)
		{
			if(ads.ContainsKey(placementId))
			{
				return ads[placementId].IsLoaded();
			}
			return false;
		}

		public void ShowAd(string placementId)
		{
			if(ads.ContainsKey(placementId))
			{
				ads[placementId].Show();
			}
		}

		public void HideAd(string placementId)
		{

		}

		/// <summary>
		/// Destroys and forgets every ad; paramset and pendingViews keep their entries.
		/// </summary>
		public void Cleanup()
		{
			foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
			{
				kvp.Value.Destroy();
			}
			ads.Clear();
		}

		public void OnStart()
		{

		}
		
		public void OnEnable()
		{
			
		}
		
		public void OnDisable()
		{
			
		}

		public void OnApplicationPause(bool IsPaused)
		{
			
		}

		/// <summary>
		/// Maps the sending ad back to its placement by a linear search of ads; if it is not found
		/// the key stays empty, no autoshow happens and AdLoaded carries an empty placement id.
		/// </summary>
		private void HandleOnInterstitialLoaded(object sender, System.EventArgs args)
		{
			InterstitialAd ia = sender as InterstitialAd;
			string key = string.Empty;
			if(ia!=null)
			{
				foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
				{
					if(kvp.Value == ia)
					{
						key = kvp.Key;
						break;
					}
				}
			}

			if(paramset.ContainsKey(key))
			{
				Dictionary<string,object> ps = paramset[key] as Dictionary<string,object>;
				if(ps!=null)
				{
					string paramstr = MiniJSON.Json.Serialize(ps);
					Debug.Log("OnAdLoadedParams: "+paramstr);
					if(ps.ContainsKey("autoshow"))
					{
						// With autoshow set, the ad is shown as soon as it loads, before AdLoaded
						// is raised.
						bool autoshow = (bool)ps["autoshow"];
						if(autoshow)
						{
							ShowAd(key);
						}
					}
				}
			}

			Debug.Log("OnAdLoaded: "+key);
			OnAdLoaded(new AdModuleEventArgs(string.Empty,key));

		}


		/// <summary>
		/// The SDK's failure message becomes the event message; the failed ad stays in ads until
		/// RequestAd or Cleanup replaces or destroys it.
		/// </summary>
		private void HandleOnInterstitialNotLoaded(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
		{
			InterstitialAd ia = sender as InterstitialAd;
			string key = string.Empty;
			if(ia!=null)
			{
				foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
				{
					if(kvp.Value == ia)
					{
						key = kvp.Key;
						break;
					}
				}
			}
			Debug.Log("OnAdFailedToLoad");
			OnAdFailedToLoad(new AdModuleEventArgs(args.Message,key));
		}


		private void HandleOnInterstitialOpen(object sender, System.EventArgs args)
		{
			InterstitialAd ia = sender as InterstitialAd;
			string key = string.Empty;
			if(ia!=null)
			{
				foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
				{
					if(kvp.Value == ia)
					{
						key = kvp.Key;
						break;
					}
				}
			}
			OnAdOpening(new AdModuleEventArgs(string.Empty,key));
		}

		private void HandleOnInterstitialClosed(object sender, System.EventArgs args)
		{
			InterstitialAd ia = sender as InterstitialAd;
			string key = string.Empty;
			if(ia!=null)
			{
				foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
				{
					if(kvp.Value == ia)
					{
						key = kvp.Key;
						// Raised before the param set is removed, because OnAdClosed reads the
						// reward entry from it. A listener may request a new ad for the placement
						// meanwhile; that one and its param set are kept.
						OnAdClosed(new AdModuleEventArgs(string.Empty,key));
						// The identity check keeps a replacement added during OnAdClosed; the
						// closed ad itself is destroyed either way.
						if(ads.ContainsKey(key) && ads[key] == ia)
						{
							ads.Remove(key);
							paramset.Remove(key);
						}
						ia.Destroy();
						// This break must stay, because a listener may have changed ads and
						// advancing the enumeration afterwards would throw.
						break;
					}
				}
			}

		}

		private void HandleOnInterstitialLeavingApp(object sender, System.EventArgs args)
		{
			InterstitialAd ia = sender as InterstitialAd;
			string key = string.Empty;
			if(ia!=null)
			{
				foreach(KeyValuePair<string,InterstitialAd> kvp in ads)
				{
					if(kvp.Value == ia)
					{
						key = kvp.Key;
						break;
					}
				}
			}
			// Like the other handlers, an ad not found in ads yields an empty placement id in the
			// event.
			OnAdLeavingApplication(new AdModuleEventArgs(string.Empty,key));
		}



	}
}
