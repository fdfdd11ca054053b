using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavoLio
{
    /// <summary>
    /// No op ad module, does nothing.
    /// </summary>
    public class NoOpAdModule : AdModule
    {
        /// <summary>
        /// The module name.
        /// </summary>
        public static string MODULE_NAME = "noop";

        #region IAdModule implementation
        
        /// <summary>
        /// Occurs when ad loaded.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdLoaded = delegate {};
    
        /// <summary>
        /// Occurs when ad failed to load.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdFailedToLoad = delegate {};
    
        /// <summary>
        /// Occurs when ad opening.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdOpening = delegate {};
    
        /// <summary>
        /// Occurs when ad closed.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdClosed = delegate {};
    
        /// <summary>
        /// Occurs when ad leaving the application.
        /// </summary>
        public event EventHandler<AdModuleEventArgs> AdLeavingApplication = delegate {};
    
        /// <summary>
        /// Occurs when ad availability changed.
        /// </summary>
        public event EventHandler<AdAvailabilityEventArgs> AdAvailabilityChanged = delegate {};

        /// <summary>
        /// Every event here starts with an empty handler, so none of them is ever null and raising
        /// needs no subscribers.
        /// </summary>
        public event EventHandler<AdRewardEventArgs> AdRewardReceived = delegate {};

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName {
            get {
                // This reads the static field on each call, so changing MODULE_NAME changes what
                // every instance reports.
                return MODULE_NAME;
            }
        }
        
        /// <summary>
        /// Initialize the specified param.
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void Initialize (Dictionary<string, object> param)
        {
            // No credentials are needed; param is never read and may be null.
            Debug.Log ("Initializing NOOP Module");
            // Nothing to do
        }

        /// <summary>
        /// Requests an ad for the placementId; always reports a load failure since ads are disabled.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        /// <param name="adunitId">Adunit identifier.</param>
        public void RequestAd (string placementId, string adunitId)
        {
            // The param is ignored by the overload below, so null is passed.
            RequestAd (placementId, adunitId, null);
        }
        
        /// <summary>
        /// Requests an ad for the placementId; always reports a load failure since ads are disabled.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        /// <param name="adunitId">Adunit identifier.</param>
        /// <param name="param">Parameter.</param>
        public void RequestAd (string placementId, string adunitId, Dictionary<string, object> param)
        {
            // Report failure.
            if (AdFailedToLoad != null) {
                // The failure is raised synchronously, so AdFailedToLoad handlers run before
                // RequestAd returns. A handler that requests again on failure re-enters here
                // without end.
                AdFailedToLoad (this, new AdModuleEventArgs ("Ads Disabled", placementId));
            }
        }
        
        /// <summary>
        /// Determines whether ad is ready for the specified placementId.
        /// </summary>
        /// <returns><c>true</c> if this instance is ad ready the specified placementId; otherwise, <c>false</c>.</returns>
        /// <param name="placementId">Placement identifier.</param>
        public bool IsAdReady (string placementId)
        {
            // An ad is never ready, so callers that check IsAdReady first never reach ShowAd,
            // which does nothing anyway.
            return false;
        }
        
        /// <summary>
        /// Shows the ad.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        public void ShowAd (string placementId)
        {
        }
        
        /// <summary>
        /// Hides the ad.
        /// </summary>
        /// <param name="placementId">Placement identifier.</param>
        public void HideAd (string placementId)
        {
        }
        
        public void Cleanup ()
        {
        }
        
        // Unimplemented Methods
        
        public void OnStart ()
        {
        }
        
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
    }
}
