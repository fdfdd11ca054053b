/*
 * Holds a lazily created singleton whose constructor fetches an Android bridge object through a
 * static getInstance call on a Java class; the two setters pass the Chartboost app id and
 * signature straight to that bridge.
 */
using System;
using UnityEngine;

/// <summary>
/// Class for setting Chartboost paramters
/// </summary>
public class ChartboostConfig
{
		private static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";
		private static ChartboostConfig mInstance ;
		private static AndroidJavaObject _androidBridge = null;

		public static ChartboostConfig Instance {
				get {
						if (mInstance == null) {
								mInstance = new ChartboostConfig ();
						}
						return mInstance; 
				}
		}

		/// <summary>
		/// Each new instance overwrites the shared static bridge.
		/// </summary>
		public ChartboostConfig ()
		{
				using (AndroidJavaClass cls = new AndroidJavaClass (AndroidBridge)) {
						_androidBridge = cls.CallStatic<AndroidJavaObject> ("getInstance");
				}
		}

		public void setAppId (String appId)
		{
				_androidBridge.Call ("setChartboostAppId", appId); 
		}

		public void setAppSignature (String appSignature)
		{
				_androidBridge.Call ("setChartboostAppSignature", appSignature);
		}

}
