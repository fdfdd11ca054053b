/*
 * Drives the main menu by taps against a freshly signed-up account and checks the daily bonus, the
 * free-video ad and mail redemption, both in the player's data and in what the scene shows after a
 * restart.
 */
using System.Linq;
using AdNetworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Main state's Daily bonus and Free video buttons, and redeeming a mail.</summary>
	public class MainMenuTests : ServerTest
	{
		const string Main = "UI/Canvas/Main/";

		/// <summary>A start with the stored account: the host's login.</summary>
		void Start()
		{
			// Boot rebuilds the scene, so each call is a fresh start that must log in again from
			// the stored credential.
			Boot();
			Host.BootScene.Login();
			Engine.RunFor(1f);
		}

		/// <summary>
		/// GameObject.Find returns only active objects, so a hidden button counts as not shown.
		/// </summary>
		static bool Shown(string path) => GameObject.Find(path) != null;

		[Fact]
		public void DailyBonusListsTheDaysItemsAddsThemAndHidesUntilTomorrow()
		{
			SignUp();
			Start();
			int coins = Player.GetCurrency(StoreDataManager.Currency.coins);
			Assert.True(Shown(Main + "DailyBonus"));

			Tap(Main + "DailyBonus");
			Engine.RunFor(0.5f);
			var popup = MainUIController.Instance.FrontUICanvas.GetComponentInChildren<ItemMessagePopup>();
			PartItemCell item = popup.GetComponentsInChildren<PartItemCell>().Single(c => c.gameObject.activeSelf);
			Assert.Equal(("coins", "500"), (item.icon.name, item.Text));
			Assert.Equal(coins + 500, Player.GetCurrency(StoreDataManager.Currency.coins));
			Assert.False(Shown(Main + "DailyBonus"));

			// The button stays hidden after a restart, so the collected state outlives the scene.
			Start();
			Assert.False(Shown(Main + "DailyBonus"));
		}

		[Fact]
		public void FreeVideoPlaysReportsItsViewAndTheRefusedFinishGrantsNothing()
		{
			// The ad network's static state is reset before sign-up, and ads are added before
			// login, so the single recorded impression comes from this test's tap.
			AdNetwork.Reset();
			SignUp();
			Boot();
			Host.BootScene.AddAds();
			Host.BootScene.Login();
			Engine.RunFor(3f);
			var currencies = (Player.GetCurrency(StoreDataManager.Currency.coins), Player.GetCurrency(StoreDataManager.Currency.gems));

			Tap(Main + "Video");
			Engine.RunFor(6f);
			GameServer.Impression view = server.Impressions.Single();
			Assert.Equal(("admob_rewardedvideo", "freevideo", true), (view.Module, view.Placement, view.FinishRefused));
			// A refused finish leaves both coins and gems where they were.
			Assert.Equal(currencies, (Player.GetCurrency(StoreDataManager.Currency.coins), Player.GetCurrency(StoreDataManager.Currency.gems)));
		}

		[Fact]
		public void TappingARewardMailRedeemsItAndTakesItOffTheList()
		{
			SignUp();
			int gems = Player.GetCurrency(StoreDataManager.Currency.gems);
			ui.MoveToAction("MAILS");
			Engine.RunFor(1f);
			MailCell mail = Object.FindObjectsOfType<MailCell>().Single(m => m.gameObject.activeSelf);
			Assert.Equal("Welcome to the race!", mail.Title);

			Tap("UI/Canvas/Mails/Cells/container/Mail(Clone)/Open");
			Engine.RunFor(0.5f);
			Assert.Equal(gems + 50, Player.GetCurrency(StoreDataManager.Currency.gems));
			Assert.False(mail.gameObject.activeSelf);

			// After a restart the mail list opens again, and the redeemed mail is no longer among
			// the player's mail ids.
			Start();
			ui.MoveToAction("MAILS");
			Engine.RunFor(1f);
			Assert.NotNull(ui.GetPanelView(MainUIController.PanelViewID.Mails));
			Assert.Empty(Player.MailIds);
		}
	}
}
