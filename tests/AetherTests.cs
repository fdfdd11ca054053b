using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Aether;
using AetherNative;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AetherTests : SceneTest
	{
		public AetherTests()
		{
			// A fresh device, and no OnSDKInitialized handlers left over from an earlier test's
			// (destroyed) AetherSDKIntegration: the event is static and keeps them.
			AetherSDK.Reset();
			typeof(SDK).GetField("OnSDKInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>The boot scene's object, run until the SDK has started (its Start is on frame 2).</summary>
		static void StartSdk(string apiKey = "", string secret = "")
		{
			BootScene.AddAetherSDKIntegration(apiKey, secret);
			Engine.RunFrames(2);
		}

		static string Log(Action run)
		{
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { run(); } finally { Console.SetOut(console); }
			return log.ToString();
		}

		[Fact]
		public void SdkStartLoadsEveryServiceAndRaisesInitialized_AgainAfterAReset()
		{
			int initialized = 0;
			// The event is static, so this counter survives Engine.Reset and sees both starts,
			// while a new SDK component is expected after the reset.
			SDK.OnSDKInitialized += () => initialized++;
			StartSdk();
			SDK first = GameObject.Find("AetherSDK").GetComponent<SDK>();

			Engine.Reset();
			StartSdk();

			Assert.NotSame(first, GameObject.Find("AetherSDK").GetComponent<SDK>());
			Assert.Equal(2, initialized);
			Assert.Equal("AetherSDK", AetherSDKBridge.GameObjectName);
			Assert.IsAssignableFrom<AuthService>(SDK.getService("auth"));
			Assert.IsAssignableFrom<AnalyticsService>(SDK.getService("analytics"));
			Assert.IsAssignableFrom<LocaleService>(SDK.getService("locale"));
			Assert.IsAssignableFrom<MediationService>(SDK.getService("mediation"));
		}

		[Fact]
		public void SignInWithKeyAndSecretSetsTheEndpointAndAuthenticatesOnce()
		{
			string log = Log(() => { StartSdk("key", "secret"); Engine.RunFor(10); });

			Assert.Equal("https://api.aether.example/", AetherSDK.Auth.Endpoint);
			var sent = Assert.Single(AetherSDK.Auth.Authentications);
			// Exactly one authentication is expected in ten seconds, asking for the mediation
			// service alone and with no identity.
			Assert.Equal(("key", "secret", "mediation", null), (sent.ApiKey, sent.Secret, string.Join(",", sent.Services), sent.Identity));
			Assert.Contains("[AetherSDK][Info] Authetnicated", log);
		}

		[Fact]
		public void SignInWithoutKeyFailsAndRetriesAfter1Then2Then4Seconds()
		{
			StartSdk();
			Engine.RunFor(10);

			float[] at = AetherSDK.Auth.Authentications.Select(a => a.Time).ToArray();
			// Zip pairs each attempt time with the next, giving the gaps; attempts at, for
			// instance, 1, 2, 4 and 8 seconds give gaps of 1, 2 and 4. Three gaps means exactly
			// four attempts must fall in the ten seconds.
			Assert.Equal(new[] { 1.0, 2.0, 4.0 }, at.Zip(at.Skip(1), (a, b) => Math.Round(b - a, 1)));
		}

		[Fact]
		public void NativeMessagesRaiseTheirServicesEvents()
		{
			StartSdk("key", "secret");
			MediationEventArgs reward = null;
			NetErrorEventArgs failed = null;
			((MediationService)SDK.getService("mediation")).DidConfirmReward += (s, e) => reward = e;
			((AuthService)SDK.getService("auth")).OnAuthenticationFailed += (s, e) => failed = e;

			// Fields after the # are split on |; here a placement, a JSON data object and a JSON
			// reward list.
			AndroidJava.UnitySendMessage("AetherSDK", "dispatch", "mediation://didConfirmReward#rv1|{\"adunit\":\"u1\"}|[{\"type\":\"coins\",\"qty\":50}]");
			AndroidJava.UnitySendMessage("AetherSDK", "dispatch", "auth://onAuthenticationFailed#503|7|ref-9|nil");
			Engine.RunFrames(1);

			Assert.Equal(("rv1", "u1"), (reward.PlacementId, reward.Data["adunit"]));
			Assert.Equal(("coins", 50), (reward.Rewards.Single().RewardType, reward.Rewards.Single().RewardQty));
			// The literal nil field is expected to arrive as a null Msg, and the error code as a
			// long.
			Assert.Equal((503, 7L, "ref-9", (string)null), (failed.Status, failed.ErrorCode, failed.RefId, failed.Msg));
		}

		[Fact]
		public void AnalyticsStartsASessionWithTheSceneKeysAndLogsEventsWithTheirStringParameters()
		{
			AetherSDKIntegration aether = BootScene.AddAetherSDKIntegration("key", "secret");
			// The keys are set after AddAetherSDKIntegration but before the frames that start it,
			// and the session is expected to open with exactly these two.
			aether.ANDROID_FLURRY_APIKEY = "flurry-key";
			aether.ANDROID_APPSFLYER_APIKEY = "appsflyer-key";
			Engine.RunFrames(2);

			((AnalyticsService)SDK.getService("analytics")).LogEvent("tutorial", new Dictionary<string, object> { { "finished", "true" }, { "step", 3 } });

			Assert.Equal(new Dictionary<string, string> { { "flurry", "flurry-key" }, { "appsflyer", "appsflyer-key" } }, Assert.Single(AetherSDK.Analytics.Sessions));
			var logged = Assert.Single(AetherSDK.Analytics.Events);
			Assert.Equal("tutorial", logged.Name);
			// Only string-valued parameters are kept: the integer step is dropped from the logged
			// event.
			Assert.Equal(new Dictionary<string, string> { { "finished", "true" } }, logged.Params);
		}

		[Fact]
		public void LocaleIsTheDevicesAndMediationCallsReachTheDevice()
		{
			StartSdk();
			AetherSDK.Locale.Locale = "fr_FR";
			var mediation = (MediationService)SDK.getService("mediation");

			mediation.PreloadEvent("rv1", new Dictionary<string, object> { { "level", 3 } });
			mediation.StartEvent("rv1", null);
			mediation.StopEvent("rv1");

			Assert.Equal("fr_FR", ((LocaleService)SDK.getService("locale")).getCurrentLocale());
			Assert.Equal(new[] { "preloadEvent rv1", "startEvent rv1", "stopEvent rv1" }, AetherSDK.Mediation.Calls.Select(c => c.Method + " " + c.PlacementId));
			// The integer 3 comes back boxed as a long, so only 3L compares equal; the null data
			// of the second call stays null.
			Assert.Equal(3L, ((Dictionary<string, object>)AetherSDK.Mediation.Calls[0].Data)["level"]);
			Assert.Null(AetherSDK.Mediation.Calls[1].Data);
		}

		[Fact]
		public void AuthenticatedAccountKeepsItsUidAndTheIdentitiesThatParse()
		{
			StartSdk();
			AetherAccount account = null;
			((AuthService)SDK.getService("auth")).OnAuthenticated += (s, e) => account = e.Account;

			AndroidJava.UnitySendMessage("AetherSDK", "dispatch", "auth://onAuthenticated#{\"uid\":\"u-1\",\"ids\":["
				+ "{\"idType\":\"uid\",\"uid\":\"u-1\"},{\"idType\":\"pw\",\"uid\":\"rider\",\"pw\":\"pw1\"},"
				+ "{\"idType\":\"fb\",\"uid\":\"fb-7\",\"token\":\"tok\"},{\"idType\":\"svc\",\"uid\":\"s-1\"},{\"idType\":\"custom\",\"uid\":\"c-1\"}]}");
			Engine.RunFrames(1);

			Assert.Equal("u-1", account.UID);
			// Of the five identities only uid, pw and fb map to a type; the svc and custom entries
			// are left out of the account.
			Assert.Equal(new (IdentityType, string, string)[] { (IdentityType.MASTER, "u-1", null), (IdentityType.USERPW, "rider", "pw1"), (IdentityType.FACEBOOK, "fb-7", "tok") },
				account.Identities.Select(i => (i.Type, i.Id, i.Token)));
		}

		[Fact]
		public void AnAuthenticatedAccountsCredentialsStayOutOfTheLog()
		{
			StartSdk();
			string log = Log(() =>
			{
				AndroidJava.UnitySendMessage("AetherSDK", "dispatch", "auth://onAuthenticated#{\"uid\":\"u-1\",\"ids\":[{\"idType\":\"pw\",\"uid\":\"rider\",\"pw\":\"pw1\"}]}");
				Engine.RunFrames(1);
			});
			Assert.Contains("[Dispatch: AUTH][onAuthenticated]", log);
			// The dispatch header may be printed, but the password's value must not appear.
			Assert.DoesNotContain("pw1", log);
		}

		/// <summary>
		/// Static, so the test that uses it sets it back to zero first.
		/// </summary>
		static int raised;
		static void Raised(object sender, EventArgs e) => raised++;

		[Fact]
		public void AMessageForNoServiceIsIgnored()
		{
			StartSdk();
			raised = 0;
			foreach (object service in new[] { SDK.getService("auth"), SDK.getService("mediation") })
				foreach (EventInfo ev in service.GetType().GetEvents())
					ev.AddEventHandler(service, System.Delegate.CreateDelegate(ev.EventHandlerType, typeof(AetherTests).GetMethod(nameof(Raised), BindingFlags.Static | BindingFlags.NonPublic)));
			SDK sdk = GameObject.Find("AetherSDK").GetComponent<SDK>();

			// dispatch is called directly with no frame run; a scheme that names no service must
			// raise none of the hooked events and print nothing.
			string log = Log(() => sdk.dispatch("shop://didConfirmReward#rv1|{}|[]"));

			Assert.Equal(0, raised);
			Assert.Equal("", log);
		}
	}
}
