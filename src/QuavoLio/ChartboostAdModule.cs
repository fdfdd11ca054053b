/*
 * Wraps the Chartboost SDK behind the module's ad interface, keyed by the caller's placement ids.
 * Initialize creates the SDK object and subscribes one shared handler per event kind, covering
 * interstitial, more-apps and rewarded-video callbacks. RequestAd stores each placement's
 * parameter dictionary in placements and asks the SDK to cache the location named by its adunit;
 * IsAdReady and ShowAd read the stored adtype and adunit back to pick the SDK call. SDK callbacks
 * carry only a location, so each handler finds placements by comparing its stored adunit with the
 * location's string. For rewarded interstitials, ShowAd starts a server start report whose token
 * lands in pendingViews; closing the ad polls for that token, reports the finish, and raises
 * AdRewardReceived with the first configured reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using MiniJSON;
using ChartboostSDK;

namespace QuavoLio
{
    /// <summary>
    /// Chartboost ad module.
    /// </summary>
    public class ChartboostAdModule : AdModule
    {
        /// <summary>
        /// The adunit identifier for Interstitial or Rewarded Interstitial ads.
        /// </summary>
        public const string INTERSTITIAL = "interstitial";

        /// <summary>
        /// The adunit identifier for "More Apps" ads.
        /// </summary>
        public const string MOREAPPS = "moreapps";

        /// <summary>
        /// The adunit identifier for Rewarded Video ads.
        /// </summary>
        public const string REWARDED_VIDEO = "rvideo";

        /// <summary>
        /// The adunit identifier for Rewarded Interstitial ads.
        /// </summary>
        public const string REWARDED_INTERSTITIAL = "rewarded_interstitial";

        /// <summary>
        /// The module name.
        /// </summary>
        public const string MODULE_NAME = "chartboost";

        /// <summary>
        /// Key in the param dictionary for the appid value. Used in Initialize()
        /// </summary>
        public const string APPID_KEY = "appid";

        /// <summary>
        /// Key in the param dictionary for the signature value. Used in Initialize()
        /// </summary>
        public const string APPSIG_KEY = "appsig";

        /// <summary>
        /// Key in the param dictionary for ad type. Used in RequestAd()
        /// </summary>
        public const string ADTYPE_KEY = "adtype";

        /// <summary>
        /// Key in the param dictionary for the adunit id. Used in RequestAd()
        /// </summary>
        public const string ADUNIT_KEY = "adunit";

        /// <summary>
        /// Credentials copied from the Initialize parameters; they are only used there, to create
        /// the SDK object.
        /// </summary>
        private string appid = string.Empty;
        private string sig = string.Empty;

        /// <summary>
        /// The Chartboost API object.
        /// </summary>
        Chartboost cb;

        /// <summary>
        /// The placements dictionary. Managed AdRequests are stored here.
        /// </summary>
        Dictionary<string, object> placements = new Dictionary<string, object>();

        /// <summary>
        /// Dictionary for AdViews pending server Start request.
        /// </summary>
        Dictionary<string, object> pendingViews = new Dictionary<string, object>();

        /// <summary>
        /// Starts with an empty delegate, so it holds at least one handler even before anyone
        /// subscribes.
        /// </summary>
        public event EventHandler<AdRewardEventArgs> AdRewardReceived = delegate {};

        /// <summary>
        /// Fallback "extra" value for the finish report. RequestAd sets it when it sees an existing
        /// placement, and the start-report callback sets it too; the finish callback clears it back
        /// to empty.
        /// </summary>
        string lastExtra = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuavoLio.ChartboostAdModule"/> class.
        /// </summary>
        public ChartboostAdModule ()
        {
        }
        #region IAdModule implementation

        /// <summary>
        /// Occurs when ad loaded.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdLoaded;

        /// <summary>
        /// Occurs when ad failed to load.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdFailedToLoad;

        /// <summary>
        /// Occurs when ad opening.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdOpening;

        /// <summary>
        /// Occurs when ad closed.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdClosed;

        /// <summary>
        /// Occurs when ad leaving the application.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdLeavingApplication;

        /// <summary>
        /// Occurs when ad availability changed.
        /// </summary>
        public event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged;

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName {
            get {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Initialize the specified param.
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void Initialize (Dictionary<string, object> param)
        {
            // Both keys must be present. Otherwise only an error is logged, no SDK object is
            // created and no handlers are subscribed, so none of this module's events will fire.
            // The casts throw InvalidCastException if either value is not a string.
            if ( param.ContainsKey(APPID_KEY) && param.ContainsKey(APPSIG_KEY) ) {
                Debug.Log ("Initialize Chartboost Ad Module");
                appid = (string)param[APPID_KEY];
                sig = (string)param[APPSIG_KEY];
                cb = Chartboost.CreateWithAppId (appid, sig);

                // Cache Events
                Chartboost.didCacheInterstitial += didCacheInterstitial;
                // One handler serves all three ad types for each kind of callback. This works
                // because the handlers match placements by location rather than by ad type.
                Chartboost.didCacheMoreApps += didCacheInterstitial;
                Chartboost.didCacheRewardedVideo += didCacheInterstitial;

                // Load Fail Events Load
                Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
                Chartboost.didFailToLoadMoreApps += didFailToLoadInterstitial;
                Chartboost.didFailToLoadRewardedVideo += didFailToLoadInterstitial;

                // Display Events
                Chartboost.didDisplayInterstitial += didDisplayInterstitial;
                Chartboost.didDisplayMoreApps += didDisplayInterstitial;
                Chartboost.didDisplayRewardedVideo += didDisplayInterstitial;

                // Dismiss Events
                Chartboost.didDismissInterstitial += didDismissInterstitial;
                Chartboost.didDismissMoreApps += didDismissInterstitial;
                Chartboost.didDismissRewardedVideo += didDismissInterstitial;

                // A click on any ad type is reported as the ad leaving the application.
                Chartboost.didClickInterstitial += didClickInterstitial;
                Chartboost.didClickMoreApps += didClickInterstitial;
                Chartboost.didClickRewardedVideo += didClickInterstitial;
            } else {
                Debug.LogError ("Missing Chartboost credentials. Unable to initialize ChartboostAdModule.");
            }
        }

        /// <summary>
        /// Gets the type of the ad for the specified placementId.
        /// </summary>
        /// <returns>The ad type.</returns>
        /// <param name="placementId">Placement identifier.</param>
        public string GetAdType(string placementId) {
            // Unknown placements, and stored params without an adtype, fall back to INTERSTITIAL.
            // For example, GetAdType for a never-requested id returns "interstitial".
            if (placements.ContainsKey(placementId)) {
                Dictionary<string, object> paramset = placements[placementId] as Dictionary<string, object>;
                if (paramset.ContainsKey(ADTYPE_KEY))
                    return (string)paramset[ADTYPE_KEY];
            }
            return INTERSTITIAL;
        }

        /// <summary>
        /// Creates an SDK managed ad request for the require placementId. AdRequest is stored in placments dictionary.
        /// </summary>
        /// <param name="adunitId">The Chartboost adunit identifier. App-Location. </param>
        public void RequestAd (string placementId, string adunitId)
        {
            // Builds a fresh parameter set that holds only the interstitial ad type. With no
            // "autoshow" key, this overload only caches and never shows.
            Debug.Log ("Request Ad " + placementId + " " + adunitId);
            Dictionary<string, object> param = new Dictionary<string, object> ();
            param.Add (ADTYPE_KEY, INTERSTITIAL);
            RequestAd (placementId, adunitId, param);
        }

        /// <summary>
        /// Creates an SDK managed ad request for the required placementId. AdRequest is stored in placements dictionary.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        /// <param name="adunitId">Adunit identifier.</param>
        /// <param name="param">Parameter.</param>
        public void RequestAd (string placementId, string adunitId, Dictionary<string, object> param)
        {
            // Initialize AdRequest object.
            if (placements.ContainsKey(placementId)) {
                // For a placement that is already stored, the earlier parameter dictionary is
                // compared with the new one to decide whether the new request can simply show the
                // cached ad.
                Dictionary<string, object> request = null;
                if (placements.ContainsKey(placementId))
                    request = placements[placementId] as Dictionary<string, object>;
                // A missing "autoshow" key counts as false on either side.
                bool previousAutoshow = false;
                bool autoshow = false;
                
                if (request != null && request.ContainsKey("autoshow"))
                    previousAutoshow = (bool)request["autoshow"];
                if (param != null && param.ContainsKey("autoshow"))
                    autoshow = (bool)param["autoshow"];
                // The new request's extra is remembered at once, because the early return below
                // skips storing the new params.
                if (param.ContainsKey("extra")) {
                    lastExtra = param["extra"] as string;
                }
                // Check if request already exists and is ready.
                if (!previousAutoshow && autoshow && IsAdReady(placementId)) {
                    // Shows at once only when the earlier request did not autoshow, this one does,
                    // and the ad is already cached; the stored params stay unchanged and nothing
                    // is re-cached. For example, earlier {autoshow:false} and now {autoshow:true}
                    // with the location cached shows and returns. Earlier {autoshow:true} instead
                    // falls through to a new cache request.
                    ShowAd (placementId);
                    return;
                }
            }

            // A request without an adtype is ignored entirely: nothing is stored or cached. The
            // two-argument overload always supplies one.
            if ( param.ContainsKey(ADTYPE_KEY) ) {
                Debug.Log ("Request Ad " + placementId + " " + adunitId);
                if (param!=null)
                    Debug.Log (MiniJSON.Json.Serialize (param));
                string adtype = param[ADTYPE_KEY] as string;
                // Removing first lets Add overwrite any adunit the caller put in, instead of
                // throwing on a duplicate key. The caller's own dictionary object is changed and
                // stored.
                param.Remove (ADUNIT_KEY);
                param.Add (ADUNIT_KEY, adunitId);

                // Store the request so we know which adtype callbacks came from.
                placements.Remove (placementId);
                placements.Add (placementId, param);

                // Interstitial and rewarded interstitial both cache an interstitial at the
                // location. Any other adtype is stored but never cached, so IsAdReady reports
                // false for it.
                switch (adtype) {
                    case INTERSTITIAL:
                        Chartboost.cacheInterstitial (CBLocation.locationFromName (adunitId));
                        break;
                    case REWARDED_INTERSTITIAL:
                        Chartboost.cacheInterstitial (CBLocation.locationFromName (adunitId));
                        break;
                    case MOREAPPS:
                        Chartboost.cacheMoreApps (CBLocation.locationFromName (adunitId));
                        break;
                    case REWARDED_VIDEO:
                        Chartboost.cacheRewardedVideo (CBLocation.locationFromName (adunitId));
                        break;
                    default:
                        break;
                }

                // ShowAd is called straight after the cache request, without checking IsAdReady
                // first.
                if (param.ContainsKey ("autoshow")) {
                    bool autoshow = (bool)param ["autoshow"];
                    if (autoshow)
                        ShowAd (placementId);
                }
            }
        }

        /// <summary>
        /// Determines whether ad is ready for the specified placementId.
        /// </summary>
        /// <returns><c>true</c> if this instance is ad ready the specified placementId; otherwise, <c>false</c>.</returns>
        /// <param name="placementId">Placement identifier.</param>
        public bool IsAdReady (string placementId)
        {
            // Returns false for an unknown placement, a missing adtype, or an unrecognised adtype.
            // The adunit indexer does not check for the key; entries stored by RequestAd always
            // have it, because the adunit is written before storing.
            if (placements.ContainsKey (placementId)) {
                Dictionary<string, object> paramset = placements [placementId] as Dictionary<string, object>;
                if ( paramset != null && paramset.ContainsKey(ADTYPE_KEY) ) {
                    string adtype = paramset [ADTYPE_KEY] as string;
                    string adunit = paramset [ADUNIT_KEY] as string;
                    Debug.Log ("Is Ad Ready: " + placementId + " " + adunit + " (" + adtype + ")");
                    switch (adtype) {
                        // Chartboost does not have differentiation between interstitial and rewarded interstitial ads.
                        case INTERSTITIAL:
                            return Chartboost.hasInterstitial (CBLocation.locationFromName (adunit));
                        case REWARDED_INTERSTITIAL:
                            return Chartboost.hasInterstitial (CBLocation.locationFromName (adunit));
                        case MOREAPPS:
                            return Chartboost.hasMoreApps (CBLocation.locationFromName (adunit));
                        case REWARDED_VIDEO:
                            return Chartboost.hasRewardedVideo (CBLocation.locationFromName (adunit));
                        default:
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the ad.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        public void ShowAd (string placementId)
        {
            // An unknown placement, or params without an adtype, does nothing. The SDK call chosen
            // matches the one RequestAd used for caching.
            if (placements.ContainsKey(placementId)) {
                Dictionary<string, object> param = placements[placementId] as Dictionary<string, object>;
                if (param != null && param.ContainsKey(ADTYPE_KEY)) {
                    string adtype = param [ADTYPE_KEY] as string;
                    string adunit = param [ADUNIT_KEY] as string;
                    Debug.Log ("Show Ad " + adtype + " " + placementId + ":" + adunit);
                    switch (adtype) {
                        // Chartboost does not have differentiation between interstitial and rewarded interstitial ads.
                        case INTERSTITIAL:
                            Chartboost.showInterstitial (CBLocation.locationFromName (adunit));
                            break;
                        case REWARDED_INTERSTITIAL:
                            Debug.Log ("Show Ad Report");
                            // The start report is sent before showing so its token can arrive
                            // while the ad plays. The report is asynchronous, and OnAdClosed later
                            // waits for the token in pendingViews.
                            ReportVideoImpression (placementId);
                            Chartboost.showInterstitial (CBLocation.locationFromName (adunit));
                            break;
                        case MOREAPPS:
                            Chartboost.showMoreApps (CBLocation.locationFromName (adunit));
                            break;
                        case REWARDED_VIDEO:
                            Chartboost.showRewardedVideo (CBLocation.locationFromName (adunit));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the ad.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        public void HideAd (string placementId)
        {
            // Does nothing
        }

        /// <summary>
        /// Does nothing: the SDK handlers subscribed in Initialize stay attached.
        /// </summary>
        public void Cleanup ()
        {
        }

        // Unimplemented Methods

        public void OnStart ()
        {
        }

        /// <summary>
        /// Lifecycle hooks that take no action; all setup happens in Initialize.
        /// </summary>
        public void OnEnable ()
        {
        }

        public void OnDisable ()
        {
        }

        public void OnApplicationPause (bool IsPaused)
        {

        }
        #endregion
        #region Chartboost Callbacks

        // Cache Events

        private void didCacheInterstitial(CBLocation l) {
            // Raises AdLoaded for the first placement whose adunit equals the location's string,
            // then stops. If two placements share an adunit, only the first in dictionary
            // enumeration order is told. For example, a placement "levelEnd" with adunit "Level
            // Complete" gets AdLoaded with an empty message when that location caches.
            foreach (KeyValuePair<string, object> entry in placements) {
                Dictionary<string, object> param = entry.Value as Dictionary<string, object>;
                if (param!=null && param.ContainsKey(ADUNIT_KEY) ) {
                    string adunit = param [ADUNIT_KEY] as string;
                    if (adunit == l.ToString ()) {
                        OnAdLoaded (new AdModuleEventArgs (string.Empty, entry.Key));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same first-match lookup as the cache handler. The SDK error's string becomes the event
        /// message.
        /// </summary>
        private void didFailToLoadInterstitial(CBLocation l, CBImpressionError e)
        {
            foreach (KeyValuePair<string, object> entry in placements) {
                Dictionary<string, object> param = entry.Value as Dictionary<string, object>;
                if (param!=null && param.ContainsKey(ADUNIT_KEY) ) {
                    string adunit = param [ADUNIT_KEY] as string;
                    Debug.Log ("adunit " + adunit);
                    if (adunit == l.ToString ()) {
                        OnAdFailedToLoad (new AdModuleEventArgs (e.ToString (), entry.Key));
                        break;
                    }
                }
            }
        }

        // Display Events

        private void didDisplayInterstitial(CBLocation l) {
            // Unlike the load handlers, this loop does not stop at the first match. Every
            // placement sharing the adunit gets AdOpening.
            Debug.Log ("Did Display Interstitial " + l.ToString());
            foreach (KeyValuePair<string, object> entry in placements) {
                Dictionary<string, object> param = entry.Value as Dictionary<string, object>;
                if (param!=null && param.ContainsKey(ADUNIT_KEY) ) {
                    string adunit = param [ADUNIT_KEY] as string;
                    if (adunit == l.ToString ())
                        OnAdOpening (new AdModuleEventArgs (string.Empty, entry.Key));
                }
            }
        }

        /// <summary>
        /// Every placement with a matching adunit gets OnAdClosed. For rewarded interstitials, that
        /// is where the token poll and the reward flow begin.
        /// </summary>
        private void didDismissInterstitial(CBLocation l) {
            Debug.Log ("Did Dismiss Interstitial " + l.ToString());
            foreach (KeyValuePair<string, object> entry in placements) {
                Dictionary<string, object> param = entry.Value as Dictionary<string, object>;
                if (param!=null && param.ContainsKey(ADUNIT_KEY) ) {
                    string adunit = param [ADUNIT_KEY] as string;
                    if (adunit == l.ToString ())
                        OnAdClosed (new AdModuleEventArgs (string.Empty, entry.Key));
                }
            }
        }

        /// <summary>
        /// Every matching placement gets AdLeavingApplication.
        /// </summary>
        private void didClickInterstitial(CBLocation l) {
            foreach (KeyValuePair<string, object> entry in placements) {
                Dictionary<string, object> param = entry.Value as Dictionary<string, object>;
                if (param!=null && param.ContainsKey(ADUNIT_KEY) ) {
                    string adunit = param [ADUNIT_KEY] as string;
                    if (adunit == l.ToString ())
                        OnAdLeavingApplication (new AdModuleEventArgs (string.Empty, entry.Key));
                }
            }
        }


        #endregion
        #region Report Video Callbacks

        // A top tier rewarded video network needs to call ReportVideoImpressionStart when the ad was
        // shown to the user, and ReportVideoImpressionFinish when the user finished or closed out.
        protected void ReportVideoImpression (string placementId)
        {
            // Only placements stored as REWARDED_INTERSTITIAL send a start report; the callback
            // runs later. A successful response's data.challenge is Base64-decoded to UTF-8 text
            // and passed to Sentinel.Challenge. The returned token is then stored in pendingViews
            // for the finish report.
            Debug.Log ("ReportVideo Impression " + placementId);
            if (placements.ContainsKey (placementId)) {
                Dictionary<string, object> paramset = placements [placementId] as Dictionary<string, object>;
                if (paramset != null && paramset.ContainsKey(ADTYPE_KEY) ) {
                    string adtype = (string)paramset [ADTYPE_KEY];
                    if (adtype != null && adtype == REWARDED_INTERSTITIAL) {
                        ServerCommManager.ReportVideoImpressionStart (MODULE_NAME, placementId, (success, response) => {
                            Debug.Log ("ReportVideoImpressionStart " + success.ToString());
                            if (success && response.ContainsKey("data")) {
                                Dictionary<string, object> jsondata = response["data"] as Dictionary<string, object>;
                                if ( jsondata.ContainsKey("challenge") ) {
                                    string jsonchallenge = Encoding.UTF8.GetString (
                                        Convert.FromBase64String (jsondata ["challenge"] as string)
                                    );

                                    // Pass the challenge to Sentinel to retrieve the token.
                                    string token = Sentinel.Challenge (jsonchallenge);
                                    
                                    // The old pending view is dropped, so the Add below does not
                                    // throw on a duplicate key and the newest token wins.
                                    if (pendingViews.ContainsKey (placementId)) {
                                        // Remove pending view since we are now pending a new one.
                                        pendingViews.Remove(placementId);
                                    }
                                    
                                    var viewdata = new Dictionary<string, string>();
                                    viewdata.Add ("token", token);
                                    // The stored params' extra goes into the view data and also
                                    // replaces lastExtra.
                                    if (paramset.ContainsKey ("extra")) {
                                        viewdata.Add ("extra", paramset["extra"] as string);
                                        lastExtra = paramset["extra"] as string;
                                    }

                                    // Store a pending view by placement id so that when the ad finishes playing
                                    // we can look up the token and report viewing on the server.
                                    pendingViews.Add(placementId, viewdata);
                                }
                                
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Each raiser checks for subscribers before invoking the event. They are virtual, so
        /// subclasses can override them.
        /// </summary>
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
            Debug.Log ("On Ad Opening");
            if (AdOpening != null)
                AdOpening (this, e);
        }
        
        protected virtual void OnAdClosed (AdModuleEventArgs e)
        {
            // The user finished or closed out: report the finish once the start report's token is there.
            if (GetAdType (e.PlacementId) == REWARDED_INTERSTITIAL) {
                // GetAdType returns REWARDED_INTERSTITIAL only for a stored placement, so this
                // indexer finds the entry. Only the first entry of the "rewards" list is used for
                // the reward.
                Dictionary<string, object> paramset = placements [e.PlacementId] as Dictionary<string, object>;
                if (paramset.ContainsKey ("rewards")) {
                    var rewards = paramset ["rewards"] as List<object>;
                    // An empty rewards list starts no poll, so no finish report is sent and no
                    // reward is raised.
                    if (rewards.Count > 0) {
                        Dictionary<string, object> reward = rewards [0] as Dictionary<string, object>;
                        // The polling coroutine runs through AdManager.Instance's StartCoroutine.
                        AdManager.Instance.StartCoroutine (PollForImpressionToken(e.PlacementId, reward));
                    }
                }
            }
            // AdClosed is raised right away, before the poll ends, so subscribers see the close
            // before any reward event.
            if (AdClosed != null)
                AdClosed (this, e);
        }

        protected virtual IEnumerator PollForImpressionToken (string placementId, Dictionary<string, object> reward)
        {
            // Waits one second before each check and stops once a token is pending or after 30
            // waits, about 30 seconds. For example, a token stored 2.5 s after close is found
            // after the third wait.
            int counter = 0;

            // Poll for the ReportAdImpressionStart call to return before proceeding.
            // Time out after 30 seconds (1s per loop).
            do {
                counter++;
                yield return new WaitForSeconds (1.0f);
            } while (counter < 30 && !pendingViews.ContainsKey (placementId));
            
            // If no token arrived within the time limit, nothing is reported and no reward is
            // raised.
            if (pendingViews.ContainsKey (placementId)) {
                // The cast matches the Dictionary<string, string> that ReportVideoImpression
                // stores.
                Dictionary<string, string> viewdata = pendingViews [placementId] as Dictionary<string, string>;
                string token = viewdata ["token"];
                string extra = string.Empty;
                // The extra comes from the pending view's own value first, then lastExtra, and
                // otherwise stays empty.
                if (viewdata.ContainsKey ("extra")) {
                    extra = viewdata ["extra"];
                } else if (lastExtra != string.Empty) {
                    extra = lastExtra;
                }
                Debug.Log ("ReportVideoImpressionFinish " + placementId);
                // The callback clears lastExtra and the pending view whether or not the call
                // succeeded; the reward is raised only on success. Convert.ToInt32 turns a boxed
                // numeric quantity such as a long 5 into the int 5.
                ServerCommManager.ReportVideoImpressionFinish (MODULE_NAME, placementId, token, extra, (success, response) => {
                    // Clear server callback extras after the impression call, in case it starts another ad.
                    lastExtra = string.Empty;

                    // Clear Pending View
                    pendingViews.Remove(placementId);
                    
                    // Since the server took the call without a token error it should be safe to assume
                    // that the view was approved as viewable.
                    if ( success && AdRewardReceived != null ) {
                        AdRewardReceived (this, new AdRewardEventArgs (
                            placementId, 
                            reward ["type"] as string, 
                            Convert.ToInt32 (reward ["qty"])
                            ));
                    }                
                });
            }
            // Ends the coroutine after the finish report is sent, or after the wait times out.
            yield return null;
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

        protected virtual void OnAdRewardReceived (AdRewardEventArgs e)
        {
            if (AdRewardReceived != null)
                AdRewardReceived (this, e);
        }
        #endregion
    }
}
