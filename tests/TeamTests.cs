/*
 * Tests the team client against a real local TCP team server and an in-process game server. The
 * constructor points ServerCommManager and RPCManager at these servers through environment
 * variables and adds TeamManager to the boot scene. It also subscribes a Recorder to every public
 * static TeamManager event by reflection, so each raised event lands in one log. Next runs frames
 * until a named event appears and removes it, so each expected event is consumed once, whatever
 * order other events arrive in. Peers are raw protobuf clients that sign up on the game server and
 * finish the session handshake to act as other members. Dispose disconnects and clears the
 * managers' static delegates so no handler carries into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ADI;
using Com.Dorvivo.Minilegend;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Status = TeamManager.MemberStatus;

namespace Game.Tests
{
	/// <summary>
	/// The team service on the game server and team server stand-ins: this program is one player
	/// (TeamManager over RPCManager, logged in through ServerCommManager); others are Peers.
	/// </summary>
	public class TeamTests : SceneTest, IDisposable
	{
		/// <summary>
		/// Built as a field initialiser, which runs before the constructor body, so its Url is
		/// ready when the constructor reads it.
		/// </summary>
		readonly GameServer.Server game = new GameServer.Server();
		/// <summary>
		/// Replaced by StartTeamServer when a test restarts the team server.
		/// </summary>
		TeamServer.Server teams;
		/// <summary>
		/// Shared with every Recorder, which appends under a lock on this list.
		/// </summary>
		readonly List<(string name, EventArgs args)> log = new List<(string, EventArgs)>();
		readonly List<Peer> peers = new List<Peer>();

		public TeamTests()
		{
			Environment.SetEnvironmentVariable(ServerCommManager.SERVER_URL_SETTING, game.Url);
			StartTeamServer();
			Host.BootScene.AddTeamManager();
			foreach (EventInfo ev in typeof(TeamManager).GetEvents(BindingFlags.Public | BindingFlags.Static))
			{
				// The second parameter of the handler's Invoke is the event's EventArgs type. On
				// is then made generic over it so the delegate signature matches.
				Type args = ev.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType;
				MethodInfo on = typeof(Recorder).GetMethod("On").MakeGenericMethod(args);
				ev.AddEventHandler(null, System.Delegate.CreateDelegate(ev.EventHandlerType, new Recorder { Name = ev.Name, Log = log }, on));
			}
		}

		void IDisposable.Dispose()
		{
			// Disconnect runs first. Then every non-public static delegate field of TeamManager
			// and RPCManager is set to null, which drops the Recorders and any callbacks this test
			// attached.
			TeamManager.Disconnect();
			foreach (Type t in new[] { typeof(TeamManager), typeof(RPCManager) })
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(System.Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
			// Peers close before the servers they talk to; base.Dispose comes last.
			peers.ForEach(p => p.Dispose());
			teams.Dispose();
			game.Dispose();
			base.Dispose();
		}

		class Recorder
		{
			public string Name;
			public List<(string, EventArgs)> Log;
			public void On<T>(object sender, T e) where T : EventArgs { lock (Log) Log.Add((Name, e)); }
		}

		void StartTeamServer()
		{
			// The new server shares the game server's data, and its port goes into the setting
			// read by the next Connect.
			teams = new TeamServer.Server(game);
			Environment.SetEnvironmentVariable(RPCManager.PORT_SETTING, teams.Port.ToString());
		}

		/// <summary>Runs frames until the TeamManager event comes, and takes it from the log.</summary>
		T Next<T>(string name) where T : EventArgs
		{
			// Up to 1000 frames with a 5 ms sleep each gives background threads time to deliver.
			// FindIndex takes the earliest matching entry.
			for (int i = 0; i < 1000; i++)
			{
				Engine.RunFrames(1);
				int at = log.FindIndex(e => e.name == name);
				if (at >= 0)
				{
					EventArgs args = log[at].args;
					log.RemoveAt(at);
					return (T)args;
				}
				Thread.Sleep(5);
			}
			// On timeout, the message lists the events that did arrive and are still unconsumed.
			throw new Xunit.Sdk.XunitException(name + " never came; got " + string.Join(", ", log.Select(e => e.name)));
		}

		void Login(string name = "Ann")
		{
			bool done = false;
			ServerCommManager.Signup(name, "1", "A", (ok, data) => done = ok);
			// done turns true only when signup reports success, so a failed signup fails the
			// assert after 500 frames.
			for (int i = 0; i < 500 && !done; i++) { Engine.RunFrames(1); Thread.Sleep(5); }
			Assert.True(done);
		}

		void LoginAndConnect()
		{
			Login();
			TeamManager.Connect();
			Next<EventArgs>("TeamConnected");
		}

		/// <summary>
		/// The id the game server gives to this program's current session.
		/// </summary>
		string MyId => game.SessionPlayer(ServerCommManager.Session).Id;

		string CreateTeam(string name = "Racers", bool approval = true)
		{
			TeamManager.CreateTeam(name, "E1", approval, "hi");
			// Returns the id of the first team in the TeamCreated event.
			return Next<TeamManager.TeamInfoEventArgs>("TeamCreated").teams[0].TeamID;
		}

		Peer NewPeer(string name)
		{
			var p = new Peer(game, teams.Port, name);
			peers.Add(p);
			return p;
		}

		/// <summary>Another player: a raw client of the team server.</summary>
		class Peer : IDisposable
		{
			readonly TcpClient client;
			readonly NetworkStream stream;
			readonly CodedInputStream input;
			public readonly string Id;

			public Peer(GameServer.Server game, int port, string name)
			{
				// Each peer signs up directly on the game server to get its own player id and
				// session.
				Dictionary<string, object> login = game.Handle("Signup", "{\"name\":\"" + name + "\"}");
				Id = login["playerId"].ToString();
				client = new TcpClient("127.0.0.1", port);
				stream = client.GetStream();
				// A five-second read timeout makes a missing message fail with an IOException
				// instead of blocking Next forever.
				stream.ReadTimeout = 5000;
				input = new CodedInputStream(stream);
				// The handshake order is SessionStart, then waiting for Handshake and echoing its
				// SessionId in HandshakeAck, then waiting for SessionReady.
				Send(new RPCMsg { SessionStart = new SessionStart { Session = (string)login["session"] } });
				Send(new RPCMsg { HandshakeAck = new HandshakeAck { SessionId = Next(RPCMsg.MsgOneofCase.Handshake).Handshake.SessionId } });
				Next(RPCMsg.MsgOneofCase.SessionReady);
			}

			/// <summary>
			/// Length-prefixed frames, the same format the team server reads.
			/// </summary>
			public void Send(RPCMsg m) => m.WriteDelimitedTo(stream);

			/// <summary>The next message of that kind (others are skipped).</summary>
			public RPCMsg Next(RPCMsg.MsgOneofCase kind)
			{
				// Messages of other kinds are read and thrown away until one of the asked kind
				// arrives.
				while (true)
				{
					var m = new RPCMsg();
					input.ReadMessage(m);
					if (m.MsgCase == kind) return m;
				}
			}

			/// <summary>
			/// Closing the socket ends the peer's connection, and the server then updates the
			/// team's online count.
			/// </summary>
			public void Dispose() => client.Close();
		}

		[Fact]
		public void TeamConnectsAfterLogin()
		{
			Login();
			TeamManager.Connect();
			Next<EventArgs>("TeamConnected");
			Assert.True(RPCManager.IsConnected());
		}

		[Fact]
		public void RefusedConnectionsRaiseTeamConnectionErrorAndDisconnect()
		{
			// No game server session (this server never handed it out): refused by the team server.
			TeamManager.Connect();
			Assert.Equal(401, Next<RPCErrorEventArgs>("TeamConnectionError").Code);
			Next<EventArgs>("TeamDisconnected");

			// No team server.
			Login();
			// With the team server gone, Connect fails at transport level and still raises
			// TeamDisconnected.
			teams.Dispose();
			TeamManager.Connect();
			Assert.Equal(RPCManager.TRANSPORT_ERROR, Next<RPCErrorEventArgs>("TeamConnectionError").Code);
			Next<EventArgs>("TeamDisconnected");
			Assert.False(RPCManager.IsConnected());
		}

		[Fact]
		public void ADisconnectDetachesTheHandlersUntilConnectIsCalledAgain()
		{
			LoginAndConnect();
			teams.Dispose();
			Next<EventArgs>("TeamDisconnected");
			Assert.False(RPCManager.IsConnected());

			// A fresh server on a new port; Connect must be called again to reach it.
			StartTeamServer();
			TeamManager.Connect();
			Next<EventArgs>("TeamConnected");
			TeamManager.LoadTeam();
			Next<TeamManager.TeamInfoEventArgs>("TeamLoaded");
			// After a few more frames, no second TeamConnected or TeamLoaded appears, so each
			// event was raised once and the handlers were not attached twice.
			Engine.RunFrames(5);
			Assert.DoesNotContain(log, e => e.name == "TeamConnected" || e.name == "TeamLoaded");
		}

		[Fact]
		public void TeamLifeRaisesEachEventWithTheServersData()
		{
			LoginAndConnect();
			string id = CreateTeam();
			TeamManager.SearchTeam("RAC");
			TeamManager.TeamInfo found = Assert.Single(Next<TeamManager.TeamInfoEventArgs>("TeamSearchResultReceived").teams);
			Assert.Equal((id, "Racers", Status.LEADER), (found.TeamID, found.Name, found.Status));
			// TeamSearchSent is still found after the results, because Next searches the whole log
			// rather than its head.
			Next<EventArgs>("TeamSearchSent");

			// Joining a team that asks for approval: the leader approves the request.
			Peer bob = NewPeer("Bob");
			// The team needs approval, so Bob's join request reaches the leader and he joins only
			// after SendJoinApproval.
			bob.Send(new RPCMsg { JoinTeam = new JoinTeam { TeamId = id } });
			Assert.Equal("Bob", Next<TeamManager.JoinRequestEventArgs>("JoinRequestReceived").Name);
			TeamManager.SendJoinApproval(bob.Id, true);
			Next<EventArgs>("JoinApprovalSent");
			TeamManager.JoinApprovalEventArgs approval = Next<TeamManager.JoinApprovalEventArgs>("JoinApprovalReceived");
			Assert.Equal((bob.Id, true, MyId), (approval.PlayerId, approval.Approved, approval.ApprovedBy));
			Assert.Equal(bob.Id, Next<TeamManager.JoinRequestEventArgs>("PlayerJoined").PlayerId);

			bob.Send(new RPCMsg { TeamChat = new TeamChat { Message = "yo" } });
			TeamManager.TeamChatEventArgs chat = Next<TeamManager.TeamChatEventArgs>("TeamChatReceived");
			Assert.Equal((bob.Id, "Bob", "yo"), (chat.Sender, chat.SenderName, chat.Message));
			TeamManager.SetTeamEmblem("E2");
			Assert.Equal("E2", Next<TeamManager.TeamInfoEventArgs>("TeamEmblemChanged").teams[0].Emblem);
			TeamManager.SetTeamMessage("go");
			Assert.Equal("go", Next<TeamManager.TeamInfoEventArgs>("TeamMessageChanged").teams[0].Motd);
			// The new message is broadcast to the other member as well.
			Assert.Equal("go", bob.Next(RPCMsg.MsgOneofCase.SetTeamMessage).SetTeamMessage.Message);

			TeamManager.PromotePlayer(bob.Id, Status.SUB_LEADER);
			Next<EventArgs>("PromoteMemberSent");
			Assert.Equal(Status.SUB_LEADER, Next<TeamManager.PlayerStatusChangeEventArgs>("PlayerStatusChanged").Position);
			TeamManager.KickPlayer(bob.Id);
			Assert.Equal("Bob", Next<TeamManager.PlayerLeftEventArgs>("PlayerKicked").Name);
			Next<EventArgs>("KickPlayerSent");
			TeamManager.Disband();
			Next<EventArgs>("Disbanded");
			// Disbanding deletes the team from the game server's data.
			Assert.Empty(game.Teams);

			// Joining an open team, then leaving it.
			Peer cid = NewPeer("Cid");
			// Cid's team is created with no approval setting, and this client's join goes through
			// at once.
			cid.Send(new RPCMsg { CreateTeam = new CreateTeam { Name = "Open" } });
			string open = cid.Next(RPCMsg.MsgOneofCase.TeamStatus).TeamStatus.TeamId;
			TeamManager.JoinTeam(open);
			Next<EventArgs>("JoinRequestSent");
			Assert.Equal(MyId, Next<TeamManager.JoinRequestEventArgs>("PlayerJoined").PlayerId);
			TeamManager.LeaveTeam();
			Next<EventArgs>("LeaveTeamSent");
			Assert.Equal(MyId, cid.Next(RPCMsg.MsgOneofCase.PlayerLeft).PlayerLeft.PlayerId);
		}

		[Fact]
		public void ErrorRepliesCarryTheTeamErrorCode()
		{
			LoginAndConnect();
			// An unknown team id gives TEAMID_NOTFOUND.
			TeamManager.JoinTeam("404");
			Assert.Equal((int)TeamManager.TeamErrorCodes.TEAMID_NOTFOUND, Next<RPCErrorEventArgs>("TeamError").Code);

			Peer bob = NewPeer("Bob");
			bob.Send(new RPCMsg { CreateTeam = new CreateTeam { Name = "Full" } });
			string full = bob.Next(RPCMsg.MsgOneofCase.TeamStatus).TeamStatus.TeamId;
			// A limit of 1 leaves no room beside Bob, so joining gives TEAM_FULL. Raising it to 2
			// lets this client join as a plain member, who cannot kick and, while in a team,
			// cannot create another.
			game.Teams[full].Limit = 1;
			TeamManager.JoinTeam(full);
			Assert.Equal((int)TeamManager.TeamErrorCodes.TEAM_FULL, Next<RPCErrorEventArgs>("TeamError").Code);

			game.Teams[full].Limit = 2;
			TeamManager.JoinTeam(full);
			Next<EventArgs>("JoinRequestSent");
			TeamManager.KickPlayer(bob.Id);
			Assert.Equal((int)TeamManager.TeamErrorCodes.INSUFFICIENT_PRIVILEGES, Next<RPCErrorEventArgs>("TeamError").Code);
			TeamManager.CreateTeam("Mine", "", false, "");
			Assert.Equal((int)TeamManager.TeamErrorCodes.IN_TEAM, Next<RPCErrorEventArgs>("TeamError").Code);
		}

		[Fact]
		public void HistoryReplaysTheTeamsEventsAndRankingsAndOnlineCountsArrive()
		{
			LoginAndConnect();
			// Without approval, Bob's join takes effect at once, so the history holds his join,
			// his chat and the new message in that order.
			string id = CreateTeam(approval: false);
			Peer bob = NewPeer("Bob");
			bob.Send(new RPCMsg { JoinTeam = new JoinTeam { TeamId = id } });
			bob.Send(new RPCMsg { TeamChat = new TeamChat { Message = "yo" } });
			Next<TeamManager.TeamChatEventArgs>("TeamChatReceived");
			TeamManager.SetTeamMessage("go");
			Next<TeamManager.TeamInfoEventArgs>("TeamMessageChanged");

			TeamManager.GetEventHistory();
			List<TeamManager.EventHistory> history = Next<TeamManager.EventHistoryEventArgs>("EventHistoryReceived").History;
			Assert.Equal(new[] { "PlayerJoined", "TeamChat", "SetTeamMessage" }, history.Select(h => h.Type));
			// Each history entry carries the same event-args type the live event would.
			Assert.Equal("yo", ((TeamManager.TeamChatEventArgs)history[1].Data).Message);
			Assert.Equal(("Racers", "go"), (((TeamManager.TeamInfoEventArgs)history[2].Data).teams[0].Name, ((TeamManager.TeamInfoEventArgs)history[2].Data).teams[0].Motd));

			bob.Dispose();
			// Closing Bob's connection leaves this client as the only member online.
			Assert.Equal(1, Next<TeamManager.MembersOnlineEventArgs>("MembersOnlineUpdated").Online);

			Peer cid = NewPeer("Cid");
			cid.Send(new RPCMsg { CreateTeam = new CreateTeam { Name = "Top" } });
			string top = cid.Next(RPCMsg.MsgOneofCase.TeamStatus).TeamStatus.TeamId;
			// The lock keeps this write from overlapping server threads that use game. With 500
			// points, Cid's team ranks above Racers.
			lock (game) game.Teams[top].RankingPts = 500;
			TeamManager.GetTeamRanking(id);
			TeamManager.TeamRanking mine = Assert.Single(Next<TeamManager.TeamRankingEventArgs>("GetTeamRankingResult").rankings);
			// The team's ranking reports rank 2 and both of its members.
			Assert.Equal((id, 2, 2), (mine.TeamID, mine.Rank, mine.Members.Count));
			TeamManager.GetTeamRankingTable();
			Assert.Equal(new[] { "Top", "Racers" }, Next<TeamManager.TeamRankingEventArgs>("GetTeamRankingTableResult").rankings.Select(r => r.Name));
		}

		[Fact]
		public void GetTeamInfoFetchesOverHttpCachesForAMinuteAndOffersARetryOnFailure()
		{
			// The UI is added because a failed fetch shows a popup.
			Host.BootScene.AddManagers();
			Host.BootScene.AddUI();
			Login();
			// Written under the lock on game, as server threads read Teams.
			lock (game) game.Teams["7"] = new GameServer.Team { Id = "7", Name = "Racers" };
			var got = new List<(bool ok, Dictionary<string, object> data)>();
			Action<bool, Dictionary<string, object>> callback = (ok, data) => got.Add((ok, data));
			void Wait(int count) { for (int i = 0; i < 500 && got.Count < count; i++) { Engine.RunFrames(1); Thread.Sleep(5); } }

			TeamManager.GetTeamInfo("7", callback);
			Wait(1);
			Assert.Equal((true, "Racers"), (got[0].ok, got[0].data["name"]));
			game.Teams["7"].Name = "Renamed";
			// Within a minute the answer comes from the cache, straight away, so got[1] exists
			// without running frames and still holds the old name.
			TeamManager.GetTeamInfo("7", callback);
			Assert.Equal("Racers", got[1].data["name"]);

			var cached = (Dictionary<string, object>)got[1].data;
			// The callback hands out the cache's own dictionary. Moving its updateTime 61 seconds
			// back makes the next call fetch again and get the new name.
			cached["updateTime"] = DateTime.UtcNow.AddSeconds(-61);
			TeamManager.GetTeamInfo("7", callback);
			Wait(3);
			Assert.Equal("Renamed", got[2].data["name"]);

			// No team 8 exists, so the fetch fails and a popup appears. Pressing its second button
			// ends with the callback receiving false and null.
			TeamManager.GetTeamInfo("8", callback);
			PopupPanel popup = null;
			for (int i = 0; i < 500 && (popup = MainUIController.Instance.FrontUICanvas.GetComponentInChildren<PopupPanel>()) == null; i++) { Engine.RunFrames(1); Thread.Sleep(5); }
			Engine.RunFrames(1);
			ExecuteEvents.Execute(popup.ButtonList[1].gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);
			Engine.RunFrames(1);
			Assert.Equal((false, (Dictionary<string, object>)null), got[3]);
		}

		[Fact]
		public void RPCMsgRoundTripsThroughDelimitedFrames()
		{
			var history = new EventHistory();
			history.History.Add(new RPCMsg { TeamChatReceived = new TeamChatReceived { Sender = "1", Message = "yo" } });
			var sent = new[] { new RPCMsg { EventHistory = history }, new RPCMsg { TeamError = new TeamError { Code = 3, Msg = "no" } } };
			var frames = new MemoryStream();
			// Both messages go into one stream as delimited frames and are parsed back in order.
			// Protobuf value equality compares them with the originals.
			foreach (RPCMsg m in sent) m.WriteDelimitedTo(frames);
			frames.Position = 0;
			Assert.Equal(sent, sent.Select(_ => RPCMsg.Parser.ParseDelimitedFrom(frames)));
			// ToString prints the message as JSON, including nested history entries.
			Assert.Contains("\"teamChatReceived\": { \"sender\": \"1\", \"message\": \"yo\" }", sent[0].ToString());
		}
	}

	public class TeamAreaTests : SceneTest
	{
		[Fact]
		public void GuildBriefingsPageThroughTheGuilds()
		{
			// GuildData serves a fixed set of four guilds.
			Assert.Equal(4, GuildData.GetRankedPlayerDataTotalNum());
			// Paging takes a start index and a count; index 2 begins the second page of two.
			Assert.Equal(new[] { "Avengers", "Power Ranger" }, GuildData.AcceptLoadGuildsBriefingData(0, 2).Select(g => g.Name));
			GuildData mamamia = GuildData.AcceptLoadGuildsBriefingData(2, 2)[0];
			Assert.Equal(("Mamamia", 37, 50, 200327), (mamamia.Name, mamamia.MemberNum, mamamia.MaxMemberNum, mamamia.Score));
		}

		[Fact]
		public void TeamContentSwitchesBetweenChatSearchAndCreate()
		{
			MainUIController ui = Host.BootScene.AddUI();
			Text option = Add<Text>("OptionTitle");
			// Set assigns the named fields the view normally gets wired with.
			Set(ui, "menuOptionTitle", option);
			var content = Add<TeamContent>("Team");
			Set(content, "searchPanel", Add<SearchTeamPanel>("Search", content.transform));
			Set(content, "teamChatPanel", Add<TeamChatPanel>("Chat", content.transform));
			// CHAT shows only the chat panel, SEARCH only the search panel, and CREATE hides both.
			foreach ((string name, bool search, bool chat) in new[] { ("CHAT", false, true), ("SEARCH", true, false), ("CREATE", false, false) })
			{
				content.SetupUI(name);
				Assert.Equal((search, chat), (content.SearchPanel.gameObject.activeSelf, content.TeamChatPanel.gameObject.activeSelf));
			}
			// The switch button's text is shown in the option title wired into the UI controller.
			content.SetSwitchButtonText("Search");
			Assert.Equal("Search", option.text);
		}
	}
}
