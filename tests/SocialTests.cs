/*
 * Runs the friends, add-friend, search, car-compare and mailbox screens end to end. Each test
 * first writes friendships, requests, gift times or mails straight into the server's player
 * records, then moves the UI state machine to a screen with Enter. It then taps controls and
 * checks both the rows on screen and the server's records. The constructor signs Ann up through
 * PlayerAPIHandler and reloads her parts, so every test starts logged in as Ann while Bob and Cara
 * already exist. The helpers find active cells, read texts and send clicks, running frames around
 * each step so handlers and refreshes finish before the asserts.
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
	/// <summary>Friends and mail: Ann plays; Bob, Cara and Dan are other players on the game server stand-in.</summary>
	public class SocialTests : ServerTest
	{
		/// <summary>
		/// Server-side records for the three players. ann can only be looked up after the client's
		/// signup, because the server assigns her id.
		/// </summary>
		readonly GameServer.Player ann, bob, cara;

		public SocialTests()
		{
			// Bob and Cara are registered through the server's Signup handler directly, with no
			// client involved.
			bob = Other("Bob");
			cara = Other("Cara");
			bool done = false;
			// The signup callback ignores its result and chains the parts reload. done is set only
			// from the reload's outcome, so a failed reload leaves it false and Until fails the
			// constructor.
			PlayerAPIHandler.Signup("Ann", "AVATAR_01", "PACK_A", ok => PlayerAPIHandler.ReloadPlayerPartsData(loaded => done = loaded));
			Until(() => done);
			// Single needs exactly one player named Ann; none or a duplicate throws.
			ann = Named("Ann");
		}

		/// <summary>
		/// The lookup indexes server.Players by the playerId from the Signup reply. The test
		/// therefore holds the server's own record, and changing it changes what the server returns
		/// to the client.
		/// </summary>
		GameServer.Player Other(string name) => server.Players[server.Handle("Signup", "{\"name\":\"" + name + "\",\"avatar\":\"AVATAR_02\"}")["playerId"].ToString()];
		GameServer.Player Named(string name) => server.Players.Values.Single(p => p.Name == name);

		/// <summary>
		/// Writes both directions of the friendship with the same start time, daysAgo days in the
		/// past. For example, 0.5 gives a friendship that began twelve hours ago.
		/// </summary>
		static void Befriend(GameServer.Player a, GameServer.Player b, double daysAgo) => a.Friends[b.Id] = b.Friends[a.Id] = DateTime.UtcNow.AddDays(-daysAgo);

		static void Until(Func<bool> done)
		{
			// Polls for up to 50 frames and stops early once the condition holds. The assert that
			// follows fails the test instead of letting it hang.
			for (int i = 0; i < 50 && !done(); i++) Engine.RunFrames(1);
			Assert.True(done());
		}

		/// <summary>Moves through the UI's events, then waits for the state's data.</summary>
		void Enter(params string[] events)
		{
			foreach (string e in events) ui.MoveToAction(e);
			// The Loader panel disappears once the state's data has arrived. The three extra
			// frames let the new panel build its rows.
			Until(() => ui.GetPanelView(MainUIController.PanelViewID.Loader) == null);
			Engine.RunFrames(3);
		}

		UIPanelView Panel(MainUIController.PanelViewID id) => ui.GetPanelView(id);

		/// <summary>
		/// The search includes inactive objects, but the filter keeps only those active in the
		/// hierarchy, so cells hidden by a parent are left out. Results follow hierarchy order,
		/// which is display order.
		/// </summary>
		static T[] Shown<T>(Component c) where T : Component => c.GetComponentsInChildren<T>(true).Where(x => x.gameObject.activeInHierarchy).ToArray();
		/// <summary>
		/// Transform.Find returns null for a missing path, so a wrong path ends in a
		/// NullReferenceException here rather than a false assert.
		/// </summary>
		static string Text(Component c, string path) => c.transform.Find(path).GetComponent<Text>().text;
		static bool Active(Component c, string path) => c.transform.Find(path).gameObject.activeSelf;
		/// <summary>
		/// Returns null when no row has that name, and throws when two rows share it.
		/// </summary>
		static FriendInfoCell Row(Component panel, string name) => Shown<FriendInfoCell>(panel).SingleOrDefault(r => Text(r, "Name") == name);
		/// <summary>
		/// Section headers are ItemTextCell and contribute their own Text; every other cell
		/// contributes its Name child's text. The result is headers and player names interleaved in
		/// screen order.
		/// </summary>
		static string[] Lines(Component panel) => Shown<ItemCell>(panel).Select(c => c is ItemTextCell t ? t.Text : Text(c, "Name")).ToArray();

		static void Tap(Component c, string path = null)
		{
			Engine.RunFrames(1);
			// The click goes straight to the target's pointer-click handlers without raycasting,
			// so overlapping UI can't swallow it. One frame before and three after give layout and
			// the handler's refresh time to run.
			ExecuteEvents.Execute((path == null ? c.transform : c.transform.Find(path)).gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);
			Engine.RunFrames(3);
		}

		/// <summary>
		/// Treats the last PopupPanel in hierarchy order as the front one. Returns null when no
		/// popup is open.
		/// </summary>
		static PopupPanel TopPopup() => MainUIController.Instance.FrontUICanvas.GetComponentsInChildren<PopupPanel>().LastOrDefault();

		[Fact]
		public void FriendListShowsRequestsAndFriendsGiftsAndRemovesAfterConfirming()
		{
			// Bob has been a friend for two days and Cara only has Ann's pending request, so she
			// appears under the sent-requests header and is not counted in 1/30.
			Befriend(ann, bob, 2);
			ann.SentRequests.Add(cara.Id);
			Enter("SOCIETY", "FRIENDS");

			var panel = Panel(MainUIController.PanelViewID.SocialFriend);
			Assert.Equal(new[] { "Requests you sent", "Cara", "FRIENDS", "Bob" }, Lines(panel));
			Assert.Equal("1/30", Text(panel, "FriendCount"));
			Assert.False(Active(Row(panel, "Cara"), "Gift"));
			Assert.True(Row(panel, "Bob").transform.Find("Gift").GetComponent<Button>().interactable);

			// Gift all mails Bob a gift carrying Ann's friend code. It then disables his Gift
			// button and starts his timer text.
			Tap(panel, "GiftAll");
			// Extra frames cover the server round trip behind the gift.
			Engine.RunFrames(5);
			Assert.Contains(bob.Mails.Values, m => m.Contains("GIFT_MAIL") && m.Contains(ann.FriendCode));
			Assert.False(Row(panel, "Bob").transform.Find("Gift").GetComponent<Button>().interactable);
			Assert.NotEqual("", Text(Row(panel, "Bob"), "GiftTimer"));

			Tap(Row(panel, "Bob"), "Remove");
			Assert.Equal("Remove Bob from your friends?", Answer("Yes"));
			// A sent-request row uses the same removal prompt; confirming it cancels the request,
			// which empties ann.SentRequests.
			Tap(Row(panel, "Cara"), "Remove");
			Assert.Equal("Remove Cara from your friends?", Answer("Yes"));
			Engine.RunFrames(3);
			Assert.Empty(ann.Friends);
			// Removal clears both sides of the friendship, not just Ann's list.
			Assert.Empty(bob.Friends);
			Assert.Empty(ann.SentRequests);
			Assert.Equal(new[] { "Requests you sent", "FRIENDS" }, Lines(panel));
		}

		[Fact]
		public void AFriendIsKeptForADayAndGiftedOnceADay()
		{
			Befriend(ann, bob, 0.5);
			Befriend(ann, cara, 3);
			ann.GiftTimes[cara.Id] = DateTime.UtcNow.AddHours(-23);
			Enter("SOCIETY", "FRIENDS");
			var panel = Panel(MainUIController.PanelViewID.SocialFriend);

			// Removing Bob is refused on the device, without a call.
			Tap(Row(panel, "Bob"), "Remove");
			Assert.Equal("A friend can't be removed within a day of becoming friends.", Answer("Ok"));
			Assert.True(ann.Friends.ContainsKey(bob.Id));

			// Gift all skips Cara, gifted 23 hours ago.
			Tap(panel, "GiftAll");
			Engine.RunFrames(5);
			// Exactly one gift mail reaches Bob, and Cara gets none.
			Assert.Single(bob.Mails.Values, m => m.Contains("GIFT_MAIL"));
			Assert.DoesNotContain(cara.Mails.Values, m => m.Contains("GIFT_MAIL"));

			// Cara's gift button waits; a gift sent anyway is refused by the server.
			Assert.False(Row(panel, "Cara").transform.Find("Gift").GetComponent<Button>().interactable);
			bool? sent = null;
			// Calling SocialManager directly goes around the disabled button, so it is the
			// server's own once-a-day check that refuses. The callback reports false and the
			// client shows the server's message.
			GameDataManager.SocialManager.SendGiftPoints(cara.FriendCode, cara.Id, ok => sent = ok, false);
			Until(() => sent != null);
			Assert.False(sent);
			Assert.Equal("Gift points can be sent to a friend once a day.", Answer("Ok"));
		}

		[Fact]
		public void AddFriendsListsRequestsAndRecommendedPlayersAndHidesHandledRows()
		{
			// Dan exists only in this test. Both he and Bob send Ann a request, while Cara, with
			// no link to Ann, is listed under recommended players.
			var dan = Other("Dan");
			bob.SentRequests.Add(ann.Id);
			dan.SentRequests.Add(ann.Id);
			Enter("SOCIETY", "FRIENDS", "ADD_FRIENDS");

			var panel = Panel(MainUIController.PanelViewID.SocialAddFriend);
			Assert.Equal(new[] { "Requests to you", "Bob", "Dan", "Recommended players", "Cara" }, Lines(panel));
			Assert.True(Active(Row(panel, "Bob"), "Accept"));
			Assert.True(Active(Row(panel, "Cara"), "Add"));

			// Accept makes Bob a friend, Remove on a received request deletes Dan's request, and
			// Add sends Cara a request. Each handled row then disappears while both section
			// headers stay.
			Tap(Row(panel, "Bob"), "Accept");
			Tap(Row(panel, "Dan"), "Remove");
			Tap(Row(panel, "Cara"), "Add");
			Assert.True(ann.Friends.ContainsKey(bob.Id));
			Assert.Empty(dan.SentRequests);
			Assert.Equal(new[] { cara.Id }, ann.SentRequests);
			Assert.Equal(new[] { "Requests to you", "Recommended players" }, Lines(panel));
		}

		[Fact]
		public void SearchSendsTheTypedCodeAndTheResultCanBeAdded()
		{
			Enter("SOCIETY", "FRIENDS", "ADD_FRIENDS");
			Tap(Panel(MainUIController.PanelViewID.SocialAddFriend), "Search");
			var search = Panel(MainUIController.PanelViewID.SocialSearchFriendPop);

			// An empty code is sent as typed: no player has it, and the search stays open.
			Tap(search, "Search/Button");
			Assert.Equal("No player has this friend code.", Answer("Ok"));
			Assert.NotNull(Panel(MainUIController.PanelViewID.SocialSearchFriendPop));

			// Setting InputField.text directly skips typing events; the search reads whatever text
			// is in the field.
			search.transform.Find("Code").GetComponent<InputField>().text = cara.FriendCode;
			Tap(search, "Search/Button");
			var result = Panel(MainUIController.PanelViewID.SocialSearchFriendResultPop);
			// A found code closes the search popup and opens the result popup; adding from the
			// result then closes that popup too.
			Assert.Null(Panel(MainUIController.PanelViewID.SocialSearchFriendPop));
			Assert.Equal("Cara", Text(result, "Player/Name"));
			Assert.True(Active(result, "Player/Add"));
			Tap(result, "Player/Add");
			Assert.Equal(new[] { cara.Id }, ann.SentRequests);
			Assert.Null(Panel(MainUIController.PanelViewID.SocialSearchFriendResultPop));
		}

		[Fact]
		public void TabsSwitchTheGroupsStatesAndShowTheFriendCount()
		{
			Befriend(ann, bob, 2);
			Enter("SOCIETY", "FRIENDS");
			var tabs = Panel(MainUIController.PanelViewID.SocialGroup);
			// The tab group panel shows the same friend count as the friends list.
			Assert.Equal("1/30", Text(tabs, "FriendCount"));
			Assert.True(Active(tabs, "Tabs/Friends/Selected"));
			// Gift points start at zero both in the player data and in the top menu's text.
			Assert.Equal(0, GameDataManager.PlayerDataManager.GetCurrency(StoreDataManager.Currency.giftpoints));
			Assert.Equal("0", MainUIController.MenuPair.PlayerInfo.transform.Find("GiftPoints").GetComponent<Text>().text);

			// Switching tabs changes the state machine's state but keeps the same SocialGroup
			// panel instance, which Assert.Same checks. Only the Selected markers swap.
			Tap(tabs, "Tabs/AddFriends/Button");
			Assert.Equal("AddFriends", ui.UIFsm.Fsm.ActiveStateName);
			Assert.Same(tabs, Panel(MainUIController.PanelViewID.SocialGroup));
			Assert.True(Active(tabs, "Tabs/AddFriends/Selected"));
			Assert.False(Active(tabs, "Tabs/Friends/Selected"));

			Tap(tabs, "Tabs/Friends/Button");
			Assert.Equal("Friends", ui.UIFsm.Fsm.ActiveStateName);
			Assert.NotNull(Panel(MainUIController.PanelViewID.SocialFriend));
		}

		[Fact]
		public void AFriendsCarShowsBesideThePlayersAndATestRaceRunsAgainstItsGhost()
		{
			Befriend(ann, bob, 2);
			// Bob's car has the faster motor.
			string bobMotor = bob.Parts.Keys.Single(id => bob.Parts[id].Contains("carId") && bob.Parts[id].Contains("\"motor\""));
			bob.Parts[bobMotor] = bob.Parts[bobMotor].Replace("m_01", "m_02");
			Enter("SOCIETY", "FRIENDS");
			Tap(Panel(MainUIController.PanelViewID.SocialGroup), "Tabs/AddFriends/Button");
			// Enter with no events only waits for the AddFriends state's loader to finish.
			Enter();
			CarRoomController room = CarRoomController.Instance;

			// Cara, recommended: her car beside Ann's, then Back.
			Tap(Row(Panel(MainUIController.PanelViewID.SocialAddFriend), "Cara"), "Home");
			var carInfo = Panel(MainUIController.PanelViewID.CarInfo);
			Assert.Equal("sh_01", Text(carInfo, "CarName"));
			Assert.True(Active(carInfo, "Compare"));
			// A car's id is its owner's player id followed by "-car1". The camera moves to the
			// friend-car point while the info panel is open.
			Assert.Equal(cara.Id + "-car1", room.CustomModelCar.CarData.id);
			Assert.Equal(CustomizingRoom.CameraPointID.FriendCar, room.CameraPoint);
			// The global Back closes the car info, returns the camera to the TimeAttack point and
			// shows the add-friend panel again.
			ui.AcceptGlobalBackButtonClick();
			Engine.RunFrames(2);
			Assert.Null(Panel(MainUIController.PanelViewID.CarInfo));
			Assert.Equal(CustomizingRoom.CameraPointID.TimeAttack, room.CameraPoint);
			Assert.True(Panel(MainUIController.PanelViewID.SocialAddFriend).gameObject.activeSelf);

			// Bob, a friend: his card's RACE starts a test race against his ghost.
			Tap(Panel(MainUIController.PanelViewID.SocialGroup), "Tabs/Friends/Button");
			Enter();
			Tap(Row(Panel(MainUIController.PanelViewID.SocialFriend), "Bob"), "Home");
			var card = (PlayerInfoPopup)TopPopup();
			// Because Bob is a friend, his card offers Race and DelFriend but not AddFriend.
			Assert.True(Active(card, "Race") && Active(card, "DelFriend") && !Active(card, "AddFriend"));
			Tap(card, "Race");
			Assert.Equal("TestRace", ui.UIFsm.Fsm.ActiveStateName);
			Assert.Null(TopPopup());
			Assert.False(MainUIController.MenuPair.gameObject.activeSelf);
			RaceManager race = RaceManager.Instance;
			Assert.Equal(RaceMode.TEST_TA, race.Mode);
			// Ann's car comes first and drives for real; Bob's car follows as the ghost, with
			// shadow set to true.
			Assert.Equal(new[] { ann.Id + "-car1", bob.Id + "-car1" }, race.Cars.Select(c => c.id));
			Assert.Equal(new[] { false, true }, race.Cars.Select(c => c.shadow));
			Assert.Equal("STAGE_1_2", race.StageData["stageId"]);

			RaceStatusPanelView hud = (RaceStatusPanelView)Panel(MainUIController.PanelViewID.RaceStatus);
			// The lambda's checks run during the race. After 12 seconds of engine time, both cars'
			// progress lies between 0.1 and 0.9, the player is moving on lap 2, and the first lap
			// time lies between 5000 and 12000.
			RunRace(3.2f, () =>
			{
				Engine.RunFor(12f);
				Assert.All(hud.GetComponentInChildren<ProgressBox>().CarProgress, p => Assert.InRange(p, 0.1f, 0.9f));
				Assert.True(hud.Speed > 0f && hud.Lap == 2);
				Assert.InRange(hud.GetComponentInChildren<LapRecordBox>().GetLapTimes()[0], 5000, 12000);
			});
			// With Bob's car carrying the faster motor, the result is LOSE after three laps. Ok
			// returns to the Friends state and shows the menu bar again.
			Assert.Equal("LOSE", Text(hud, "Result/Title"));
			Assert.Equal(3, hud.Lap);
			Tap(hud, "Result/Ok");
			Assert.Equal("Friends", ui.UIFsm.Fsm.ActiveStateName);
			Assert.NotNull(Panel(MainUIController.PanelViewID.SocialFriend));
			Assert.True(MainUIController.MenuPair.gameObject.activeSelf);
		}

		[Fact]
		public void MailboxListsRewardAndMessageMailsAndReportsAClickedMail()
		{
			Befriend(ann, bob, 2);
			// Clearing Bob's gift times lets the server's daily check pass, so his SendGiftPoints
			// call produces a real gift mail to Ann.
			bob.GiftTimes.Clear();
			server.Handle("SendGiftPoints", "{\"session\":\"" + Session(bob) + "\",\"friendCode\":\"" + ann.FriendCode + "\"}");
			server.SendMail(ann, "system", new Dictionary<string, object> { { "title", "NEWS" } });
			// A reward mail holding a mystery reward of 1 and 7 coins. Its unknown type later
			// shows as an empty cell.
			server.SendMail(ann, "system", new Dictionary<string, object> { { "reason", "AD_REWARD_TO_MAIL" }, { "rewards", new List<object> {
				new Dictionary<string, object> { { "type", "mystery" }, { "qty", 1 } }, new Dictionary<string, object> { { "type", "coins" }, { "qty", 7 } } } } });
			// A message mail written straight into Ann's mails, with an expiry one day in the
			// past. It is not among the listed titles.
			ann.Mails["old"] = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "msgType", "message" }, { "expires", DateTime.UtcNow.AddDays(-1).ToString("o") },
				{ "payload", new Dictionary<string, object> { { "title", "OLD" } } } });
			Enter("MAILS");

			var panel = Panel(MainUIController.PanelViewID.Mails);
			MailCell[] mails = Shown<MailCell>(panel);
			// The list starts with a welcome mail that this test did not send; every listed mail
			// begins marked New.
			Assert.Equal(new[] { "Welcome to the race!", "Gift points from Bob", "NEWS", "Your reward for watching the ad was sent to your mail." }, mails.Select(m => m.Title));
			Assert.All(mails, m => Assert.True(Active(m, "New")));
			// The gift mail shows one reward cell reading 10 with the giftpoints icon.
			Assert.Equal(new[] { "10" }, Shown<PartItemCell>(mails[1]).Select(r => r.Text));
			Assert.Equal("giftpoints", Shown<PartItemCell>(mails[1])[0].icon.name);
			// The unknown reward type keeps a blank cell.
			Assert.Equal(new[] { "", "7" }, Shown<PartItemCell>(mails[3]).Select(r => r.Text));

			// Opening the NEWS mail clears its New marker and saves it as read under MailIds[2].
			// MailIds must therefore line up with the cell order.
			Tap(mails[2], "Open");
			Assert.False(Active(mails[2], "New"));
			Assert.True(GameLocalSaveManager.IsMailRead(GameDataManager.PlayerDataManager.MailIds[2]));
		}

		/// <summary>A session of another player, as its login hands out.</summary>
		string Session(GameServer.Player p) => server.Handle("LoginByCredentials", "{\"playerId\":\"" + p.Id + "\",\"secret\":\"" + p.Secret + "\"}")["session"].ToString();

		[Fact]
		public void AddFriendsBuildsEitherListAloneAndCallsBack()
		{
			bob.SentRequests.Add(ann.Id);
			Enter("SOCIETY", "FRIENDS", "ADD_FRIENDS");
			var panel = (SocialAddFriendPanel)Panel(MainUIController.PanelViewID.SocialAddFriend);
			int done = 0;
			// Each call passes one list and null for the other. Both callbacks fire, and rows from
			// both calls remain, so building one list does not clear the rows of the other.
			panel.SetData(GameDataManager.SocialManager.ReceivedRequestsList, null, () => done++);
			panel.SetData(null, GameDataManager.SocialManager.RecommendList, () => done++);
			Engine.RunFrames(1);
			Assert.Equal(2, done);
			Assert.NotNull(Row(panel, "Bob"));
			Assert.NotNull(Row(panel, "Cara"));
		}
	}
}
