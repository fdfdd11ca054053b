/*
 * Returns the current locale by asking the Java-side locale service, looked up through a static
 * getService call on every request, for getCurrentLocale; messageDispatch ignores every incoming
 * message.
 */
using UnityEngine;
using Facebook.Unity;

namespace Aether {
	[AetherServicePlugin("locale")]
	public class LocaleServiceImpl: LocaleService, AetherService {
		public LocaleServiceImpl() {}

		string aethersdk_locale_getcurrentlocale() {
			AndroidJavaClass jc = new AndroidJavaClass("com/dorvivo/aether/AetherSDK");
			AndroidJavaObject obj = jc.CallStatic<AndroidJavaObject>("getService", "locale");
			string jn = obj.Call<string>("getCurrentLocale");
			return jn;
		}

		public string getCurrentLocale() {
			return aethersdk_locale_getcurrentlocale();
		}



		public void messageDispatch(string method, string[] args) {}

	}
}
