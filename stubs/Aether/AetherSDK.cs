// Stand-in for com.dorvivo.aether.AetherSDK, the native SDK's entry class: getService(name) gives the
// device's service objects "auth", "analytics", "locale" and "mediation".
namespace AetherNative
{
	public static class AetherSDK
	{
		public static NativeAuthService Auth { get; private set; }
		public static NativeAnalyticsService Analytics { get; private set; }
		public static NativeLocaleService Locale { get; private set; }
		public static NativeMediationService Mediation { get; private set; }

		static AetherSDK() => Reset();

		/// <summary>A fresh device: new services with empty records and no listeners (between tests).</summary>
		public static void Reset()
		{
			Auth = new NativeAuthService();
			Analytics = new NativeAnalyticsService();
			Locale = new NativeLocaleService();
			Mediation = new NativeMediationService();
		}

		public static object getService(string name)
		{
			switch (name)
			{
				case "auth": return Auth;
				case "analytics": return Analytics;
				case "locale": return Locale;
				case "mediation": return Mediation;
				default: return null;
			}
		}
	}
}
