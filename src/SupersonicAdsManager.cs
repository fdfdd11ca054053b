/*
 * Starts the Supersonic agent and drives rewarded video from one scene object: Start stores it
 * statically and starts the agent, Initialize begins rewarded video with the serialized app key
 * and a player id, and while enabled the SDK's events are handled, showing a video once one is
 * available.
 */
using UnityEngine;
using System.Collections;
using Ralmero;
using Ralmero.Localization;

public class SupersonicAdsManager : MonoBehaviour
{
	
	/// <summary>
	/// App key handed to initRewardedVideo; empty unless set in the Inspector.
	/// </summary>
	[SerializeField]
	private string SupersonicAppKey = string.Empty;
	
	/// <summary>
	/// Set only in Start and read by the static Initialize, so calling Initialize before Start runs
	/// finds it null.
	/// </summary>
	private static SupersonicAdsManager instance = null;

	// Use this for initialization
	void Start ()
	{
		instance = this;
		Supersonic.Agent.start();	
	}
	
	public static void Initialize(string playerId)
	{
		Supersonic.Agent.initRewardedVideo(instance.SupersonicAppKey, playerId);
	}
	
	void OnApplicationPause(bool isPaused)
	{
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
    /// Adds eight handlers; OnDisable removes the same eight, so each enable and disable pair
    /// leaves the SDK events as they were.
    /// </summary>
    void OnEnable()
    {
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
    }

    void OnDisable()
    {
		SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
		SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
    }
	
	private void RewardedVideoInitSuccessEvent() {
		Debug.Log("Rewarded Video Initialized");
	}

	private void RewardedVideoInitFailEvent(SupersonicError error){	
		Debug.Log("Rewarded Video NOT Initialized");
		Debug.Log(error.getDescription());
	}

	private void RewardedVideoAdOpenedEvent() {
	}
	
	private void RewardedVideoAdClosedEvent() {
	}
	
	/// <summary>
	/// Shows a video at the Home_Screen placement each time availability turns true.
	/// </summary>
	private void VideoAvailabilityChangedEvent(bool available){
		if(available) {
			Supersonic.Agent.showRewardedVideo("Home_Screen");
		}
	}
	
	private void VideoStartEvent(){
	}
	
	private void VideoEndEvent(){
	}
	
	/// <summary>
	/// Queues a localized popup for any reward; the placement's name and amount are not read.
	/// </summary>
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement placement) {
		//send the user his reward...
		PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("AD_REWARD_TO_MAIL"), string.Empty, PopupController.PopupActionEnum.Queue, null);
	}	
}
