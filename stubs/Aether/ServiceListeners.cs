// Stand-ins for the bridge's listener classes com.dorvivo.aethersdkbridgeandroid.AuthServiceListener
// and MediationServiceListener: the SDK's services call them, and they hand each callback to the game
// as UnitySendMessage(<the bridge's GameObject>, "dispatch", "svc://method#a|b"), null written "nil".
using System.Linq;
using UnityEngine;

namespace AetherNative
{
	public abstract class ServiceListener
	{
		readonly string service;

		protected ServiceListener(string service) { this.service = service; }

		protected void Send(string method, params object[] args) =>
			AndroidJava.UnitySendMessage(AetherSDKBridge.GameObjectName, "dispatch",
				service + "://" + method + "#" + string.Join("|", args.Select(a => a ?? "nil")));
	}

	public sealed class AuthServiceListener : ServiceListener
	{
		public AuthServiceListener() : base("auth") { }

		public void onAuthenticated(string accountJson) => Send("onAuthenticated", accountJson);
		public void onAuthenticationFailed(int status, long errorCode, string refId, string msg) => Send("onAuthenticationFailed", status, errorCode, refId, msg);
		public void onLinkIdentity() => Send("onLinkIdentity");
		public void onLinkIdentityFailed(int status, long errorCode, string refId, string msg) => Send("onLinkIdentityFailed", status, errorCode, refId, msg);
	}

	/// <summary>Its callbacks come from the ad networks, of which the device here has none.</summary>
	public sealed class MediationServiceListener : ServiceListener
	{
		public MediationServiceListener() : base("mediation") { }
	}
}
