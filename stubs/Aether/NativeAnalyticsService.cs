// Stand-in for the Aether SDK's analytics service (AetherSDK.getService("analytics")): it records the
// sessions started (with their API keys) and the events logged, and logs them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AetherNative
{
	public sealed class NativeAnalyticsService
	{
		public readonly List<Dictionary<string, string>> Sessions = new List<Dictionary<string, string>>();
		public readonly List<(string Name, Dictionary<string, string> Params)> Events = new List<(string, Dictionary<string, string>)>();
		public int LogEventFilter { get; private set; }
		public string CustomerID { get; private set; }

		public void startSession(JavaHashMap apiKeys)
		{
			Sessions.Add(Strings(apiKeys));
			Debug.Log("[Aether native] analytics session started with " + Text(Sessions.Last()));
		}

		public void setLogEventFilter(int bits) => LogEventFilter = bits;
		public void setCustomerID(string cid) => CustomerID = cid;

		public void logEvent(string name) => logEvent(name, null);
		public void logEvent(string name, JavaHashMap parameters)
		{
			Events.Add((name, Strings(parameters)));
			Debug.Log("[Aether native] analytics event " + name + " " + Text(Events.Last().Params));
		}

		static Dictionary<string, string> Strings(JavaHashMap map) =>
			map == null ? new Dictionary<string, string>() : map.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value?.ToString());

		static string Text(Dictionary<string, string> map) => "{" + string.Join(", ", map.Select(kv => kv.Key + "=" + kv.Value)) + "}";
	}
}
