// Stand-in for the Aether SDK's locale service (AetherSDK.getService("locale")): the device's locale
// setting, written as Java writes a Locale ("en_US").
namespace AetherNative
{
	public sealed class NativeLocaleService
	{
		public string Locale { get; set; } = "en_US";

		public string getCurrentLocale() => Locale;
	}
}
