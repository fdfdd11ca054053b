// Stand-in for com.dorvivo.aethersdkbridgeandroid.AetherSDKBridge, the Java half of the Unity
// bridge: it remembers which GameObject receives the SDK's callbacks and turns JSON text into a
// JSON object for the SDK.
using System.Collections.Generic;

namespace AetherNative
{
	public static class AetherSDKBridge
	{
		/// <summary>The GameObject the listeners send their callbacks to.</summary>
		public static string GameObjectName { get; private set; }

		public static void setGameObjectName(string name) => GameObjectName = name;

		/// <summary>The JSON object's members; null for null text or text that is not a JSON object.</summary>
		public static Dictionary<string, object> stringToJSONObject(string json) => MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
	}
}
