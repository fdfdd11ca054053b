/*
 * Runs the SDK as a single persistent Unity object that finds the service plugins and routes
 * native callbacks to them. Init creates that object once and tells the native bridge its name.
 * The component's Start then loads every class marked AetherServicePlugin and raises
 * OnSDKInitialized. Messages from native code arrive in dispatch as text, are split into service,
 * method and arguments, and go to the matching service's messageDispatch.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Aether
{
    public class SDK : MonoBehaviour
    {
        private static SDK instance;
        private static object lockObj = new object();
        private static GameObject aetherSDKObj = null;

        private Dictionary<string, AetherService> mServices = new Dictionary<string, AetherService>();

        private static void aethersdk_setGameObject(string gameObjectName) {
            AndroidJavaClass sdkBridgeClass = new AndroidJavaClass("com.dorvivo.aethersdkbridgeandroid.AetherSDKBridge");
            sdkBridgeClass.CallStatic("setGameObjectName", gameObjectName);
        }

        public static event Action OnSDKInitialized;

        public static void Init()
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock, so concurrent callers create only one object.
                    if (instance == null)
                    {
                        aetherSDKObj = new GameObject();
                        GameObject.DontDestroyOnLoad(aetherSDKObj);
                        instance = aetherSDKObj.AddComponent<SDK>();
                        aetherSDKObj.name = "AetherSDK";
                        // The bridge receives "AetherSDK", the name set just above, so native
                        // messages can be addressed to this object.
                        SDK.aethersdk_setGameObject(aetherSDKObj.name);
                    }
                }
            }
        }

        public static AetherService getService(string serviceName) {
            // Returns null before Init, and until Start has loaded the plugins every name also
            // gives null.
            if (instance == null) {
                return null;
            }

            return instance._getService(serviceName);
        }

        public void Start()
        {
            loadServicePlugins();

            // Dispatch that the SDK has completed initialization.
            if (OnSDKInitialized != null) { OnSDKInitialized(); }
        }

        public void dispatch(string message)
        {
            string pattern = @"([a-zA-Z0-9]+):\/\/([a-zA-Z0-9]+)#(.*)";
            Match match = Regex.Match(message, pattern);
            if (match.Groups.Count == 4)
            {
                string serviceName = match.Groups[1].Value;
                string method = match.Groups[2].Value;
                string[] argc = match.Groups[3].Value.Split('|');

                AetherService svc = _getService(serviceName);
                if (svc != null) { svc.messageDispatch(method, argc); }
            }
        }

        public AetherService _getService(string serviceName) {
            if (mServices.ContainsKey(serviceName)) { return mServices[serviceName]; }
            return null;
        }

        private void loadServicePlugins() {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly assembly in assemblies) {
                foreach (Type type in assembly.GetTypes())
                {
                    object[] attributes = type.GetCustomAttributes(typeof(AetherServicePlugin), true);
                    if (attributes.Length > 0)
                    {
                        // Only the first attribute's id is used, and Dictionary.Add throws if two
                        // plugins share an id. Creating the instance runs the service constructor,
                        // which starts its native side.
                        AetherServicePlugin asp = ((AetherServicePlugin)attributes[0]);
                        AetherService service = (Activator.CreateInstance(type) as AetherService);
                        if (service != null)
                        {
                            mServices.Add(asp.id, service);
                        }
                    }
                }
            }
        }
    }
}
