/*
 * Drives the shop screens by taps from a logged-in player and checks the lists, popups, UI states
 * and balances against the server's player record. Tests edit that record directly, then log in
 * again so the game reloads it; each tap and popup answer is followed by eight frames so the round
 * trip settles. Cells turns each shown store cell into one "name | lines | cost" string, so a
 * whole list is compared in one assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop from the main menu: its categories, their lists and purchases on the game server stand-in.</summary>
	public class ShopTests : ServerTest
	{
		/// <summary>
		/// The server-side record of the player signed up by this test, edited directly to set up
		/// cases.
		/// </summary>
		GameServer.Player player;

		/// <summary>A new player at that exp, loaded by the game.</summary>
		void SignUp(int exp = 0)
		{
			// Named in full because an unqualified SignUp() would resolve to this method.
			ServerTest.SignUp();
			player = server.Players.Values.Single();
			// Exp is set on the server after sign-up, so the login that follows is what loads it.
			player.Exp = exp;
			LogIn();
		}

		/// <summary>The game loads the player's data again (after the test changed it on the server).</summary>
		static void LogIn()
		{
			PlayerAPIHandler.Login(ok => Assert.True(ok));
			Engine.RunFrames(5);
		}

		static void Tap(GameObject go)
		{
			ExecuteEvents.Execute(go, new PointerEventData(), ExecuteEvents.pointerClickHandler);
			Engine.RunFrames(8);
		}

		/// <summary>
		/// Hides the base Tap so taps by path here also wait eight frames.
		/// </summary>
		static new void Tap(string path) => Tap(GameObject.Find(path));

		void Open(string category)
		{
			Tap("UI/Canvas/Main/Shop/Button");
			Tap("UI/Canvas/Shop/" + category);
		}

		/// <summary>The shown cells of a list: name | lines | cost.</summary>
		static string[] Cells(string list) => GameObject.Find("UI/Canvas/ShopItems/" + list).GetComponentsInChildren<StoreCell>()
			.Select(c => string.Join(" | ", new[] { c.Text }.Concat(c.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text != "" && t.transform.parent == c.transform && t.name != "Name" && t.name != "Cost" && t.name != "Frags").Select(t => t.text)).Append(c.CostText.text))).ToArray();

		/// <summary>
		/// Buys the idx-th store cell of a list, in hierarchy order, by tapping its Buy child.
		/// </summary>
		static void Buy(string list, int idx) => Tap(GameObject.Find("UI/Canvas/ShopItems/" + list).GetComponentsInChildren<StoreCell>()[idx].transform.Find("Buy").gameObject);

		/// <summary>The top popup's message, then a tap on its button and the frames the purchase takes.</summary>
		static new string Answer(string button)
		{
			string message = ServerTest.Answer(button);
			Engine.RunFrames(8);
			return message;
		}

		int Currency(StoreDataManager.Currency c) => GameDataManager.PlayerDataManager.GetCurrency(c);

		[Fact]
		public void TheShopButtonOpensTheCategoriesEachOpensItsListAndTheItemShopIsGreyedUntilLevel2()
		{
			SignUp();
			Tap("UI/Canvas/Main/Shop/Button");
			Assert.Equal("Shop", ui.UIFsm.ActiveStateName);
			var shop = (ShopPanelView)ui.GetPanelView(MainUIController.PanelViewID.Shop);
			// At exp 0 the third category button (index 2) is greyed in both its button colours
			// and its image, while the fourth stays white.
			Assert.Equal(Color.gray, shop.ButtonList[2].colors.normalColor);
			Assert.Equal(Color.gray, shop.ButtonList[2].GetComponent<Image>().color);
			Assert.Equal(Color.white, shop.ButtonList[3].colors.normalColor);
			Tap("UI/Canvas/Shop/Parts");
			Tap("UI/Canvas/Shop/Draw");
			Assert.Equal("Shop", ui.UIFsm.ActiveStateName);

			foreach (var (button, state) in new[] { ("Inventory", "ShopInventory"), ("Stamina", "ShopStamina"), ("Currency", "ShopCurrency") })
			{
				Tap("UI/Canvas/Shop/" + button);
				Assert.Equal(state, ui.UIFsm.ActiveStateName);
				Assert.NotNull(ui.GetPanelView(MainUIController.PanelViewID.ShopItems));
				Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Shop));
				ui.MoveToAction("BACK");
				Engine.RunFrames(2);
			}
			((ShopPanelView)ui.GetPanelView(MainUIController.PanelViewID.Shop)).SelectShop("STAMINA");
			Engine.RunFrames(8);
			Assert.Equal("ShopStamina", ui.UIFsm.ActiveStateName);

			// With exp 100 on the server and a new login, the item shop state can be reached.
			player.Exp = 100;
			LogIn();
			ui.MoveTo("SHOP/ITEM");
			Engine.RunFrames(8);
			Assert.Equal("ShopItem", ui.UIFsm.ActiveStateName);
		}

		[Fact]
		public void InventoryUpgradesListTheNextSizeAndCostAndBuyingConfirmsOrShowsNotEnough()
		{
			SignUp();
			Open("Inventory");
			// Each cell reads: name | current size | next size | gem cost.
			Assert.Equal(new[] { "Body inventory | 20 | 30 | 50", "Chassis inventory | 20 | 30 | 50", "Motor inventory | 20 | 30 | 80", "Roller inventory | 20 | 30 | 40" }, Cells("Inventory"));
			Buy("Inventory", 0);
			Assert.Equal("Spend 50 gems on: Body inventory?", Answer("Yes"));
			Assert.Equal("Thank you for your purchase.", Answer("Ok"));
			// The player's 50 gems pay exactly for the body upgrade, leaving 0; the cell then
			// offers 30 to 40 for 100.
			Assert.Equal(0, Currency(StoreDataManager.Currency.gems));
			Assert.Equal(30, player.Inventory["body"]);
			Assert.Equal("Body inventory | 30 | 40 | 100", Cells("Inventory")[0]);

			Buy("Inventory", 1);
			// With 0 gems the next upgrade can't be paid, and Yes leads to the currency shop.
			Assert.Equal("Not enough gems. Go to the shop?", Answer("Yes"));
			Assert.Equal("ShopCurrency", ui.UIFsm.ActiveStateName);

			player.Inventory["motor"] = 30;
			LogIn();
			ui.MoveTo("SHOP/INVENTORY");
			Engine.RunFrames(8);
			// With motor set to 30 on the server, the list shows three cells instead of four.
			Assert.Equal(3, Cells("Inventory").Length);
		}

		[Fact]
		public void StaminaRefillsListTheirLimitsAndBuyingOneFillsTheBarUntilTheLimit()
		{
			SignUp();
			player.Stamina["Stamina"][0] = 4;
			player.Currencies["gems"] = 100;
			LogIn();
			Open("Stamina");
			// Stamina reads current 4, 34 after a refill, 0 of 3 refills used, cost 10; event keys
			// show -- in place of an after value and are refused as full.
			Assert.Equal(new[] { "Refill Stamina | 4 | 34 | Refills 0/3 | 10", "Refill Event keys | 3 | -- | 5" }, Cells("Refills"));
			Buy("Refills", 1);
			Assert.Equal("Event keys is already full.", Answer("Ok"));
			Buy("Refills", 0);
			Assert.Equal("Spend 10 gems on: Refill Stamina?", Answer("Yes"));
			Answer("Ok");
			Assert.Equal(34, player.Stamina["Stamina"][0]);
			// 100 − 10 = 90 gems; with stamina at 34 the row shows -- and 1 of 3 refills used.
			Assert.Equal(90, Currency(StoreDataManager.Currency.gems));
			Assert.Equal("Refill Stamina | 34 | -- | Refills 1/3 | 10", Cells("Refills")[0]);

			player.Refills["Stamina"] = 3;
			player.Stamina["Stamina"][0] = 0;
			LogIn();
			ui.MoveTo("SHOP/STAMINA");
			Engine.RunFrames(8);
			Buy("Refills", 0);
			Assert.Equal("Stamina can be refilled 3 times.", Answer("Ok"));
		}

		[Fact]
		public void CurrencyListsGemAndCoinPackagesCoinsBuyWithGemsAndInAppPurchasesAreNotPaid()
		{
			SignUp();
			Open("Currency");
			// Gem packages are priced in HKD; coin packages show their amount and gem cost, and
			// the chest adds one more line and a BEST tag.
			string[] list = { "Handful of gems | 60 | HKD", "Pile of gems | 360 | HOT | HKD", "Bag of coins | 1000 | 10", "Chest of coins | 5000 | 1000 | BEST | 50" };
			Assert.Equal(list, Cells("Currency"));
			Buy("Currency", 2);
			Assert.Equal("Spend 10 gems on: Bag of coins?", Answer("Yes"));
			Answer("Ok");
			// 1000 + 1000 coins and 50 − 10 = 40 gems; the list is unchanged after the purchase.
			Assert.Equal(2000, Currency(StoreDataManager.Currency.coins));
			Assert.Equal(40, Currency(StoreDataManager.Currency.gems));
			Assert.Equal(list, Cells("Currency"));

			Buy("Currency", 0);
			// The device doesn't pay in these tests, so the in-app purchase grants nothing.
			Assert.Equal("The purchase was not paid.", Answer("Ok"));
			Assert.Equal(40, Currency(StoreDataManager.Currency.gems));

			ui.MoveToAction("BACK");
			Engine.RunFrames(2);
			// With MyCard offered, the gem packages are replaced by MyCard ones priced in TWD
			// while the coin packages stay.
			server.OffersMyCard = true;
			Tap("UI/Canvas/Shop/Currency");
			Assert.Equal(new[] { "150 gems | 150 | MyCard\n150 TWD", "450 gems | 450 | MyCard\n450 TWD", list[2], list[3] }, Cells("Currency"));
		}

		[Fact]
		public void TheTimedItemShopCountsDownRefreshesOnExpiryAndBuysAQuantityOfFragments()
		{
			SignUp(250);
			// The item shop expires 10 seconds from now, so the timer shows 0:00:10, or 0:00:09 if
			// a second has passed.
			server.ItemShopExpires = DateTime.UtcNow.AddSeconds(10);
			Open("Parts");
			Assert.Equal(new[] { "Fragments 0/20 | 200", "Fragments 0/20 | 200", "Fragments 0/20 | 4" }, Cells("Items"));
			Assert.Matches("^0:00:(09|10)$", GameObject.Find("UI/Canvas/ShopItems/Timer/Time").GetComponent<Text>().text);

			Buy("Items", 1);
			Tap("UI/Canvas/BuyFragPopup(Clone)/Plus");
			Tap("UI/Canvas/BuyFragPopup(Clone)/Plus");
			// Two Plus taps raise the quantity to 3, for 660 coins.
			Assert.Equal("660", GameObject.Find("UI/Canvas/BuyFragPopup(Clone)/Cost").GetComponent<Text>().text);
			Answer("Ok");
			Answer("Ok");
			// 1000 − 660 = 340 coins, m_02 holds the 3 fragments, and the cell's next price is
			// 260.
			Assert.Equal(340, Currency(StoreDataManager.Currency.coins));
			Assert.Equal(3, GameDataManager.PlayerDataManager.GetFragmentsCount("m_02"));
			Assert.Equal("Fragments 3/20 | 260", Cells("Items")[1]);

			// Once the shop has expired, ten seconds of running refresh it: the price is back to
			// 200 and the timer restarts near six hours.
			server.ItemShopExpires = DateTime.UtcNow;
			Engine.RunFor(10);
			Assert.Equal("Fragments 3/20 | 200", Cells("Items")[1]);
			Assert.Matches("^(5:5[0-9]:[0-5][0-9]|6:00:00)$", GameObject.Find("UI/Canvas/ShopItems/Timer/Time").GetComponent<Text>().text);
		}

		[Fact]
		public void AnItemBoughtPastItsLimitIsRefused()
		{
			SignUp(100);
			Open("Parts");
			Buy("Items", 0);
			Assert.StartsWith("Spend 200 coins on 1 fragments of", Answer("Yes"));
			Answer("Ok");
			Buy("Items", 0);
			Answer("Yes");
			// The second buy is confirmed but refused by the offer's limit, leaving one fragment
			// and 800 coins.
			Assert.Equal("You cannot buy more of this offer.", Answer("Ok"));
			Assert.Equal(1, player.Fragments["c_02"]);
			Assert.Equal(800, Currency(StoreDataManager.Currency.coins));
		}
	}
}
