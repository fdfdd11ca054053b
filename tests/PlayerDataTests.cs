/*
 * Holds the shared base for server-backed tests and the tests of the player, mail, Facebook,
 * store, options and avatar calls. The base points the game at a fresh game server and team server
 * through environment settings, clears static Facebook and purchase flags, and boots the scene;
 * calling Boot again acts as a restart. Tests call the API handlers and block with Await, which
 * runs frames until the callback fires, and answer popups with Answer, which reads the top popup's
 * message and taps one of its buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A game server stand-in for each test, with the boot scene's managers and UI.
	/// </summary>
	public abstract class ServerTest : SceneTest, IDisposable
	{
		/// <summary>
		/// Each test instance gets its own server, so players and mails don't carry over between
		/// tests.
		/// </summary>
		protected readonly GameServer.Server server = new GameServer.Server();
		readonly TeamServer.Server teams;
		protected MainUIController ui;

		protected ServerTest()
		{
			Environment.SetEnvironmentVariable(ServerCommManager.SERVER_URL_SETTING, server.Url);
			// The team server is built on the game server, so it is created after it.
			teams = new TeamServer.Server(server);
			Environment.SetEnvironmentVariable(ADI.RPCManager.PORT_SETTING, teams.Port.ToString());
			// These Facebook and purchase flags are static and some tests change them, so each
			// test starts from no user, no error, logged out and not paying.
			FB.DeviceUserId = null;
			FB.DeviceError = null;
			FB.LogOut();
			UnityPurchasing.DevicePays = false;
			Boot();
		}

		/// <summary>
		/// Explicitly re-implements IDisposable so a dispose through the interface runs this
		/// teardown rather than SceneTest's public Dispose: the team connection is dropped first,
		/// then the scene is reset, then both servers stop.
		/// </summary>
		void IDisposable.Dispose()
		{
			TeamManager.Disconnect();
			base.Dispose();
			teams.Dispose();
			server.Dispose();
		}

		/// <summary>A start: the managers and the UI, as the host builds them.</summary>
		protected void Boot()
		{
			// Engine.Reset clears the scene first, so a second Boot is a restart with only stored
			// data left.
			Engine.Reset();
			Host.BootScene.AddTeamManager();
			Host.BootScene.AddManagers();
			Host.BootScene.AddCarRoom();
			ui = Host.BootScene.AddUI();
			Engine.RunFrames(2);
		}

		protected static PlayerDataManager Player => GameDataManager.PlayerDataManager;

		/// <summary>Runs frames until the server's reply has been handled.</summary>
		protected static T Await<T>(Action<Action<T>> call)
		{
			// A callback run inside call itself sets done before the loop, which then runs no
			// frames; otherwise up to 20 frames run, and a reply handled on frame 3 stops the loop
			// after 3.
			T result = default;
			bool done = false;
			call(r => { result = r; done = true; });
			for (int i = 0; i < 20 && !done; i++) Engine.RunFrames(1);
			Assert.True(done, "no callback");
			return result;
		}

		/// <summary>
		/// Adapts a two-argument (ok, data) callback to the single-value Await by packing both into
		/// a tuple.
		/// </summary>
		protected static (bool ok, T data) Await<T>(Action<Action<bool, T>> call) => Await<(bool, T)>(cb => call((ok, data) => cb((ok, data))));

		/// <summary>
		/// Signs up through the API rather than the UI, with a fixed avatar and pack, and fails the
		/// test if the server refuses.
		/// </summary>
		protected static void SignUp(string name = "Ann") => Assert.True(Await<bool>(cb => PlayerAPIHandler.Signup(name, "AVATAR_01", "PACK_A", cb)));

		/// <summary>The message of the popup on top and a tap on its button (Yes, No or Ok).</summary>
		protected static string Answer(string button)
		{
			// One frame lets a popup raised by the last reply appear before it is looked up.
			Engine.RunFrames(1);
			// The last PopupPanel under the front canvas is taken as the one on top when popups
			// stack.
			PopupPanel popup = MainUIController.Instance.FrontUICanvas.GetComponentsInChildren<PopupPanel>().Last();
			// The message is read before the tap, since the tap may close the popup.
			string message = popup.transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text;
			ExecuteEvents.Execute(popup.transform.Find(button).gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);
			return message;
		}

		protected static bool ShowsPopup => MainUIController.Instance.FrontUICanvas.GetComponentsInChildren<PopupPanel>().Any();

		protected static void Tap(string path) => ExecuteEvents.Execute(GameObject.Find(path), new PointerEventData(), ExecuteEvents.pointerClickHandler);
	}

	/// <summary>
	/// The player and store calls on the game server stand-in.
	/// </summary>
	public class PlayerDataTests : ServerTest
	{

		[Fact]
		public void SignupStoresTheCredentialsAndTheNextStartLogsInWithThem()
		{
			SignUp();
			Dictionary<string, object> credential = GameLocalSaveManager.GetPlayerCredential();
			Assert.True(server.Players.ContainsKey((string)credential["playerId"]));
			Assert.Equal(server.Players[(string)credential["playerId"]].FriendCode, Player.FriendCode);

			Boot();
			Assert.Empty(Player.BasicData);
			// Boot emptied BasicData; only the login fills it again, from the stored credential.
			Assert.True(Await<bool>(PlayerAPIHandler.Login));
			Assert.Equal("Ann", Player.BasicData["name"]);
			Assert.Equal(1000, Player.GetCurrency(StoreDataManager.Currency.coins));

			// With a wrong secret the login fails and offers a retry; the right secret is stored
			// again before Yes, so the retry logs in and the callback gets true.
			GameLocalSaveManager.SetPlayerCredential((string)credential["playerId"], "wrong");
			bool? loggedIn = null;
			PlayerAPIHandler.Login(ok => loggedIn = ok);
			Engine.RunFrames(2);
			GameLocalSaveManager.SetPlayerCredential((string)credential["playerId"], (string)credential["secret"]);
			Assert.Equal("The account was not found.", Answer("Yes"));
			Engine.RunFrames(2);
			Assert.True(loggedIn);
		}

		[Fact]
		public void WithNoStoredCredentialTheLoginShowsItsPopupAndAnswersFalse()
		{
			// Each test uses its own preferences file, so no credential is stored and the login
			// fails with a popup.
			bool? loggedIn = null;
			PlayerAPIHandler.Login(ok => loggedIn = ok);
			Engine.RunFrames(1);
			Assert.Equal("No account is stored on this device.", Answer("Ok"));
			Assert.False(loggedIn);
		}

		[Fact]
		public void ReloadsFillThePlayerDataAndAvatarAndNameChangeOnBothSides()
		{
			SignUp();
			GameServer.Player p = server.Players.Values.Single();
			// Values are changed on the server only; the reloads must bring them into the player's
			// data, where exp 260 gives level 3.
			p.Currencies["gems"] = 77;
			p.Exp = 260;
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadAllPlayerData));
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerBasicData));
			Assert.Equal(77, Player.GetCurrency(StoreDataManager.Currency.gems));
			Assert.Equal(3, Player.PlayerLevel);

			Assert.True(Await<bool>(cb => PlayerAPIHandler.SetAvatar("AVATAR_02", cb)));
			Assert.Equal("AVATAR_02", p.Avatar);
			Assert.Equal("AVATAR_02", Player.AvatarId);
			Assert.True(Await<bool>(cb => PlayerAPIHandler.RenamePlayer("Bea", cb)));
			Assert.Equal("Bea", p.Name);
			Assert.Equal("Bea", Player.BasicData["name"]);
		}

		[Fact]
		public void ServerErrorsReachTheRetryPopupAndRetryCallsAgain()
		{
			bool? renamed = null;
			// Before any sign-up there is no credential, so the rename is refused with a login
			// message and No passes false.
			PlayerAPIHandler.RenamePlayer("Bea", ok => renamed = ok);
			Engine.RunFrames(2);
			Assert.Equal("Please log in again.", Answer("No"));
			Assert.False(renamed);

			SignUp();
			PlayerAPIHandler.RenamePlayer(" ", ok => renamed = ok);
			Engine.RunFrames(2);
			// A blank name is refused; Yes retries the same call, which fails and shows a popup
			// again, and No ends it with false while the UI stays in Main.
			Assert.Equal("Please enter a name.", Answer("Yes"));
			Engine.RunFrames(2);
			Assert.True(ShowsPopup);
			Answer("No");
			Assert.False(renamed);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);
		}

		[Fact]
		public void DailyBonusMailAndStamina()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.GetDailyBonusData));
			Assert.Equal(false, Player.DailyBonusRecord["collected"]);
			Assert.True(Await<bool>(PlayerAPIHandler.GetDailyBonusItem));
			// 1000 starting coins plus the 500-coin daily bonus.
			Assert.Equal(1500, Player.GetCurrency(StoreDataManager.Currency.coins));
			Assert.Equal(true, Player.DailyBonusRecord["collected"]);
			bool? again = null;
			PlayerAPIHandler.GetDailyBonusItem(ok => again = ok);
			Engine.RunFrames(2);
			// A second collect on the same day is refused, and No passes false.
			Assert.Equal("Today's bonus was already collected.", Answer("No"));
			Assert.False(again);

			Assert.True(Await<bool>(PlayerAPIHandler.GetMailMessages));
			string welcome = Player.MailIds.Single();
			Assert.False(GameLocalSaveManager.IsMailRead(welcome));
			var (redeemed, rewards) = Await<List<object>>(cb => PlayerAPIHandler.RedeemMail(new List<string> { welcome }, cb));
			Assert.True(redeemed);
			Assert.Single(rewards);
			// The welcome mail's 50 gems on top of the 50 the player starts with.
			Assert.Equal(100, Player.GetCurrency(StoreDataManager.Currency.gems));
			Assert.True(GameLocalSaveManager.IsMailRead(welcome));
			Assert.True(Await<bool>(PlayerAPIHandler.GetMailMessages));
			Assert.Empty(Player.MailIds);

			server.SendMail(server.Players.Values.Single(), "system", new Dictionary<string, object> { { "title", "NEWS" } });
			Assert.True(Await<bool>(PlayerAPIHandler.GetMailMessages));
			// Deleting the new mail succeeds; reading the same ids afterwards is refused.
			Assert.True(Await<Dictionary<string, object>>(cb => PlayerAPIHandler.DeleteMail(Player.MailIds, cb)).ok);
			Assert.False(Await<Dictionary<string, object>>(cb => PlayerAPIHandler.ReadMail(Player.MailIds, cb)).ok);

			var (ok, stamina) = Await<Dictionary<string, object>>(PlayerAPIHandler.GetStaminaData);
			Assert.True(ok);
			// The stamina value sits under data, then Stamina, then value, and comes back as a
			// long.
			Assert.Equal(30L, ((Dictionary<string, object>)((Dictionary<string, object>)stamina["data"])["Stamina"])["value"]);
		}

		[Fact]
		public void FacebookConnectLoginAndDisconnectThroughTheSignInStandIn()
		{
			SignUp();
			// No Facebook user is set on the device, so connecting fails without a popup.
			Assert.False(Await<Dictionary<string, object>>(cb => PlayerAPIHandler.ConnectFacebook(false, cb)).ok);
			Assert.False(ShowsPopup);

			// The error holds only for the first attempt: it is cleared and a user id set before
			// Yes retries, so the retry connects as fb-1.
			FB.DeviceError = "network";
			bool? connected = null;
			PlayerAPIHandler.ConnectFacebook(false, (ok, data) => connected = ok);
			FB.DeviceError = null;
			FB.DeviceUserId = "fb-1";
			Assert.Equal("Could not connect to Facebook.", Answer("Yes"));
			Engine.RunFrames(2);
			Assert.True(connected);
			Assert.Equal("fb-1", GameLocalSaveManager.GetFacebookAccess()["UserId"]);

			Boot();
			Assert.True(Await<bool>(PlayerAPIHandler.Login));
			Assert.Equal("Ann", Player.BasicData["name"]);

			var (disconnected, reply) = Await<Dictionary<string, object>>(PlayerAPIHandler.DisconnectFacebook);
			Assert.True(disconnected);
			Assert.False(GameLocalSaveManager.HasFacebookAccess());
			// Disconnecting clears both the device's stored access and the server's link.
			Assert.Null(server.Players.Values.Single().FbId);

			FB.DeviceUserId = "fb-unknown";
			// An unknown Facebook id can't log in, and the manager turns on auto-linking a new
			// account.
			Assert.False(Await<bool>(PlayerAPIHandler.LoginWithFacebook));
			Assert.True(FacebookManager.IsAutoLinkNewAccount);
		}

		[Fact]
		public void StoreCallsUpdateThePlayerAndAnUnpaidPurchaseGrantsNothing()
		{
			SignUp();
			var (bought, coins) = Await<Dictionary<string, object>>(cb => StoreAPIHandler.PurchaseCoinPackage("coins_small", cb));
			Assert.True(bought);
			// The reply's update map holds the gem change of −10; coins go from 1000 to 2000.
			Assert.Equal(-10, ((Dictionary<string, int>)coins["update"])["gems"]);
			Assert.Equal(2000, Player.GetCurrency(StoreDataManager.Currency.coins));

			Assert.True(Await<bool>(StoreAPIHandler.GetItemShop));
			Assert.Equal(3, ((List<object>)GameDataManager.StoreDataManager.ItemData["items"]).Count);
			// The item reply holds no fragment count: the reward is added by the game itself.
			Assert.True(Await<List<object>>(cb => StoreAPIHandler.PurchaseItem("frag_m_02", 2, cb)).ok);
			Assert.Equal(2, Player.GetFragmentsCount("m_02"));
			Assert.Equal(1580, Player.GetCurrency(StoreDataManager.Currency.coins));

			server.Players.Values.Single().Stamina["Stamina"][0] = 0;
			Assert.True(Await<bool>(cb => StoreAPIHandler.RefillStamina("Stamina", cb)));
			Assert.Equal(30, Convert.ToInt32(((Dictionary<string, object>)Player.Stamina["Stamina"])["value"]));
			// The refill costs 10 gems: 40 were left after the coin package, 30 now.
			Assert.Equal(30, Player.GetCurrency(StoreDataManager.Currency.gems));

			// Server and device are both brought to 500 gems (30 + 470) so the 50-gem upgrade can
			// be paid, leaving 450.
			server.Players.Values.Single().Currencies["gems"] = 500;
			Player.AddCurrency(StoreDataManager.Currency.gems, 470);
			Assert.True(Await<bool>(cb => StoreAPIHandler.UpgradePartLimit("body", 50, StoreDataManager.Currency.gems, cb)));
			Assert.Equal(30L, Player.Inventory["body"]);
			Assert.Equal(450, Player.GetCurrency(StoreDataManager.Currency.gems));

			var (drawn, draw) = Await<Dictionary<string, object>>(cb => StoreAPIHandler.DrawGashapon("draw_premium", "", cb));
			Assert.True(drawn);
			Assert.Single((List<object>)draw["rewards"]);
			Assert.True(Await<bool>(StoreAPIHandler.GetGashaponInfo));
			Assert.Equal(2, GameDataManager.StoreDataManager.DrawList.Count);

			int gems = Player.GetCurrency(StoreDataManager.Currency.gems);
			Assert.True(Await<Dictionary<string, object>>(VirtualStoreManager.Initialize).ok);
			// DevicePays is still false from the constructor, so the device declines the payment.
			var (paid, refusal) = Await<Dictionary<string, object>>(cb => StoreAPIHandler.PurchaseProduct("gems_small", cb));
			Assert.False(paid);
			Assert.Equal("PaymentDeclined", refusal["desc"]);
			// Once the device pays, the server rejects the receipt instead; either way the gems
			// don't change.
			UnityPurchasing.DevicePays = true;
			(paid, refusal) = Await<Dictionary<string, object>>(cb => StoreAPIHandler.PurchaseProduct("gems_small", cb));
			Assert.False(paid);
			Assert.Equal("SRVERR_RECEIPT_INVALID", refusal["error"]);
			Assert.Equal(gems, Player.GetCurrency(StoreDataManager.Currency.gems));
		}
	
		[Fact]
		public void OptionsKeepVolumesAndSkipDialogAndShowIdVersionAndLinks()
		{
			SignUp();
			ui.MoveToAction("OPTION");
			Engine.RunFrames(2);
			GameObject.Find("UI/Canvas/Option/BGM").GetComponent<UnityEngine.UI.Slider>().value = 0.25f;
			GameObject.Find("UI/Canvas/Option/SFX").GetComponent<UnityEngine.UI.Slider>().value = 0.5f;
			GameObject.Find("UI/Canvas/Option/SkipDialog").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
			Assert.Equal(0.25f, AudioManager.GetBGMVolume());
			Assert.Equal(0.5f, AudioManager.GetSFXVolume());
			Assert.True(GameLocalSaveManager.GetOptionData(GameLocalSaveManager.OptionKey.SKIP_DIALOG));
			Assert.Equal(GameLocalSaveManager.GetPlayerCredential()["playerId"], GameObject.Find("UI/Canvas/Option/PlayerId").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("Version 1.0", GameObject.Find("UI/Canvas/Option/Version").GetComponent<UnityEngine.UI.Text>().text);
			// Opened URLs are cleared first so the check sees only the two links tapped here.
			Application.OpenedUrls.Clear();
			Tap("UI/Canvas/Option/Terms/Button");
			Tap("UI/Canvas/Option/Privacy/Button");
			Assert.Equal(new[] { GlobalSettings.tosLink, GlobalSettings.privacyLink }, Application.OpenedUrls);

			// Leaving and reopening the options must show the values set before.
			ui.MoveToAction("BACK");
			ui.MoveToAction("OPTION");
			Engine.RunFrames(2);
			Assert.Equal(0.25f, GameObject.Find("UI/Canvas/Option/BGM").GetComponent<UnityEngine.UI.Slider>().value);
			Assert.True(GameObject.Find("UI/Canvas/Option/SkipDialog").GetComponent<UnityEngine.UI.Toggle>().isOn);
		}

		[Fact]
		public void AvatarsUnlockByLevelStageRankOrAlwaysAndTheSelectedOneIsSet()
		{
			SignUp();
			ui.MoveToAction("AVATAR");
			Engine.RunFrames(2);
			string[] boxes = GameObject.Find("UI/Canvas/AvatarSelect/DataBoxes").GetComponentsInChildren<UITextBox>()
				.Select(b => b.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text + "|" + b.transform.Find("Desc").GetComponent<UnityEngine.UI.Text>().text).ToArray();
			Assert.Equal(new[] { "Rookie|A new racer.", "Mechanic|Knows every part.", "???|Reach level 3 to unlock.", "???|Win Act 1 Stage 1-3 with rank 3 to unlock." }, boxes);

			string selected = null;
			var panel = (AvatarSelectPanel)ui.GetPanelView(MainUIController.PanelViewID.AvatarSelect);
			Action<string> setAvatar = panel.onCharacterSelected;
			// The panel's own handler is kept and called from the wrapper, so the test records the
			// chosen id while the avatar is still set on the server.
			panel.onCharacterSelected = id => { selected = id; setAvatar(id); };
			Tap("UI/Canvas/AvatarSelect/Prev/Button");
			Engine.RunFor(2f);
			Tap("UI/Canvas/AvatarSelect/Select/Button");
			Engine.RunFrames(3);
			Assert.Equal("AVATAR_02", selected);
			Assert.Equal("AVATAR_02", server.Players.Values.Single().Avatar);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);
		}
	}
}
