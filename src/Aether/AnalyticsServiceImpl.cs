/*
 * Implements the analytics service on Android by forwarding calls to the native SDK's "analytics"
 * service through Unity's Java interop. The constructor starts a session with two API keys read
 * from AetherSDKIntegration's static fields, so those fields must be set before the plugin loader
 * creates this service. Event parameters are converted into a java.util.HashMap for the native
 * call. Native callbacks addressed to this service are ignored.
 */
using System;
using System.Collections.Generic;

namespace Aether
{
    [AetherServicePlugin("analytics")]
    public class AnalyticsServiceImpl : AnalyticsService, AetherService
    {
        public AnalyticsServiceImpl() {
            aethersdk_analytics_initialize();
        }

        /// <summary>
        /// The bits are passed through unchanged as a Java int.
        /// </summary>
        public void SetLogEventFilter(int bits) {
            aethersdk_analytics_setlogeventfilter(bits);
        }

        public void LogEvent(string eventName) {
            aethersdk_analytics_logevent(eventName);
        }

        public void LogEvent(string eventName, Dictionary<string, object> eventParams) {
            // Parameters are serialised to JSON here and parsed back in the helper before
            // conversion. Only values that are still strings after that round trip reach the
            // native side, e.g. {"level":"3","score":42} sends only level.
            aethersdk_analytics_logevent(eventName, AetherJSON.Json.Serialize(eventParams));
        }

        public void SetCustomerID(string cid) {
            aethersdk_analytics_setcustomerid(cid);
        }

        /// <summary>
        /// Analytics expects no callbacks, so every dispatched message is dropped.
        /// </summary>
        public void messageDispatch(string method, string[] args) {
        }

        /// <summary>
        /// Builds the map through raw JNI calls to HashMap.put, looking up the method id once and
        /// reusing one shared argument array. Each key and value is wrapped as a Java string and
        /// released after its put, while the map keeps its own references. The caller receives the
        /// map itself.
        /// </summary>
        private static UnityEngine.AndroidJavaObject CreateJavaMapFromDictionary(IDictionary<string, object> parameters)
        {
            UnityEngine.AndroidJavaObject parameterMap = new UnityEngine.AndroidJavaObject("java.util.HashMap");
            IntPtr method_Put = UnityEngine.AndroidJNIHelper.GetMethodID(parameterMap.GetRawClass(), "put",
                                                                         "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            object[] args = new object[2];
            // only string values are passed on, as java.lang.String objects
            foreach (KeyValuePair<string, object> kvp in parameters)
            {
                if (!(kvp.Value is string))
                    continue;

                using (UnityEngine.AndroidJavaObject k = new UnityEngine.AndroidJavaObject("java.lang.String", kvp.Key))
                using (UnityEngine.AndroidJavaObject v = new UnityEngine.AndroidJavaObject("java.lang.String", kvp.Value))
                {
                    args[0] = k;
                    args[1] = v;

                    UnityEngine.AndroidJNI.CallObjectMethod(parameterMap.GetRawObject(), method_Put,
                                                            UnityEngine.AndroidJNIHelper.CreateJNIArgArray(args));
                }
            }

            return parameterMap;
        }


        private static void aethersdk_analytics_initialize() {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject service = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "analytics");
            Dictionary<string, object> args = new Dictionary<string, object>();
            // These statics are filled by AetherSDKIntegration.Start before SDK.Init runs.
            args.Add("flurry", AetherSDKIntegration.S_ANDROID_FLURRY_APIKEY);
            args.Add("appsflyer", AetherSDKIntegration.S_ANDROID_APPSFLYER_APIKEY);
            UnityEngine.AndroidJavaObject apiKeys = CreateJavaMapFromDictionary(args);
            service.Call("startSession", apiKeys);
        }

        private static void aethersdk_analytics_setlogeventfilter(int bits) {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject service = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "analytics");
            service.Call("setLogEventFilter", bits);

        }

        private static void aethersdk_analytics_logevent(string eventName) {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject service = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "analytics");
            service.Call("logEvent", eventName);
        }

        private static void aethersdk_analytics_logevent(string eventName, string eventParams) {
            // The JSON text that LogEvent produced is parsed back into a dictionary before it
            // becomes a Java map.
            Dictionary<string, object> dict = Aether.AetherJSON.Json.Deserialize(eventParams) as Dictionary<string, object>;
            UnityEngine.AndroidJavaObject ep = CreateJavaMapFromDictionary(dict);
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject service = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "analytics");
            service.Call("logEvent", eventName, ep);
        }

        private static void aethersdk_analytics_setcustomerid(string cid) {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject service = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "analytics");
            service.Call("setCustomerID", cid);
        }
    }
}
