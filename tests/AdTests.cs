/*
 * Drives the game's ad manager against fake ad networks and a fake game server, and checks the
 * console output for expected lines in order. The constructor resets the networks, points the
 * server setting at a fresh server and fills each network's unit table. StartAds then loads the
 * test directives and initializes the manager for a player. Tests request placements, advance the
 * engine clock, and read both the captured log and the impressions the server recorded; Module
 * reaches into the manager's private module table so a test can drive one module directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AdNetworks;
using GameServer;
using Host;
using QuavoLio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AdTests : SceneTest, IDisposable
	{
		readonly Server server = new Server();

		public AdTests()
		{
			AdNetwork.Reset();
			Environment.SetEnvironmentVariable(ServerCommManager.SERVER_URL_SETTING, server.Url);
			// Each unit maps to a type and an amount; Home_Screen's ("Coins", 25) is what the
			// supersonic_bonus test expects printed as "reward Coins x25".
			AdNetwork.AdMob.Units["admob-interstitial"] = ("", 0);
			AdNetwork.AdMob.Units["admob-video"] = ("coins", 10);
			AdNetwork.Chartboost.Units["Default"] = ("", 0);
			AdNetwork.Chartboost.Units["Bonus"] = ("", 0);
			AdNetwork.Pokkt.Units["pokkt-screen"] = ("gems", 3);
			AdNetwork.Supersonic.Units["Home_Screen"] = ("Coins", 25);
		}

		void IDisposable.Dispose()
		{
			// IDisposable.Dispose is implemented explicitly, so this plain Dispose() call cannot
			// reach it again; it resolves to an inherited Dispose, and the server is shut down
			// only after that.
			Dispose();
			server.Dispose();
		}

		/// <summary>The boot scene's ad manager on the test directives, started after a login.</summary>
		static void StartAds(string playerId = "100001")
		{
			AdManager ads = BootScene.AddAds();
			Set(ads, "directivesResource", "TestAds/AdDirectives");
			Engine.RunFrames(1);
			AdManager.Initialize(playerId, ok => Assert.True(ok));
			Engine.RunFor(1);
		}

		string SignUp()
		{
			string id = null;
			// id stays null if the sign-up reply has not arrived within the two frames run below,
			// and callers pass it straight on to StartAds.
			ServerCommManager.Signup("Racer", "1", "starter", (ok, reply) => id = Convert.ToString(reply["playerId"]));
			Engine.RunFrames(2);
			return id;
		}

		/// <summary>
		/// Reads AdManager's private modules dictionary on the running instance; an unknown name
		/// throws KeyNotFoundException from the indexer.
		/// </summary>
		static AdModule Module(string name) =>
			((Dictionary<string, AdModule>)typeof(AdManager).GetField("modules", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AdManager.Instance))[name];

		static string Log(Action run)
		{
			// Output is redirected only while run executes; the finally block restores the
			// previous writer even when an assertion inside run throws.
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { run(); } finally { Console.SetOut(console); }
			return log.ToString();
		}

		static void InOrder(string log, params string[] lines)
		{
			int at = 0;
			foreach (string line in lines)
			{
				// Each search starts just past the end of the previous match, so the lines must
				// occur in the given order without overlapping; ordinal comparison ignores
				// culture.
				int found = log.IndexOf(line, at, StringComparison.Ordinal);
				Assert.True(found >= 0, "missing, or out of order: " + line + "\n" + log);
				at = found + line.Length;
			}
		}

		[Fact]
		public void AfterLoginTheHomeScreenAdLoadsShowsItselfAndCloses()
		{
			ServerCommManager.Signup("Racer", "1", "starter", (ok, reply) => GameLocalSaveManager.SetPlayerCredential(Convert.ToString(reply["playerId"]), (string)reply["secret"]));
			Engine.RunFrames(2);
			BootScene.AddManagers();
			BootScene.AddUI();
			BootScene.AddAds();
			Engine.RunFrames(1);
			string log = Log(() =>
			{
				PlayerAPIHandler.Login(ok => Assert.True(ok));
				Engine.RunFor(3);
			});
			InOrder(log, "[Ads] modules: admob_interstitial", "admob_interstitial: loaded homescreen", "admob_interstitial: opened homescreen", "admob_interstitial: closed homescreen");
		}

		[Theory]
		[InlineData("interstitial", "admob_interstitial")]
		[InlineData("video", "admob_rewardedvideo")]
		[InlineData("cb", "chartboost")]
		[InlineData("pokkt", "pokkt")]
		[InlineData("supersonic", "supersonic")]
		public void EachModuleRequestsChecksShowsAndCloses(string placement, string module)
		{
			StartAds();
			string log = Log(() =>
			{
				AdManager.RequestAd(placement);
				// Right after the request the ad must not be ready yet; for supersonic the &&
				// makes the whole expression false whatever IsAdReady returns, so its readiness
				// goes unchecked here.
				Assert.False(Module(module).IsAdReady(placement) && module != "supersonic");
				Engine.RunFor(1);
				Assert.True(Module(module).IsAdReady(placement));
				Module(module).ShowAd(placement);
				Engine.RunFor(2.5f);
			});
			InOrder(log, module + ": opened " + placement, module + ": closed " + placement);
			Assert.DoesNotContain(": reward ", log);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void TheNoOpModuleAnswersAdsDisabled_AFailedLoadIsReportedWithItsMessageAndPlacement()
		{
			StartAds();
			string log = Log(() =>
			{
				AdManager.RequestAd("off");
				AdManager.RequestAd("missing");
				Engine.RunFor(1);
			});
			Assert.Contains("noop: failed to load off: Ads Disabled", log);
			Assert.Contains("admob_interstitial: failed to load missing: No fill", log);
		}

		[Theory]
		[InlineData("video_bonus", null)]
		[InlineData("pokkt_bonus", null)]
		[InlineData("supersonic_bonus", "supersonic: reward Coins x25 for supersonic_bonus")]
		public void RewardedVideosGrantNoRewardWhenTheFinishIsRefused_SupersonicsIsTheNetworks(string placement, string reward)
		{
			BootScene.AddManagers();
			BootScene.AddUI();
			StartAds(SignUp());
			string log = Log(() =>
			{
				AdManager.RequestAd(placement);
				Engine.RunFor(6);
			});
			if (reward != null) Assert.Contains(reward, log); else Assert.DoesNotContain(": reward ", log);
			Assert.DoesNotContain("Exception", log);
			// For video_bonus and pokkt_bonus the server must hold a refused-finish impression for
			// the placement and no reward is printed; for supersonic_bonus the reward line
			// appears, no refused impression exists and a popup is up.
			Assert.Equal(reward == null, server.Impressions.Any(v => v.Placement == placement && v.FinishRefused));
			Assert.Equal(reward != null, PopupController.IsShowingPopup);
		}

		[Theory]
		[InlineData("bonus", "admob_interstitial")]
		[InlineData("cb_bonus", "chartboost")]
		public void RewardedInterstitialsReportStartAndFinish_AndGrantNothingWhenTheFinishIsRefused(string placement, string module)
		{
			StartAds(SignUp());
			string log = Log(() =>
			{
				AdManager.RequestAd(placement);
				Engine.RunFor(6);
			});
			InOrder(log, module + ": opened " + placement, module + ": closed " + placement, "ReportVideoImpressionFinish " + placement);
			Assert.DoesNotContain("Exception", log);
			Impression view = Assert.Single(server.Impressions);
			Assert.Equal((module, placement, true), (view.Module, view.Placement, view.FinishRefused));
			Assert.DoesNotContain(": reward ", log);
		}

		[Fact]
		public void APokktAdRequestedWithItsAdUnitIdLoadsOrFails()
		{
			StartAds();
			string log = Log(() =>
			{
				// The module is called directly with a unit id; "pokkt-screen" is in its unit
				// table from the constructor and "pokkt-none" is not, and only the first is
				// expected to load.
				Module("pokkt").RequestAd("pokkt", "pokkt-screen");
				Module("pokkt").RequestAd("pokkt_none", "pokkt-none");
				Engine.RunFor(1);
			});
			Assert.Contains("pokkt: loaded pokkt", log);
			Assert.True(Module("pokkt").IsAdReady("pokkt"));
			Assert.Contains("pokkt: failed to load pokkt_none", log);
		}

		[Theory]
		[InlineData("interstitial", "admob_interstitial", "admob-interstitial")]
		[InlineData("video", "admob_rewardedvideo", "admob-video")]
		public void AnAdRequestedWhenThePlacementClosesLoads(string placement, string module, string unit)
		{
			StartAds();
			AdModule m = Module(module);
			// The handler requests the closed placement again with the given unit, so a new ad
			// must be ready once the 3.5 seconds have run.
			m.AdClosed += (s, e) => m.RequestAd(e.PlacementId, unit);
			AdManager.RequestAd(placement);
			Engine.RunFor(1);
			m.ShowAd(placement);
			Engine.RunFor(3.5f);
			Assert.True(m.IsAdReady(placement));
		}

		[Fact]
		public void OfTwoRewardedVideoPlacementsTheOneRequestedLastLoadsShowsAndCloses()
		{
			StartAds();
			string log = Log(() =>
			{
				// "admob-none" is in no unit table; video_bonus, requested last, must still load,
				// open and close.
				Module("admob_rewardedvideo").RequestAd("other", "admob-none");
				AdManager.RequestAd("video_bonus");
				Engine.RunFor(4);
			});
			InOrder(log, "loaded video_bonus", "opened video_bonus", "closed video_bonus");
		}

		/// <summary>A server whose start report hands out a challenge that is no base64.</summary>
		class MalformedChallengeServer : Server
		{
			Dictionary<string, object> ReportVideoImpressionStart(Call c) => Ok("data", Ok("challenge", "not base64!"));
		}

		[Fact]
		public void AMalformedChallengeLeavesNoTokenToReport_SoNoReward()
		{
			// This server is disposed at the end of the test, and the setting is pointed at it
			// before StartAds; the per-instance server is still shut down by Dispose.
			using var malformed = new MalformedChallengeServer();
			Environment.SetEnvironmentVariable(ServerCommManager.SERVER_URL_SETTING, malformed.Url);
			StartAds();
			string log = Log(() =>
			{
				AdManager.RequestAd("video_bonus");
				Engine.RunFor(35);
			});
			InOrder(log, "opened video_bonus", "closed video_bonus", "FormatException");
			Assert.DoesNotContain(": reward ", log);
		}

		[Fact]
		public void PauseAndResumeReachTheModules()
		{
			StartAds();
			string log = Log(() =>
			{
				Engine.ApplicationPause(true);
				Engine.ApplicationPause(false);
			});
			InOrder(log, "Supersonic: paused", "Supersonic: resumed");
		}

		[Fact]
		public void APlacementWithNoDirectiveOrAZeroShowRateRequestsNothing()
		{
			StartAds();
			string log = Log(() =>
			{
				AdManager.RequestAd("nowhere");
				AdManager.RequestAd("never");
				Engine.RunFor(1);
			});
			Assert.Contains("[Ads] no directive for placement nowhere", log);
			Assert.Contains("[Ads] placement never skipped (show rate 0)", log);
			Assert.DoesNotContain("loaded", log);
		}
	}
}
