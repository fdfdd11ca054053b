// Installs the stand-ins for the Aether native SDK and its Unity bridge (the Java classes the game
// names) with the Android bridge stand-in when the Stubs assembly loads, so neither the host nor the
// tests have to remember it.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace AetherNative
{
	static class Registration
	{
#pragma warning disable CA2255 // a module initializer is the point here: it runs before any Java class is looked up
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Install()
		{
			AndroidJava.Register("com.dorvivo.aethersdkbridgeandroid.AetherSDKBridge", typeof(AetherSDKBridge));
			AndroidJava.Register("com.dorvivo.aethersdkbridgeandroid.AuthServiceListener", typeof(AuthServiceListener));
			AndroidJava.Register("com.dorvivo.aethersdkbridgeandroid.MediationServiceListener", typeof(MediationServiceListener));
			AndroidJava.Register("com.dorvivo.aether.AetherSDK", typeof(AetherSDK));
		}
	}
}
