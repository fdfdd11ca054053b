// Stand-in for the Aether SDK's ad mediation service (AetherSDK.getService("mediation")): the device
// has no ad networks, so it records each call (placement and its JSON object data) and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace AetherNative
{
	public sealed class NativeMediationService
	{
		public sealed record MediationCall(string Method, string PlacementId, object Data);

		readonly List<MediationServiceListener> listeners = new List<MediationServiceListener>();
		public readonly List<MediationCall> Calls = new List<MediationCall>();

		public void registerListener(MediationServiceListener listener) { lock (listeners) listeners.Add(listener); }

		public void preloadEvent(string placementId, Dictionary<string, object> data) => Record("preloadEvent", placementId, data);
		public void startEvent(string placementId, Dictionary<string, object> data) => Record("startEvent", placementId, data);
		public void suppressEvents(bool active) => Record("suppressEvents", null, active);
		public void stopEvent(string placementId) => Record("stopEvent", placementId, null);

		void Record(string method, string placementId, object data)
		{
			Calls.Add(new MediationCall(method, placementId, data));
			Debug.Log("[Aether native] mediation " + method + " " + placementId + " " + MiniJSON.Json.Serialize(data));
		}
	}
}
