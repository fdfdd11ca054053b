// Stand-in for the game's team RPC server (a game's server: not rebuilt). A TcpListener on
// 127.0.0.1 reading and writing length-delimited RPCMsg frames. A connection opens with the
// session handshake: SessionStart must carry a session the game server stand-in handed out (else
// RpcError and the connection closes). The teams are the game server's (GameServer.Server.Teams),
// changed under its lock; each request is answered from them, and the changes a team's members
// must see are pushed to those online and kept in the team's event history.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Com.Dorvivo.Minilegend;
using Google.Protobuf;
using Codes = TeamManager.TeamErrorCodes;

namespace TeamServer
{
	public class Server : IDisposable
	{
		const int PENDING = (int)TeamManager.MemberStatus.PENDING, LEADER = (int)TeamManager.MemberStatus.LEADER,
			SUB_LEADER = (int)TeamManager.MemberStatus.SUB_LEADER, MEMBER = (int)TeamManager.MemberStatus.MEMBER;
		const int HISTORY_LIMIT = 50;

		/// <summary>A refused request: answered with TeamError.</summary>
		class Fault : Exception
		{
			public readonly Codes Code;
			public Fault(Codes code, string msg = null) : base(msg ?? code.ToString()) { Code = code; }
		}

		class Session
		{
			public NetworkStream Stream;
			public GameServer.Player Player;

			public void Send(RPCMsg m)
			{
				lock (this)
				{
					try { m.WriteDelimitedTo(Stream); }
					catch (Exception) { }
				}
			}
		}

		readonly TcpListener listener;
		readonly GameServer.Server game;
		readonly List<Session> online = new List<Session>();
		readonly Dictionary<string, List<RPCMsg>> history = new Dictionary<string, List<RPCMsg>>();
		int nextTeamId = 1;

		/// <summary>The ranking event the team rankings belong to.</summary>
		public string RankingEventId = "1";
		public int Port { get; }

		public Server(GameServer.Server game, int port = 0)
		{
			this.game = game;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		public void Dispose()
		{
			listener.Stop();
			lock (game) foreach (Session s in online) s.Stream.Close();
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient c;
				try { c = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(c));
			}
		}

		void Serve(TcpClient c)
		{
			var s = new Session { Stream = c.GetStream() };
			try
			{
				var input = new CodedInputStream(s.Stream);
				RPCMsg start = Read(input);
				GameServer.Player p = game.SessionPlayer(start.SessionStart?.Session);
				if (p == null) { s.Send(new RPCMsg { RpcError = new RPCError { Code = 401, Msg = "Unknown session" } }); return; }
				string id = Guid.NewGuid().ToString("N");
				s.Send(new RPCMsg { Handshake = new Handshake { SessionId = id } });
				if (Read(input).HandshakeAck?.SessionId != id) { s.Send(new RPCMsg { RpcError = new RPCError { Code = 400, Msg = "Bad handshake" } }); return; }
				lock (game)
				{
					s.Player = p;
					online.Add(s);
					s.Send(new RPCMsg { SessionReady = new SessionReady { PlayerId = p.Id } });
					SendOnline(TeamOf(p));
				}
				while (!input.IsAtEnd)
				{
					RPCMsg m = Read(input);
					lock (game) Handle(s, m);
				}
			}
			catch (Exception) { }
			finally
			{
				lock (game) if (online.Remove(s)) SendOnline(TeamOf(s.Player));
				c.Close();
			}
		}

		static RPCMsg Read(CodedInputStream input)
		{
			var m = new RPCMsg();
			input.ReadMessage(m);
			return m;
		}

		void Handle(Session s, RPCMsg m)
		{
			GameServer.Player p = s.Player;
			GameServer.Team t = TeamOf(p);
			GameServer.TeamMember me = t?.Members.Find(x => x.Player == p);
			try
			{
				switch (m.MsgCase)
				{
					case RPCMsg.MsgOneofCase.LoadTeam:
					{
						var list = new TeamList();
						foreach (GameServer.Team team in game.Teams.Values.Where(x => x.Members.Any(y => y.Player == p))) list.Teams.Add(Status(team, p));
						s.Send(new RPCMsg { TeamList = list });
						break;
					}
					case RPCMsg.MsgOneofCase.CreateTeam:
					{
						if (t != null) throw new Fault(Codes.IN_TEAM);
						if (m.CreateTeam.Name.Trim().Length == 0) throw new Fault(Codes.UNKNOWN, "Empty name");
						t = new GameServer.Team { Id = (nextTeamId++).ToString(), Name = m.CreateTeam.Name, Emblem = m.CreateTeam.Emblem, Motd = m.CreateTeam.Motd, Approval = m.CreateTeam.Approval };
						CancelRequests(p);
						t.Members.Add(new GameServer.TeamMember { Player = p, Status = LEADER });
						game.Teams[t.Id] = t;
						s.Send(new RPCMsg { TeamStatus = Status(t, p) });
						break;
					}
					case RPCMsg.MsgOneofCase.JoinTeam:
					{
						GameServer.Team team = Find(m.JoinTeam.TeamId);
						if (t != null) throw new Fault(Codes.IN_TEAM);
						if (team.Members.Any(x => x.Player == p)) throw new Fault(Codes.DUPLICATE_JOIN_REQUEST);
						if (Full(team)) throw new Fault(Codes.TEAM_FULL);
						s.Send(new RPCMsg { JoinTeamOk = new JoinTeamOK() });
						team.Members.Add(new GameServer.TeamMember { Player = p, Status = team.Approval ? PENDING : MEMBER });
						if (team.Approval)
						{
							Push(team, new RPCMsg { JoinRequest = new JoinRequest { PlayerId = p.Id, Name = p.Name, AvatarId = p.Avatar ?? "" } }, SUB_LEADER);
						}
						else
						{
							CancelRequests(p);
							Push(team, Joined(p));
						}
						break;
					}
					case RPCMsg.MsgOneofCase.JoinApproval:
					{
						Need(me, SUB_LEADER);
						GameServer.TeamMember req = t.Members.Find(x => x.Status == PENDING && x.Player.Id == m.JoinApproval.PlayerId) ?? throw new Fault(Codes.PLAYERID_NOTFOUND);
						bool approved = m.JoinApproval.Approved;
						if (approved && TeamOf(req.Player) != null) throw new Fault(Codes.IN_TEAM);
						if (approved && Full(t)) throw new Fault(Codes.TEAM_FULL);
						s.Send(new RPCMsg { JoinApprovalOk = new JoinApprovalOK() });
						var answer = new RPCMsg { JoinApproval = new JoinApproval { PlayerId = req.Player.Id, Approved = approved, ApprovedBy = p.Id } };
						Push(t, answer, SUB_LEADER);
						foreach (Session r in online.Where(x => x.Player == req.Player)) r.Send(answer);
						t.Members.Remove(req);
						if (approved)
						{
							CancelRequests(req.Player);
							t.Members.Add(new GameServer.TeamMember { Player = req.Player, Status = MEMBER });
							Push(t, Joined(req.Player));
						}
						break;
					}
					case RPCMsg.MsgOneofCase.SearchTeam:
					{
						var result = new TeamList();
						foreach (GameServer.Team team in game.Teams.Values.Where(x => x.Name.IndexOf(m.SearchTeam.Query, StringComparison.OrdinalIgnoreCase) >= 0)) result.Teams.Add(Status(team, p));
						s.Send(new RPCMsg { SearchTeamResult = new SearchTeamResult { Result = result } });
						s.Send(new RPCMsg { SearchTeamOk = new SearchTeamOK() });
						break;
					}
					case RPCMsg.MsgOneofCase.SetTeamEmblem:
						Need(me, SUB_LEADER);
						t.Emblem = m.SetTeamEmblem.Emblem;
						s.Send(new RPCMsg { SetTeamEmblemOk = new SetTeamEmblemOK() });
						Push(t, m);
						break;
					case RPCMsg.MsgOneofCase.SetTeamMessage:
						Need(me, SUB_LEADER);
						t.Motd = m.SetTeamMessage.Message;
						s.Send(new RPCMsg { SetTeamMessageOk = new SetTeamMessageOK() });
						Push(t, m);
						break;
					case RPCMsg.MsgOneofCase.LeaveTeam:
					{
						Need(me, MEMBER);
						t.Members.Remove(me);
						s.Send(new RPCMsg { LeaveTeamOk = new LeaveTeamOK() });
						Push(t, new RPCMsg { PlayerLeft = new PlayerLeft { PlayerId = p.Id, Name = p.Name, AvatarId = p.Avatar ?? "" } });
						// A leaving leader hands the team to the next in rank; the last one out closes it.
						GameServer.TeamMember next = t.Members.Where(x => x.Status > PENDING).OrderBy(x => x.Status).FirstOrDefault();
						if (next == null) Close(t);
						else if (me.Status == LEADER) SetStatus(t, next, LEADER);
						break;
					}
					case RPCMsg.MsgOneofCase.KickPlayer:
					{
						Need(me, SUB_LEADER);
						GameServer.TeamMember target = Member(t, m.KickPlayer.PlayerId);
						if (target.Status <= me.Status) throw new Fault(Codes.INSUFFICIENT_PRIVILEGES);
						Push(t, new RPCMsg { PlayerKicked = new PlayerKicked { PlayerId = target.Player.Id, Name = target.Player.Name, AvatarId = target.Player.Avatar ?? "" } });
						t.Members.Remove(target);
						s.Send(new RPCMsg { KickPlayerOk = new KickPlayerOK() });
						break;
					}
					case RPCMsg.MsgOneofCase.GetEventHistory:
					{
						Need(me, MEMBER);
						var events = new EventHistory();
						if (history.TryGetValue(t.Id, out List<RPCMsg> list)) events.History.Add(list);
						s.Send(new RPCMsg { EventHistory = events });
						break;
					}
					case RPCMsg.MsgOneofCase.TeamChat:
						Need(me, MEMBER);
						Push(t, new RPCMsg { TeamChatReceived = new TeamChatReceived { Sender = p.Id, SenderName = p.Name, Message = m.TeamChat.Message, Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() } });
						break;
					case RPCMsg.MsgOneofCase.GetTeamMember:
					{
						GameServer.Team team = Find(m.GetTeamMember.TeamId);
						GameServer.TeamMember target = Member(team, m.GetTeamMember.PlayerId);
						Com.Dorvivo.Minilegend.TeamMember info = Info(team, target);
						s.Send(new RPCMsg { TeamMemberProfile = new TeamMemberProfile { PlayerId = info.PlayerId, Name = info.Name, AvatarId = info.AvatarId, Rank = info.Rank, Total = info.Total, Status = info.Status } });
						break;
					}
					case RPCMsg.MsgOneofCase.PromoteMember:
					{
						Need(me, LEADER);
						GameServer.TeamMember target = Member(t, m.PromoteMember.PlayerId);
						int position = m.PromoteMember.Position;
						if (target == me || position < LEADER || position > MEMBER) throw new Fault(Codes.UNKNOWN, "Bad position");
						// Making another the leader makes the leader a sub-leader.
						if (position == LEADER) SetStatus(t, me, SUB_LEADER);
						s.Send(new RPCMsg { PromoteMemberOk = new PromoteMemberOK() });
						SetStatus(t, target, position);
						break;
					}
					case RPCMsg.MsgOneofCase.Disband:
						Need(me, LEADER);
						Push(t, new RPCMsg { Disbanded = new Disbanded() });
						Close(t);
						break;
					case RPCMsg.MsgOneofCase.GetTeamRanking:
						s.Send(new RPCMsg { TeamRanking = Ranking(Find(m.GetTeamRanking.TeamId)) });
						break;
					case RPCMsg.MsgOneofCase.GetTeamRankingTable:
					{
						var table = new TeamRankingTable();
						table.Rankings.Add(Ranked().Select(Ranking));
						s.Send(new RPCMsg { TeamRankingTable = table });
						break;
					}
					case RPCMsg.MsgOneofCase.GetTeamInfo:
						s.Send(new RPCMsg { GetTeamInfoResult = new GetTeamInfoResult { Result = Status(Find(m.GetTeamInfo.TeamId), p) } });
						break;
					default:
						throw new Fault(Codes.UNKNOWN, "Unexpected " + m.MsgCase);
				}
			}
			catch (Fault f)
			{
				s.Send(new RPCMsg { TeamError = new TeamError { Code = (int)f.Code, Msg = f.Message } });
			}
		}

		/// <summary>The team the player belongs to (pending requests aside), or null.</summary>
		GameServer.Team TeamOf(GameServer.Player p) => game.Teams.Values.FirstOrDefault(t => t.Members.Any(m => m.Player == p && m.Status > PENDING));

		GameServer.Team Find(string id) => game.Teams.TryGetValue(id, out GameServer.Team t) ? t : throw new Fault(Codes.TEAMID_NOTFOUND);

		GameServer.TeamMember Member(GameServer.Team t, string playerId) => t.Members.Find(m => m.Player.Id == playerId && m.Status > PENDING) ?? throw new Fault(Codes.PLAYERID_NOTFOUND);

		static IEnumerable<GameServer.TeamMember> Members(GameServer.Team t) => t.Members.Where(m => m.Status > PENDING);

		static bool Full(GameServer.Team t) => Members(t).Count() >= t.Limit;

		/// <summary>Refuses a player with no team, or whose rank is below the one needed (a lower status is a higher rank).</summary>
		static void Need(GameServer.TeamMember me, int rank)
		{
			if (me == null) throw new Fault(Codes.NO_TEAM);
			if (me.Status > rank) throw new Fault(Codes.INSUFFICIENT_PRIVILEGES);
		}

		void CancelRequests(GameServer.Player p)
		{
			foreach (GameServer.Team t in game.Teams.Values) t.Members.RemoveAll(m => m.Player == p && m.Status == PENDING);
		}

		void Close(GameServer.Team t)
		{
			game.Teams.Remove(t.Id);
			history.Remove(t.Id);
		}

		void SetStatus(GameServer.Team t, GameServer.TeamMember m, int status)
		{
			m.Status = status;
			Push(t, new RPCMsg { PlayerStatusChanged = new PlayerStatusChanged { PlayerId = m.Player.Id, Name = m.Player.Name, Position = status } });
		}

		static RPCMsg Joined(GameServer.Player p) => new RPCMsg { PlayerJoined = new PlayerJoined { PlayerId = p.Id, Name = p.Name, AvatarId = p.Avatar ?? "" } };

		/// <summary>Sends a change to the team's members online (down to the given rank) and keeps it in the team's history.</summary>
		void Push(GameServer.Team t, RPCMsg m, int rank = MEMBER)
		{
			if (m.MsgCase != RPCMsg.MsgOneofCase.MembersOnline && m.MsgCase != RPCMsg.MsgOneofCase.Disbanded)
			{
				if (!history.TryGetValue(t.Id, out List<RPCMsg> list)) history[t.Id] = list = new List<RPCMsg>();
				list.Add(m);
				if (list.Count > HISTORY_LIMIT) list.RemoveAt(0);
			}
			foreach (Session s in online.Where(s => t.Members.Any(x => x.Player == s.Player && x.Status > PENDING && x.Status <= rank))) s.Send(m);
		}

		void SendOnline(GameServer.Team t)
		{
			if (t != null) Push(t, new RPCMsg { MembersOnline = new MembersOnline { Online = Online(t) } });
		}

		int Online(GameServer.Team t) => Members(t).Count(m => online.Any(s => s.Player == m.Player));

		Com.Dorvivo.Minilegend.TeamMember Info(GameServer.Team t, GameServer.TeamMember m)
		{
			var members = Members(t).ToList();
			return new Com.Dorvivo.Minilegend.TeamMember { PlayerId = m.Player.Id, Name = m.Player.Name, AvatarId = m.Player.Avatar ?? "", Status = m.Status, Rank = members.IndexOf(m) + 1, Total = members.Count };
		}

		/// <summary>The team as the player sees it: Status is the player's own in it.</summary>
		TeamStatus Status(GameServer.Team t, GameServer.Player p)
		{
			var status = new TeamStatus { TeamId = t.Id, Name = t.Name, Emblem = t.Emblem, Motd = t.Motd, Limit = t.Limit, Online = Online(t), Status = t.Members.Find(m => m.Player == p)?.Status ?? 0 };
			status.Members.Add(Members(t).Select(m => Info(t, m)));
			return status;
		}

		List<GameServer.Team> Ranked() => game.Teams.Values.OrderByDescending(t => t.RankingPts).ToList();

		TeamRanking Ranking(GameServer.Team t)
		{
			var r = new TeamRanking { EventId = RankingEventId, TeamId = t.Id, Name = t.Name, Emblem = t.Emblem, Motd = t.Motd, RankingPts = t.RankingPts, Rank = Ranked().IndexOf(t) + 1 };
			r.Members.Add(Members(t).Select(m => Info(t, m)));
			return r;
		}
	}
}
