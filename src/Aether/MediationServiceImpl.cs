/*
 * Bridges a Java mediation service to Unity on Android in both directions. The constructor
 * registers a Java listener object with the service. Outgoing calls (preload, start, stop,
 * suppress) serialize optional data to a JSON string, and a Java helper turns that string into a
 * Java JSON object before the service method runs. Incoming callbacks reach messageDispatch as a
 * method name plus a positional string array. messageDispatch parses those strings into event
 * argument objects and raises the matching C# event, but only when the event has subscribers.
 * MediationErrorEventArgs, RewardItem and MediationEventArgs carry these payloads through get-only
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace Aether {
	[AetherServicePlugin("mediation")]
	public class MediationServiceImpl: MediationService, AetherService {
		/// <summary>
		/// The listener is registered while the object is being constructed, before any handler can
		/// subscribe. A callback that arrives in that window is dropped, because each dispatch case
		/// checks the event for null first.
		/// </summary>
		public MediationServiceImpl() {
			//Hook
			aethersdk_med_initialize();
		}

		public event EventHandler<NetErrorEventArgs> DidFailToInit;
		public event EventHandler<MediationEventArgs> DidPreload;
		public event EventHandler<MediationErrorEventArgs> DidFailToPreload;
		public event EventHandler<MediationEventArgs> DidChangeAvailability;
		public event EventHandler<MediationEventArgs> DidStart;
		public event EventHandler<MediationErrorEventArgs> DidFailToStart;
		public event EventHandler<MediationEventArgs> DidClick;
		public event EventHandler<MediationEventArgs> DidStop;
		public event EventHandler<MediationEventArgs> DidConfirmReward;
		public event EventHandler<MediationErrorEventArgs> DidFailReward;


		/// <summary>
		/// A null optData is forwarded as a null string, not as an empty JSON object.
		/// </summary>
		public void PreloadEvent(string PlacementId, Dictionary<string,object> optData) {
			string aData = null;
			if(optData != null) {
				aData = AetherJSON.Json.Serialize(optData);
			}

			aethersdk_med_preloadevent(PlacementId, aData);
		}

		public void StartEvent(string PlacementId, Dictionary<string,object> optData) {
			string aData = null;
			if(optData != null) {
				aData = AetherJSON.Json.Serialize(optData);
			}

			aethersdk_med_startevent (PlacementId, aData);
		}

		public void SuppressEvents(bool active) {
			 aethersdk_med_suppressevents (active);
		}

		public void StopEvent(string PlacementId) {
			aethersdk_med_stopevent (PlacementId);
		}

		/// <summary>
		/// Each case reads args by position, and that layout differs per method. Int32.Parse and
		/// Int64.Parse throw FormatException on non-numeric text, and a short array throws
		/// IndexOutOfRangeException. An unrecognised method name matches no case and is silently
		/// ignored.
		/// </summary>
		public void messageDispatch(string method, string[] args) {
			Debug.Log("[Dispatch: MEDIATION]["+method+"]["+ string.Join("|", args) +"]");
			switch (method) {
				case "didFailToInit":
				if (this.DidFailToInit != null){
					// The layout is args[0] status, args[1] error code (64-bit), args[2] reference
					// id and args[3] message, following the base constructor's parameter order.
					NetErrorEventArgs netErr = new NetErrorEventArgs(
						Int32.Parse(args[0]),
						(long)Int64.Parse(args[1]),
						args[2],
						args[3]
						);

					this.DidFailToInit (this, netErr);
				}
				break;

				case "didPreload":
				if (this.DidPreload != null) {
					// args[1] must be a JSON object string. Anything else makes the "as" cast
					// yield null, so handlers can receive a null Data.
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					MediationEventArgs med = new MediationEventArgs (args[0], reqData);

					this.DidPreload (this, med);
				}
				break;

				case "didChangeAvailability":
				if (this.DidChangeAvailability != null) {
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					// Only the exact string "1" counts as available; "0", "true" or an empty
					// string all give false.
					bool availability = (args[2] == "1");
					MediationEventArgs med = new MediationEventArgs (args[0], reqData, availability);

					this.DidChangeAvailability (this, med);
				}
				break;

				case "didFailToPreload":
				if (this.DidFailToPreload != null) {
					// This is the didFailToInit layout shifted by one position, with args[0] now
					// holding the placement id.
					MediationErrorEventArgs mediErr = new MediationErrorEventArgs(
						args[0],
						Int32.Parse(args[1]),
						(long)Int64.Parse(args[2]),
						args[3],
						args[4]
						);
					this.DidFailToPreload (this, mediErr);
				}
				break;

				case "didFailToStart":
				if (this.DidFailToStart != null) {
					MediationErrorEventArgs mediErr = new MediationErrorEventArgs(
						args[0],
						Int32.Parse(args[1]),
						(long)Int64.Parse(args[2]),
						args[3],
						args[4]
					);
					
					this.DidFailToStart (this, mediErr);
				}
				break;

				case "didStart":
				if (this.DidStart != null) {
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					MediationEventArgs med = new MediationEventArgs(args[0], reqData);

					this.DidStart (this, med);
				}
				break;

				case "didClick":
				if (this.DidClick != null) {
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					MediationEventArgs med = new MediationEventArgs (args[0], reqData);
					
					this.DidClick (this, med);
				}
				break;

				case "didStop":
				if (this.DidStop != null) {
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					MediationEventArgs med = new MediationEventArgs (args[0], reqData);

					this.DidStop (this, med);
				}

				break;

				case "didConfirmReward":
				if (this.DidConfirmReward != null) {
					Dictionary<string, object> reqData = AetherJSON.Json.Deserialize(args[1]) as Dictionary<string, object>;
					// args[2] is a JSON array of reward objects. For example,
					// [{"type":"coins","qty":50}, 7] yields a single RewardItem("coins", 50),
					// because the non-object entry 7 fails the dictionary cast and is skipped. A
					// reward object without a "type" or "qty" key throws KeyNotFoundException.
					List<object> rData = AetherJSON.Json.Deserialize(args[2]) as List<object>;
					List<RewardItem> rewards = new List<RewardItem>();

					foreach (var value in rData) {
						var pItem = value as Dictionary<string, object>;
						if(pItem != null) {
							// Convert.ToInt32 accepts whichever boxed numeric type the JSON parser
							// produced. A direct (int) unbox would only succeed if the boxed value
							// were exactly an Int32.
							RewardItem item = new RewardItem((string)pItem["type"], Convert.ToInt32(pItem["qty"]));
							rewards.Add(item);
						}
					}

					MediationEventArgs med = new MediationEventArgs (args[0], reqData, rewards);
					
					this.DidConfirmReward (this, med);
				}
				break;

				case "didFailReward":
				if (this.DidFailReward != null) {
					MediationErrorEventArgs mediErr = new MediationErrorEventArgs(
						args[0],
						Int32.Parse(args[1]),
						(long)Int64.Parse(args[2]),
						args[3],
						args[4]
					);
					
					this.DidFailReward (this, mediErr);
				}
				break;
			}
		}

		/// <summary>
		/// This is the Java listener created in aethersdk_med_initialize and handed to the
		/// service's registerListener.
		/// </summary>
		AndroidJavaObject mListener;
		void aethersdk_med_initialize() {
			mListener = new AndroidJavaObject("com/dorvivo/aethersdkbridgeandroid/MediationServiceListener");
			//Register listener
			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "mediation");
			obj.Call("registerListener", this.mListener); 
		}
		
		/// <summary>
		/// The Java mediation service is fetched again through getService on each call rather than
		/// cached. The bridge helper converts the optional JSON string into the Java JSON object
		/// that preloadEvent takes.
		/// </summary>
		void aethersdk_med_preloadevent(string placementId, string optData) {
			AndroidJavaClass jb = new AndroidJavaClass("com/dorvivo/aethersdkbridgeandroid/AetherSDKBridge");
			AndroidJavaObject jo = jb.CallStatic<AndroidJavaObject>("stringToJSONObject", optData);

			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "mediation");
			obj.Call("preloadEvent", placementId, jo); 
		}
		
		/// <summary>
		/// This follows the same conversion path as the preload call but invokes startEvent.
		/// </summary>
		void aethersdk_med_startevent(string placementId, string optData) {
			AndroidJavaClass jb = new AndroidJavaClass("com/dorvivo/aethersdkbridgeandroid/AetherSDKBridge");
			AndroidJavaObject jo = jb.CallStatic<AndroidJavaObject>("stringToJSONObject", optData);

			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "mediation");
			obj.Call("startEvent", placementId, jo); 
		}
		
		/// <summary>
		/// The flag is passed straight to the Java service's suppressEvents.
		/// </summary>
		void aethersdk_med_suppressevents(bool active) {
			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "mediation");
			obj.Call("suppressEvents", active); 
		}

		/// <summary>
		/// This call sends only the placement id; no extra data is sent.
		/// </summary>
		void aethersdk_med_stopevent(string placementId) {
			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "mediation");
			obj.Call("stopEvent", placementId); 
		}

	}


	/// <summary>
	/// This type adds a placement id to the network error fields. Its constructor's argument order
	/// matches the positional layout that messageDispatch reads for the preload, start and reward
	/// failures.
	/// </summary>
	public class MediationErrorEventArgs: NetErrorEventArgs {
		private string placementId;

		public MediationErrorEventArgs(string PlacementID, int Status, long ErrCode, string RefId, string Msg): base(Status, ErrCode, RefId, Msg){
			this.placementId = PlacementID;
		}

		public string PlacementId {
			get {
				return this.placementId;
			}
		}
	}




	/// <summary>
	/// A single reward entry holding a type name and a quantity, both fixed at construction.
	/// </summary>
	public class RewardItem {
		private string rewardType;
		private int rewardQty;

		public RewardItem(string type, int qty) {
			this.rewardType = type;
			this.rewardQty = qty;
		}

		public string RewardType {
			get {
				return this.rewardType;
			}
		}

		public int RewardQty {
			get {
				return this.rewardQty;
			}
		}
	}



	/// <summary>
	/// Availability defaults to true in every constructor except the one taking an explicit bool,
	/// which only didChangeAvailability uses. Rewards defaults to a new empty list unless a list is
	/// supplied.
	/// </summary>
	public class MediationEventArgs: System.EventArgs {
		private string placementId;
		private Dictionary<string, object> data;
		private List<RewardItem> rewards;
		private bool available;

		public MediationEventArgs(string placementId, Dictionary<string, object> data, bool available) {
			this.placementId = placementId;
			this.available = available;
			this.data = data;
			this.rewards = new List<RewardItem>();
		}

		public MediationEventArgs(string placementId, Dictionary<string, object> data) {
			this.placementId = placementId;
			this.available = true;
			this.data = data;
			this.rewards = new List<RewardItem>();
		}

		public MediationEventArgs(string placementId, Dictionary<string, object> data, List<RewardItem> rewards) {
			this.placementId = placementId;
			this.available = true;
			this.data = data;
			this.rewards = rewards;
		}

		public string PlacementId {
			get {
				return this.placementId;
			}
		}

		public Dictionary<string, object> Data {
			get {
				return this.data;
			}
		}


		/// <summary>
		/// AsReadOnly stops handlers from adding or removing entries. However, a list passed to the
		/// rewards constructor is still shared with whoever supplied it.
		/// </summary>
		public IList<RewardItem> Rewards {
			get {
				return this.rewards.AsReadOnly();
			}
		}

		public bool Availability {
			get {
				return this.available;
			}
		}
	}


}
