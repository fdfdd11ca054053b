/*
 * Connects the game's team features to an RPC link. Each static request method builds one RPCMsg
 * and sends it through RPCManager. A single handler turns incoming messages into static C# events
 * that carry plain data classes. Connect subscribes the shared instance's handlers to RPCManager
 * and opens the link if needed; a disconnect unsubscribes them, so Connect must run again
 * afterwards. The handler keeps the player's own team list in mTeamStatus: it replaces the list on
 * TeamList and TeamStatus messages, edits it in place on emblem and message changes, and copies
 * fields from it into event history entries. A separate GetTeamInfo overload fetches team data
 * through ServerCommManager and caches it per team id for up to 60 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ADI;
using Ralmero;
using Com.Dorvivo.Minilegend;
using Newtonsoft.Json;

/// <summary>
/// The static API works on one shared object. Connect and the cached GetTeamInfo dereference
/// RalmeroSingleton&lt;TeamManager&gt;.instance, so that instance must exist before either is
/// called.
/// </summary>
public class TeamManager : RalmeroSingleton<TeamManager>
{
	#region DATA_TYPES
	/// <summary>
	/// These numbers cross the wire in both directions. PromotePlayer sends (int)pos, and incoming
	/// Status and Position ints are cast straight back with no range check, so a received 7 becomes
	/// an unnamed MemberStatus value. The Find calls below treat every value other than NO_TEAM and
	/// PENDING as being in a team.
	/// </summary>
	public enum MemberStatus {
		NO_TEAM = 0,
		PENDING = 1,
		LEADER = 2,
		SUB_LEADER = 3,
		MEMBER = 4,
	}
	
	public enum TeamErrorCodes {
		UNKNOWN = 0,
		NO_TEAM = 1,
		IN_TEAM = 2,
		TEAMID_NOTFOUND = 3,
		INSUFFICIENT_FUNDS = 4,
		INSUFFICIENT_PRIVILEGES = 5,
		PLAYERID_NOTFOUND = 6,
		RANKING_NOTFOUND = 7,
		DUPLICATE_JOIN_REQUEST = 8,
		TEAM_FULL = 9,
	}
	#endregion
	
	#region EVENTS
	/// <summary>
	/// Every event here is static, so a subscriber stays attached until it removes itself. Each
	/// event is raised by a matching protected On method that logs, passes this instance as sender,
	/// and does nothing when there are no subscribers.
	/// </summary>
	public static event EventHandler TeamConnected;
	public static event EventHandler TeamDisconnected;
	/// <summary>
	/// Raised for two sources: RPCManager's own connection errors, and RpcError messages arriving
	/// inside the message stream.
	/// </summary>
	public static event EventHandler<RPCErrorEventArgs> TeamConnectionError;
	/// <summary>
	/// Raised only for TeamError messages; the server's error code arrives in the args as an int
	/// cast from the message's Code.
	/// </summary>
	public static event EventHandler<RPCErrorEventArgs> TeamError;
	
	/// <summary>
	/// TeamLoaded, TeamCreated, TeamEmblemChanged and TeamMessageChanged all hand out mTeamStatus
	/// itself, not a copy.
	/// </summary>
	public static event EventHandler<TeamInfoEventArgs> TeamLoaded;
	public static event EventHandler<TeamInfoEventArgs> TeamCreated;
	/// <summary>
	/// JoinRequestSent fires when the server's JoinTeamOk arrives, not when JoinTeam is called. The
	/// other Sent events follow the same pattern with their matching Ok message.
	/// </summary>
	public static event EventHandler JoinRequestSent;
	/// <summary>
	/// Fires for a join request pushed by the server. PlayerJoined reuses the same args type for a
	/// player who actually joined.
	/// </summary>
	public static event EventHandler<JoinRequestEventArgs> JoinRequestReceived;
	public static event EventHandler<JoinRequestEventArgs> PlayerJoined;
	/// <summary>
	/// JoinApprovalReceived carries the server's approval decision; JoinApprovalSent only
	/// acknowledges an approval this client sent.
	/// </summary>
	public static event EventHandler<JoinApprovalEventArgs> JoinApprovalReceived;
	public static event EventHandler JoinApprovalSent;
	public static event EventHandler<TeamInfoEventArgs> TeamEmblemChanged;
	public static event EventHandler<TeamInfoEventArgs> TeamMessageChanged;
	public static event EventHandler TeamSearchSent;
	/// <summary>
	/// Carries freshly built TeamInfo objects, not entries of mTeamStatus. Their members have only
	/// PlayerID filled.
	/// </summary>
	public static event EventHandler<TeamInfoEventArgs> TeamSearchResultReceived;
	public static event EventHandler KickPlayerSent;
	public static event EventHandler<PlayerLeftEventArgs> PlayerKicked;
	public static event EventHandler LeaveTeamSent;
	public static event EventHandler<PlayerLeftEventArgs> PlayerLeft;
	public static event EventHandler<TeamChatEventArgs> TeamChatReceived;
	public static event EventHandler<EventHistoryEventArgs> EventHistoryReceived;
	public static event EventHandler PromoteMemberSent;
	/// <summary>
	/// Raised for PlayerStatusChanged messages. Position is the received int cast to MemberStatus.
	/// </summary>
	public static event EventHandler<PlayerStatusChangeEventArgs> PlayerStatusChanged;
	public static event EventHandler<TeamMemberProfileEventArgs> TeamMemberProfileReceived;
	public static event EventHandler DisbandSent;
	public static event EventHandler Disbanded;
	/// <summary>
	/// Always carries a one-element list built from GetTeamInfoResult. mTeamStatus is left
	/// untouched.
	/// </summary>
	public static event EventHandler<TeamInfoEventArgs> GetTeamInfoResult;
	/// <summary>
	/// GetTeamRankingResult wraps a single TeamRanking in a list. GetTeamRankingTableResult carries
	/// one entry per ranking in the table.
	/// </summary>
	public static event EventHandler<TeamRankingEventArgs> GetTeamRankingResult;
	public static event EventHandler<TeamRankingEventArgs> GetTeamRankingTableResult;
	/// <summary>
	/// Carries only the online count from a MembersOnline message; the Online field stored in
	/// mTeamStatus is not updated by it.
	/// </summary>
	public static event EventHandler<MembersOnlineEventArgs> MembersOnlineUpdated;

	/// <summary>
	/// Stores the list reference it is given. When that list is mTeamStatus, later TeamList or
	/// TeamStatus messages clear and refill it, so a handler that keeps the reference sees those
	/// changes.
	/// </summary>
	public class TeamInfoEventArgs : EventArgs {
		public List<TeamInfo> teams;
		
		public TeamInfoEventArgs(List<TeamInfo> teamlist)
		{
			teams = teamlist;
		}
	}
	
	/// <summary>
	/// Also used for PlayerJoined and for the JoinRequest and PlayerJoined entries of event
	/// history. All four strings are copied as received.
	/// </summary>
	public class JoinRequestEventArgs : EventArgs {
		public string PlayerId;
		public string Name;
		public string AvatarId;
		public string FbId;
		
		public JoinRequestEventArgs(string pid, string name, string avatarId, string fbid)
		{
			PlayerId = pid;
			Name = name;
			AvatarId = avatarId;
			FbId = fbid;
		}
	}
	
	/// <summary>
	/// ApprovedBy is passed through unchanged from the JoinApproval message, both live and in
	/// history entries.
	/// </summary>
	public class JoinApprovalEventArgs : EventArgs {
		public string PlayerId;
		public bool Approved;
		public string ApprovedBy;
		
		public JoinApprovalEventArgs(string pid, bool approved, string approvedBy)
		{
			PlayerId = pid;
			Approved = approved;
			ApprovedBy = approvedBy;
		}
	}
	
	/// <summary>
	/// Shared by PlayerLeft and PlayerKicked, live and in history. The event name, or the history
	/// Type string, tells which one happened.
	/// </summary>
	public class PlayerLeftEventArgs : EventArgs {
		public string PlayerId;
		public string Name;
		public string AvatarId;
		public string FbId;
		
		public PlayerLeftEventArgs(string pid, string n, string avatarid, string fbid)
		{
			PlayerId = pid;
			Name = n;
			AvatarId = avatarid;
			FbId = fbid;
		}
	}
	
	public class PlayerStatusChangeEventArgs : EventArgs {
		public string PlayerId;
		public string Name;
		public MemberStatus Position;
		
		public PlayerStatusChangeEventArgs(string pid, string n, MemberStatus pos)
		{
			PlayerId = pid;
			Name = n;
			Position = pos;
		}
	}
	
	/// <summary>
	/// Timestamp stays the string the server sent; nothing here parses or orders chat by it.
	/// </summary>
	public class TeamChatEventArgs : EventArgs {
		public string Sender;
		public string Message;
		public string Timestamp;
		public string SenderName;
		
		public TeamChatEventArgs(string sender, string message, string timestamp, string senderName)
		{
			Sender = sender;
			Message = message;
			Timestamp = timestamp;
			SenderName = senderName;
		}
	}
	
	/// <summary>
	/// Online is the raw int from the MembersOnline message.
	/// </summary>
	public class MembersOnlineEventArgs : EventArgs {
		public int Online;
		
		public MembersOnlineEventArgs(int o)
		{
			Online = o;
		}
	}
	
	/// <summary>
	/// Type is one of the fixed strings set in the EventHistory case, and it decides Data's runtime
	/// type. JoinRequest and PlayerJoined map to JoinRequestEventArgs, JoinApproval to
	/// JoinApprovalEventArgs, SetTeamEmblem and SetTeamMessage to TeamInfoEventArgs, PlayerLeft and
	/// PlayerKicked to PlayerLeftEventArgs, TeamChat to TeamChatEventArgs, PlayerStatusChanged to
	/// PlayerStatusChangeEventArgs, and Disbanded to plain EventArgs. Consumers must cast Data
	/// according to Type.
	/// </summary>
	public class EventHistory {
		public string Type;
		public EventArgs Data;
		
		public EventHistory() {}
	}
	
	public class EventHistoryEventArgs : EventArgs {
		public List<EventHistory> History;
		
		public EventHistoryEventArgs(List<EventHistory> history)
		{
			History = history;
		}
	}
	#endregion
	
	#region TEAM DATA TYPES
	/// <summary>
	/// How many fields are filled depends on the source message. TeamList, TeamStatus and
	/// GetTeamInfoResult copy every field. Search results and rankings copy only PlayerID, leaving
	/// strings null and numbers 0.
	/// </summary>
	public class TeamMemberInfo {
		private string _PlayerID;
		private string _AvatarID;
		private string _FbID;
		private string _Name;
		/// <summary>
		/// Rank comes from the member's Rank, and RankTotal from the member's Total field.
		/// </summary>
		private int _Rank;
		private int _RankTotal;
		private int _RankingPts;
		/// <summary>
		/// Status holds the received int cast to MemberStatus, so it can hold values outside the
		/// named five.
		/// </summary>
		private TeamManager.MemberStatus _Status;
		
		public string PlayerID
		{
			get {
				return _PlayerID;
			} set {
				_PlayerID = value;
			}
		}
		
		public string AvatarID
		{
			get {
				return _AvatarID;
			} set {
				_AvatarID = value;
			}
		}
		
		public string FbID
		{
			get {
				return _FbID;
			} set {
				_FbID = value;
			}
		}
		
		public string Name
		{
			get {
				return _Name;
			} set {
				_Name = value;
			}
		}
		
		public int Rank
		{
			get {
				return _Rank;
			} set {
				_Rank = value;
			}
		}
		
		public int RankTotal
		{
			get {
				return _RankTotal;
			} set {
				_RankTotal = value;
			}
		}
		
		public int RankingPts
		{
			get {
				return _RankingPts;
			} set {
				_RankingPts = value;
			}
		}
		
		public TeamManager.MemberStatus Status
		{
			get {
				return _Status;
			} set {
				_Status = value;
			}
		}
	}
	
	/// <summary>
	/// Built only from TeamMemberProfile messages, which copy every inherited field plus Exp and
	/// Car.
	/// </summary>
	public class TeamMemberProfile : TeamManager.TeamMemberInfo {
		private int _Exp;
		private string _Car;
		
		public int Exp
		{
			get {
				return _Exp;
			} set {
				_Exp = value;
			}
		}
		
		public string Car
		{
			get {
				return _Car;
			} set {
				_Car = value;
			}
		}
	}
	
	public class TeamMemberProfileEventArgs : EventArgs {
		public TeamMemberProfile Profile;
		
		public TeamMemberProfileEventArgs(TeamMemberProfile p)
		{
			Profile = p;
		}
	}
	
	/// <summary>
	/// Online and Limit are copied from TeamList and TeamStatus. GetTeamInfoResult sets Limit but
	/// leaves Online at 0, and search results set neither. History entries built from mTeamStatus
	/// leave Members null.
	/// </summary>
	public class TeamInfo {
		/// <summary>
		/// Status is the local player's standing in this team as the server reports it. The Find
		/// calls use it to pick the team being edited.
		/// </summary>
		private TeamManager.MemberStatus _Status;
		private string _TeamID;
		private string _Name;
		private string _Emblem;
		private string _Motd;
		private int _Limit;
		private List<TeamManager.TeamMemberInfo> _Members;
		private int _Online;
		
		public TeamManager.MemberStatus Status {
			get {
				return _Status;
			} set {
				_Status = value;
			}
		}
			
		public string TeamID {
			get {
				return _TeamID;
			} set {
				_TeamID = value;
			}
		}
		
		public string Name {
			get {
				return _Name;
			} set {
				_Name = value;
			}
		}
		
		public string Emblem {
			get {
				return _Emblem;
			} set {
				_Emblem = value;
			}
		}
		
		public string Motd {
			get {
				return _Motd;
			} set {
				_Motd = value;
			}
		}
		
		public int Limit {
			get {
				return _Limit;
			} set {
				_Limit = value;
			}
		}
		
		public List<TeamManager.TeamMemberInfo> Members {
			get {
				return _Members;
			} set {
				_Members = value;
			}
		}
		
		public int Online {
			get {
				return _Online;
			} set {
				_Online = value;
			}
		}
	}
	
	/// <summary>
	/// Filled from TeamRanking and TeamRankingTable messages. Members holds only PlayerID for each
	/// member.
	/// </summary>
	public class TeamRanking {
		private string _EventID;
		private string _TeamID;
		private int _RankingPts;
		private int _Rank;
		private string _Name;
		private string _Emblem;
		private string _Motd;
		private List<TeamManager.TeamMemberInfo> _Members;

		public string EventID {
			get {
				return _EventID;
			} set {
				_EventID = value;
			}
		}

		public string TeamID {
			get {
				return _TeamID;
			} set {
				_TeamID = value;
			}
		}
		
		public int RankingPts {
			get {
				return _RankingPts;
			} set {
				_RankingPts = value;
			}
		}

		public int Rank {
			get {
				return _Rank;
			} set {
				_Rank = value;
			}
		}

		public string Name {
			get {
				return _Name;
			} set {
				_Name = value;
			}
		}

		public string Emblem {
			get {
				return _Emblem;
			} set {
				_Emblem = value;
			}
		}
		
		public string Motd {
			get {
				return _Motd;
			} set {
				_Motd = value;
			}
		}
		
		public List<TeamManager.TeamMemberInfo> Members {
			get {
				return _Members;
			} set {
				_Members = value;
			}
		}
	}
	
	/// <summary>
	/// For a single ranking lookup the list has exactly one entry; for the table it has one per
	/// ranking received, possibly none.
	/// </summary>
	public class TeamRankingEventArgs : EventArgs {
		public List<TeamManager.TeamRanking> rankings;
		
		public TeamRankingEventArgs(List<TeamManager.TeamRanking> r)
		{
			rankings = r;
		}
	}
	#endregion
	
	/// <summary>
	/// Keyed by team id. Each value is the server's "data" dictionary plus an "updateTime" entry
	/// holding a UTC DateTime. The field stays null until the first fetch starts.
	/// </summary>
	private Dictionary<string, Dictionary<string, object> > cachedTeamData;
	/// <summary>
	/// The player's own team list. TeamList replaces it with every listed team, and TeamStatus
	/// replaces it with one team. The emblem and message cases edit the first entry whose Status is
	/// neither NO_TEAM nor PENDING.
	/// </summary>
	protected List<TeamManager.TeamInfo> mTeamStatus = new List<TeamManager.TeamInfo>();
	/// <summary>
	/// Cache lifetime in seconds, compared against the age of an entry's updateTime.
	/// </summary>
	private int teamDataExpiredLimit = 60;

	public TeamManager() {}
	
	/// <summary>
	/// Hands this object to the base class through EstablishRalmeroSingleton; the static members
	/// then reach it as RalmeroSingleton&lt;TeamManager&gt;.instance.
	/// </summary>
	protected void Awake()
	{
		base.EstablishRalmeroSingleton(this);
	}
	
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Handlers are detached before they are attached, so calling Connect again (while connected, or
	/// after a connection error) leaves each handler attached once.
	/// </summary>
	public static void Connect()
	{
		RPCManager.RPCConnected -= RalmeroSingleton<TeamManager>.instance.OnRPCConnectedHandler;
		RPCManager.RPCDisconnected -= RalmeroSingleton<TeamManager>.instance.OnRPCDisconnectedHandler;
		RPCManager.RPCConnectionError -= RalmeroSingleton<TeamManager>.instance.OnRPCConnectionErrorHandler;
		RPCManager.RPCMessageReceived -= RalmeroSingleton<TeamManager>.instance.OnRPCMessageReceivedHandler;
		RPCManager.RPCConnected += RalmeroSingleton<TeamManager>.instance.OnRPCConnectedHandler;
		RPCManager.RPCDisconnected += RalmeroSingleton<TeamManager>.instance.OnRPCDisconnectedHandler;
		RPCManager.RPCConnectionError += RalmeroSingleton<TeamManager>.instance.OnRPCConnectionErrorHandler;
		RPCManager.RPCMessageReceived += RalmeroSingleton<TeamManager>.instance.OnRPCMessageReceivedHandler;
		
		// When RPCManager already reports a connection, the handlers are attached but
		// RPCManager.Connect is not called again.
		if (!RPCManager.IsConnected())
			RPCManager.Connect();
	}
	
	/// <summary>
	/// The handlers are not detached here; that happens in OnRPCDisconnectedHandler when RPCManager
	/// raises RPCDisconnected.
	/// </summary>
	public static void Disconnect()
	{
		if (RPCManager.IsConnected())
			RPCManager.Disconnect();
	}
	
	/// <summary>
	/// Each request method builds a new RPCMsg with one request set and sends it. Replies come back
	/// only as separate messages in OnRPCMessageReceivedHandler, and nothing here matches a reply
	/// to its request.
	/// </summary>
	public static void LoadTeam()
	{
		RPCMsg msg = new RPCMsg();
		msg.LoadTeam = new Com.Dorvivo.Minilegend.LoadTeam();
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// Approval is sent as given; this code attaches no meaning of its own to it.
	/// </summary>
	public static void CreateTeam(string TeamName, string Emblem, bool Approval, string Motd)
	{
		RPCMsg msg = new RPCMsg();
		CreateTeam create = new CreateTeam();
		create.Name = TeamName;
		create.Emblem = Emblem;
		create.Approval = Approval;
		create.Motd = Motd;
		msg.CreateTeam = create;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// A JoinTeamOk reply raises JoinRequestSent. A TeamError message, for example with a duplicate
	/// or full-team code, raises TeamError instead.
	/// </summary>
	public static void JoinTeam(string TeamID)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.JoinTeam jteam = new Com.Dorvivo.Minilegend.JoinTeam();
		jteam.TeamId = TeamID;
		msg.JoinTeam = jteam;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// The reply's history list is converted entry by entry in the EventHistory case, and a single
	/// EventHistoryReceived event is raised for the whole list.
	/// </summary>
	public static void GetEventHistory()
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.GetEventHistory getEventHistory = new Com.Dorvivo.Minilegend.GetEventHistory();
		msg.GetEventHistory = getEventHistory;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// A reply arrives as a TeamMemberProfile message and raises TeamMemberProfileReceived.
	/// </summary>
	public static void GetMemberProfile(string TeamId, string PlayerId)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.GetTeamMember get = new Com.Dorvivo.Minilegend.GetTeamMember();
		get.TeamId = TeamId;
		get.PlayerId = PlayerId;
		msg.GetTeamMember = get;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// Takes a single string and sends over RPC, answering through the GetTeamInfoResult event. The
	/// overload with a callback goes through ServerCommManager and the cache instead.
	/// </summary>
	public static void GetTeamInfo(string TeamId)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.GetTeamInfo get = new Com.Dorvivo.Minilegend.GetTeamInfo();
		get.TeamId = TeamId;
		msg.GetTeamInfo = get;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// The JoinApprovalOk acknowledgement raises JoinApprovalSent. The server's own JoinApproval
	/// messages raise JoinApprovalReceived.
	/// </summary>
	public static void SendJoinApproval(string PlayerId, bool Approved)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.JoinApproval ja = new Com.Dorvivo.Minilegend.JoinApproval();
		ja.PlayerId = PlayerId;
		ja.Approved = Approved;
		msg.JoinApproval = ja;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// SetTeamEmblemOk is only logged. The stored emblem changes when a SetTeamEmblem message comes
	/// back from the server.
	/// </summary>
	public static void SetTeamEmblem(string Emblem)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.SetTeamEmblem se = new Com.Dorvivo.Minilegend.SetTeamEmblem();
		se.Emblem = Emblem;
		msg.SetTeamEmblem = se;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// SetTeamMessageOk is only logged. Motd in mTeamStatus changes when a SetTeamMessage message
	/// arrives.
	/// </summary>
	public static void SetTeamMessage(string Message)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.SetTeamMessage sm = new Com.Dorvivo.Minilegend.SetTeamMessage();
		sm.Message = Message;
		msg.SetTeamMessage = sm;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// SearchTeamOk raises TeamSearchSent. The teams themselves arrive in a separate
	/// SearchTeamResult message.
	/// </summary>
	public static void SearchTeam(string query)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.SearchTeam st = new Com.Dorvivo.Minilegend.SearchTeam();
		st.Query = query;
		msg.SearchTeam = st;
		RPCManager.SendRPCMessage(msg);
	}
	
	public static void LeaveTeam()
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.LeaveTeam lt = new Com.Dorvivo.Minilegend.LeaveTeam();
		msg.LeaveTeam = lt;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// KickPlayerOk raises KickPlayerSent, and PlayerKicked messages raise PlayerKicked. The local
	/// team list is not edited in either case.
	/// </summary>
	public static void KickPlayer(string pid)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.KickPlayer kp = new Com.Dorvivo.Minilegend.KickPlayer();
		kp.PlayerId = pid;
		msg.KickPlayer = kp;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// Incoming chat, including this client's own if the server echoes it, arrives as
	/// TeamChatReceived messages.
	/// </summary>
	public static void SendTeamChat(string message)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.TeamChat tc = new Com.Dorvivo.Minilegend.TeamChat();
		tc.Message = message;
		msg.TeamChat = tc;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// Sends the enum's number. For example, SUB_LEADER goes out as Position 3 and MEMBER as 4.
	/// </summary>
	public static void PromotePlayer(string pid, TeamManager.MemberStatus pos)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.PromoteMember pm = new Com.Dorvivo.Minilegend.PromoteMember();
		pm.PlayerId = pid;
		pm.Position = (int)pos;
		msg.PromoteMember = pm;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// The Disbanded message raises Disbanded. mTeamStatus is left as it was.
	/// </summary>
	public static void Disband()
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.Disband db = new Com.Dorvivo.Minilegend.Disband();
		msg.Disband = db;
		RPCManager.SendRPCMessage(msg);
	}
	
	public static void GetTeamRankingTable()
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.GetTeamRankingTable tr = new Com.Dorvivo.Minilegend.GetTeamRankingTable();
		msg.GetTeamRankingTable = tr;
		RPCManager.SendRPCMessage(msg);
	}
	
	public static void GetTeamRanking(string TeamID)
	{
		RPCMsg msg = new RPCMsg();
		Com.Dorvivo.Minilegend.GetTeamRanking tr = new Com.Dorvivo.Minilegend.GetTeamRanking();
		tr.TeamId = TeamID;
		msg.GetTeamRanking = tr;
		RPCManager.SendRPCMessage(msg);
	}
	
	/// <summary>
	/// Every On method follows the same shape: a log line, then a null check so that raising an
	/// event with no subscribers does nothing. Subclasses may override these to react before or
	/// instead of raising.
	/// </summary>
	protected virtual void OnTeamConnected(EventArgs e)
	{
		Debug.Log("Team connected");
		if (TeamConnected != null)
			TeamConnected(this, e);
	}
	
	protected virtual void OnTeamDisconnected(EventArgs e)
	{
		Debug.Log("Team disconnected");
		if (TeamDisconnected != null)
			TeamDisconnected(this, e);
	}
	
	protected virtual void OnTeamConnectionError(RPCErrorEventArgs e)
	{
		Debug.Log("Team connection error");
		if (TeamConnectionError != null)
			TeamConnectionError(this, e);
	}
	
	protected virtual void OnTeamError(RPCErrorEventArgs e)
	{
		Debug.Log("Team error");
		if (TeamError != null)
			TeamError(this, e);
	}
	
	protected virtual void OnTeamLoaded(TeamInfoEventArgs e)
	{
		Debug.Log("Team Loaded");
		if (TeamLoaded != null)
			TeamLoaded(this, e);
	}
	
	protected virtual void OnTeamCreated(TeamInfoEventArgs e)
	{
		Debug.Log("Team Created");
		if (TeamCreated != null)
			TeamCreated(this, e);		
	}
	
	protected virtual void OnTeamEmblemChanged(TeamInfoEventArgs e)
	{
		Debug.Log("Team Emblem Changed");
		if (TeamEmblemChanged != null)
			TeamEmblemChanged(this, e);
	}
	
	protected virtual void OnTeamMessageChanged(TeamInfoEventArgs e)
	{
		Debug.Log("Team Message Changed");
		if (TeamMessageChanged != null)
			TeamMessageChanged(this, e);
	}
	
	protected virtual void OnJoinRequestSent(EventArgs e)
	{
		Debug.Log("JoinRequestSent");
		if (JoinRequestSent != null)
			JoinRequestSent(this, e);
	}
	
	protected virtual void OnJoinRequestReceived(JoinRequestEventArgs e)
	{
		Debug.Log("JoinRequestReceived");
		if (JoinRequestReceived != null)
			JoinRequestReceived(this, e);
	}
	
	protected virtual void OnPlayerJoined(JoinRequestEventArgs e)
	{
		if (PlayerJoined != null)
			PlayerJoined(this, e);
	}
	
	protected virtual void OnJoinApprovalSent(EventArgs e)
	{
		Debug.Log("JoinApprovalSent");
		if (JoinApprovalSent != null)
			JoinApprovalSent(this, e);
	}
	
	protected virtual void OnJoinApprovalReceived(JoinApprovalEventArgs e)
	{
		Debug.Log("JoinApprovalReceived");
		if (JoinApprovalReceived != null)
			JoinApprovalReceived(this, e);		
	}
	
	protected virtual void OnTeamSearchResultsReceived(TeamInfoEventArgs e)
	{
		if (TeamSearchResultReceived != null)
			TeamSearchResultReceived(this, e);
	}
	
	protected virtual void OnTeamSearchSent(EventArgs e)
	{
		Debug.Log("TeamSearchSent");
		if (TeamSearchSent != null)
			TeamSearchSent(this, e);
	}
	
	protected virtual void OnKickPlayerSent(EventArgs e)
	{
		Debug.Log("KickPlayerSent");
		if (KickPlayerSent != null)
			KickPlayerSent(this, e);
	}
	
	protected virtual void OnPlayerKicked(PlayerLeftEventArgs e)
	{
		Debug.Log("PlayerKicked");
		if (PlayerKicked != null)
			PlayerKicked(this, e);
	}
	
	protected virtual void OnLeaveTeamSent(EventArgs e)
	{
		Debug.Log("LeaveTeam");
		if (LeaveTeamSent != null)
			LeaveTeamSent(this, e);
	}
	
	protected virtual void OnPlayerLeft(PlayerLeftEventArgs e)
	{
		Debug.Log("PlayerLeft");
		if (PlayerLeft != null)
			PlayerLeft(this, e);
	}
	
	protected virtual void OnTeamChatReceived(TeamChatEventArgs e)
	{
		Debug.Log("TeamChat");
		if (TeamChatReceived != null)
			TeamChatReceived(this, e);
	}
	
	protected virtual void OnPromoteMemberSent(EventArgs e)
	{
		Debug.Log("PromoteMemberSent");
		if (PromoteMemberSent != null)
			PromoteMemberSent(this, e);
	}
	
	protected virtual void OnPlayerStatusChanged(PlayerStatusChangeEventArgs e)
	{
		Debug.Log("PlayerStatusChanged");
		if (PlayerStatusChanged != null)
			PlayerStatusChanged(this, e);
	}
	
	protected virtual void OnDisbandSent(EventArgs e)
	{
		Debug.Log("DisbandSent");
		if (DisbandSent != null)
			DisbandSent(this, e);
	}
	
	protected virtual void OnDisbanded(EventArgs e)
	{
		Debug.Log("Disbanded");
		if (Disbanded != null)
			Disbanded(this, e);
	}
	
	protected virtual void OnTeamMemberProfileReceived(TeamMemberProfileEventArgs e)
	{
		Debug.Log("TeamMemberProfileReceived");
		if (TeamMemberProfileReceived != null)
			TeamMemberProfileReceived(this, e);
	}
	
	protected virtual void OnEventHistoryReceived(EventHistoryEventArgs e)
	{
		Debug.Log("EventHistoryReceived");
		if (EventHistoryReceived != null)
			EventHistoryReceived(this, e);
	}
	
	protected virtual void OnGetTeamInfoResult(TeamInfoEventArgs e)
	{
		Debug.Log("GetTeamInfoResult");
		if (GetTeamInfoResult != null)
			GetTeamInfoResult(this, e);
	}
	
	protected virtual void OnGetTeamRankingResult(TeamRankingEventArgs e)
	{
		Debug.Log("GetTeamRankingResult");
		if (GetTeamRankingResult != null)
			GetTeamRankingResult(this, e);
	}
	
	protected virtual void OnGetTeamRankingTableResult(TeamRankingEventArgs e)
	{
		Debug.Log("GetTeamRankingTableResult");
		if (GetTeamRankingTableResult != null)
			GetTeamRankingTableResult(this, e);
	}
	
	protected virtual void OnMembersOnlineUpdated(MembersOnlineEventArgs e)
	{
		Debug.Log("MembersOnlineUpdated");
		if (MembersOnlineUpdated != null)
			MembersOnlineUpdated(this, e);
	}
	
	/// <summary>
	/// Forwards RPCManager's connected event unchanged as TeamConnected.
	/// </summary>
	protected virtual void OnRPCConnectedHandler(object sender, EventArgs e)
	{
		OnTeamConnected(e);
	}
	
	/// <summary>
	/// TeamDisconnected is raised before the four handlers are detached. A Connect call made from
	/// inside a TeamDisconnected subscriber therefore has its subscriptions removed again by the
	/// lines that follow.
	/// </summary>
	protected virtual void OnRPCDisconnectedHandler(object sender, EventArgs e)
	{
		OnTeamDisconnected(e);
		RPCManager.RPCConnected -= OnRPCConnectedHandler;
		RPCManager.RPCDisconnected -= OnRPCDisconnectedHandler;
		RPCManager.RPCConnectionError -= OnRPCConnectionErrorHandler;
		RPCManager.RPCMessageReceived -= OnRPCMessageReceivedHandler;
	}
	
	protected virtual void OnRPCConnectionErrorHandler(object sender, RPCErrorEventArgs e)
	{
		OnTeamConnectionError(e);	
	}
	
	/// <summary>
	/// Dispatches on the message's MsgCase. Message kinds not listed here fall through the switch
	/// with no log and no event.
	/// </summary>
	protected virtual void OnRPCMessageReceivedHandler(object sender, RPCMessageEventArgs e)
	{
		switch (e.message.MsgCase)
		{
		case RPCMsg.MsgOneofCase.TeamError:
			Debug.Log("[Team] Error: [" + e.message.TeamError.Code + "] - " + e.message.TeamError.Msg);
			// The error code is cast to int for RPCErrorEventArgs; the RpcError case below passes
			// its Code without a cast.
			OnTeamError(new RPCErrorEventArgs(e.message.TeamError.Msg, (int)e.message.TeamError.Code));
			break;
		case RPCMsg.MsgOneofCase.RpcError:
			Debug.Log("[RPC] Error: [" + e.message.RpcError.Code + "] - " + e.message.RpcError.Msg);
			OnTeamConnectionError(new RPCErrorEventArgs(e.message.RpcError.Msg,e.message.RpcError.Code));
			break;
		case RPCMsg.MsgOneofCase.TeamList:
		{
			Debug.Log("[Team RPC] TeamList");
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamStatus> teams = e.message.TeamList.Teams;
			// The list is cleared before refilling. An empty TeamList therefore leaves mTeamStatus
			// empty and still raises TeamLoaded with that empty list.
			mTeamStatus.Clear();
			foreach (Com.Dorvivo.Minilegend.TeamStatus t in teams)
			{
				TeamManager.TeamInfo teamInfo = new TeamManager.TeamInfo();
				teamInfo.Name = t.Name;
				teamInfo.TeamID = t.TeamId;
				teamInfo.Status = (TeamManager.MemberStatus)t.Status;
				teamInfo.Emblem = t.Emblem;
				teamInfo.Motd = t.Motd;
				teamInfo.Members = new List<TeamMemberInfo>();
				teamInfo.Online = t.Online;
				teamInfo.Limit = t.Limit;
				System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = t.Members;
				foreach (Com.Dorvivo.Minilegend.TeamMember m in members)
				{
					TeamManager.TeamMemberInfo mbInfo = new TeamManager.TeamMemberInfo();
					mbInfo.PlayerID = m.PlayerId;
					mbInfo.AvatarID = m.AvatarId;
					mbInfo.FbID = m.FbId;
					mbInfo.Name = m.Name;
					mbInfo.Rank = m.Rank;
					mbInfo.RankTotal = m.Total;
					mbInfo.RankingPts = m.RankingPts;
					mbInfo.Status = (TeamManager.MemberStatus)m.Status;
					teamInfo.Members.Add(mbInfo);
				}
				mTeamStatus.Add(teamInfo);
			}
			OnTeamLoaded(new TeamInfoEventArgs(mTeamStatus));
			break;
		}
		// The single team received replaces everything in mTeamStatus, then TeamCreated fires with
		// the one-element list.
		case RPCMsg.MsgOneofCase.TeamStatus:
		{
			Debug.Log("[Team RPC] TeamStatus");
			TeamInfo teamInfo = new TeamInfo();
			teamInfo.Name = e.message.TeamStatus.Name;
			teamInfo.TeamID = e.message.TeamStatus.TeamId;
			teamInfo.Status = (TeamManager.MemberStatus)e.message.TeamStatus.Status;
			teamInfo.Emblem = e.message.TeamStatus.Emblem;
			teamInfo.Motd = e.message.TeamStatus.Motd;
			teamInfo.Members = new List<TeamMemberInfo>();
			teamInfo.Online = e.message.TeamStatus.Online;
			teamInfo.Limit = e.message.TeamStatus.Limit;
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = e.message.TeamStatus.Members;
			foreach (Com.Dorvivo.Minilegend.TeamMember m in members)
			{
				TeamMemberInfo mbInfo = new TeamMemberInfo();
				mbInfo.PlayerID = m.PlayerId;
				mbInfo.AvatarID = m.AvatarId;
				mbInfo.FbID = m.FbId;
				mbInfo.Name = m.Name;
				mbInfo.Rank = m.Rank;
				mbInfo.RankTotal = m.Total;
				mbInfo.RankingPts = m.RankingPts;
				mbInfo.Status = (TeamManager.MemberStatus)m.Status;
				teamInfo.Members.Add(mbInfo);
			}
			// The clear happens only after the new TeamInfo is fully built from the message.
			mTeamStatus.Clear();
			mTeamStatus.Add(teamInfo);
			OnTeamCreated(new TeamInfoEventArgs(mTeamStatus));
			break;
		}
		// This result is handed out on its own and never stored in mTeamStatus. Online is not
		// copied and stays 0.
		case RPCMsg.MsgOneofCase.GetTeamInfoResult:
		{
			Debug.Log("[Team RPC] GetTeamInfoResult");
			TeamInfo teamInfo = new TeamInfo();
			teamInfo.Name = e.message.GetTeamInfoResult.Result.Name;
			teamInfo.TeamID = e.message.GetTeamInfoResult.Result.TeamId;
			teamInfo.Status = (TeamManager.MemberStatus)e.message.GetTeamInfoResult.Result.Status;
			teamInfo.Emblem = e.message.GetTeamInfoResult.Result.Emblem;
			teamInfo.Motd = e.message.GetTeamInfoResult.Result.Motd;
			teamInfo.Limit = e.message.GetTeamInfoResult.Result.Limit;
			teamInfo.Members = new List<TeamMemberInfo>();
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = e.message.GetTeamInfoResult.Result.Members;
			foreach (Com.Dorvivo.Minilegend.TeamMember m in members)
			{
				TeamMemberInfo mbInfo = new TeamMemberInfo();
				mbInfo.PlayerID = m.PlayerId;
				mbInfo.AvatarID = m.AvatarId;
				mbInfo.FbID = m.FbId;
				mbInfo.Name = m.Name;
				mbInfo.Rank = m.Rank;
				mbInfo.RankTotal = m.Total;
				mbInfo.RankingPts = m.RankingPts;
				mbInfo.Status = (TeamManager.MemberStatus)m.Status;
				teamInfo.Members.Add(mbInfo);
			}
			List<TeamInfo> teams = new List<TeamInfo>();
			teams.Add(teamInfo);
			OnGetTeamInfoResult(new TeamInfoEventArgs(teams));
			break;
		}
		case RPCMsg.MsgOneofCase.MembersOnline:
			Debug.Log("[Team RPC] MembersOnline");
			OnMembersOnlineUpdated(new MembersOnlineEventArgs(e.message.MembersOnline.Online));
			break;
		// Only logged; the matching state change is handled in the SetTeamEmblem case.
		case RPCMsg.MsgOneofCase.SetTeamEmblemOk:
			Debug.Log("[Team RPC] SetTeamEmblemOk");
			break;
		case RPCMsg.MsgOneofCase.SetTeamEmblem:
		{
			Debug.Log("[Team RPC] Set TeamEmblem");
			// Picks the first team whose Status is not NO_TEAM or PENDING, for example LEADER. If
			// none matches, the emblem is dropped and no event fires.
			TeamInfo ti1 = mTeamStatus.Find(ti => ti.Status != MemberStatus.NO_TEAM && ti.Status != MemberStatus.PENDING);
			if (ti1 != null)
			{
				ti1.Emblem = e.message.SetTeamEmblem.Emblem;
				OnTeamEmblemChanged(new TeamInfoEventArgs(mTeamStatus));
			}
			break;
		}
		case RPCMsg.MsgOneofCase.SetTeamMessageOk:
			Debug.Log("[Team RPC] SetTeamMessageOk");
			break;
		case RPCMsg.MsgOneofCase.SetTeamMessage:
		{
			Debug.Log("[Team RPC] SetTeamMessage");
			// Uses the same selection as the emblem case: with no active team in mTeamStatus, the
			// new message is ignored and TeamMessageChanged does not fire.
			TeamInfo ti2 = mTeamStatus.Find(ti => ti.Status != MemberStatus.NO_TEAM && ti.Status != MemberStatus.PENDING);
			if (ti2 != null)
			{
				ti2.Motd = e.message.SetTeamMessage.Message;
				OnTeamMessageChanged(new TeamInfoEventArgs(mTeamStatus));
			}
			break;
		}
		case RPCMsg.MsgOneofCase.JoinTeamOk:
			Debug.Log("[Team RPC] JoinTeamOk");
			OnJoinRequestSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.JoinRequest:
			Debug.Log("[Team RPC] JoinRequest");
			OnJoinRequestReceived(new JoinRequestEventArgs(e.message.JoinRequest.PlayerId, e.message.JoinRequest.Name, e.message.JoinRequest.AvatarId, e.message.JoinRequest.FbId));
			break;
		case RPCMsg.MsgOneofCase.PlayerJoined:
			Debug.Log("[Team RPC] PlayerJoined");
			OnPlayerJoined(new JoinRequestEventArgs(e.message.PlayerJoined.PlayerId, e.message.PlayerJoined.Name, e.message.PlayerJoined.AvatarId, e.message.PlayerJoined.FbId));
			break;
		case RPCMsg.MsgOneofCase.JoinApproval:
			Debug.Log("[Team RPC] JoinApproval");
			OnJoinApprovalReceived(new JoinApprovalEventArgs(e.message.JoinApproval.PlayerId, e.message.JoinApproval.Approved, e.message.JoinApproval.ApprovedBy));
			break;
		case RPCMsg.MsgOneofCase.JoinApprovalOk:
			Debug.Log("[Team RPC] JoinApprovalOk");
			OnJoinApprovalSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.SearchTeamResult:
		{
			// Builds a separate list and leaves mTeamStatus alone. Online and Limit are not
			// copied, and each member gets only PlayerID.
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamStatus> teams = e.message.SearchTeamResult.Result.Teams;
			List<TeamInfo> teamInfos = new List<TeamInfo>();
			foreach (Com.Dorvivo.Minilegend.TeamStatus t in teams)
			{
				TeamManager.TeamInfo teamInfo = new TeamManager.TeamInfo();
				teamInfo.Name = t.Name;
				teamInfo.TeamID = t.TeamId;
				teamInfo.Status = (TeamManager.MemberStatus)t.Status;
				teamInfo.Emblem = t.Emblem;
                teamInfo.Motd = t.Motd;
                teamInfo.Members = new List<TeamMemberInfo>();
				System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = t.Members;
				foreach (Com.Dorvivo.Minilegend.TeamMember m in members)
				{
					TeamManager.TeamMemberInfo mbInfo = new TeamManager.TeamMemberInfo();
					mbInfo.PlayerID = m.PlayerId;
					teamInfo.Members.Add(mbInfo);
				}
				teamInfos.Add(teamInfo);
			}
			OnTeamSearchResultsReceived(new TeamInfoEventArgs(teamInfos));
			break;
		}
		case RPCMsg.MsgOneofCase.SearchTeamOk:
			Debug.Log("[Team RPC] SearchTeamOk");
			OnTeamSearchSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.LeaveTeamOk:
			Debug.Log("[Team RPC] LeaveTeamOk");
			OnLeaveTeamSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.PlayerLeft:
			Debug.Log("[Team RPC] PlayerLeft");
			OnPlayerLeft(new PlayerLeftEventArgs(e.message.PlayerLeft.PlayerId, e.message.PlayerLeft.Name, e.message.PlayerLeft.AvatarId, e.message.PlayerLeft.FbId));
			break;
		case RPCMsg.MsgOneofCase.KickPlayerOk:
			Debug.Log("[Team RPC] KickPlayerOk");
			OnKickPlayerSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.PlayerKicked:
			Debug.Log("[Team RPC] PlayerKicked");
			OnPlayerKicked(new PlayerLeftEventArgs(e.message.PlayerKicked.PlayerId, e.message.PlayerKicked.Name, e.message.PlayerKicked.AvatarId, e.message.PlayerKicked.FbId));
			break;
		case RPCMsg.MsgOneofCase.TeamChatReceived:
			Debug.Log("[Team RPC] TeamChatReceived");
			OnTeamChatReceived(new TeamChatEventArgs(e.message.TeamChatReceived.Sender, e.message.TeamChatReceived.Message, e.message.TeamChatReceived.Timestamp, e.message.TeamChatReceived.SenderName));
			break;
		case RPCMsg.MsgOneofCase.PromoteMemberOk:
			Debug.Log("[Team RPC] PromoteMemberOK");
			OnPromoteMemberSent(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.PlayerStatusChanged:
			Debug.Log("[Team RPC] PlayerStatusChanged");
			// Position arrives as an int and is cast to MemberStatus without validation. The
			// matching member in mTeamStatus is not updated.
			OnPlayerStatusChanged(new PlayerStatusChangeEventArgs(e.message.PlayerStatusChanged.PlayerId, e.message.PlayerStatusChanged.Name, (TeamManager.MemberStatus)e.message.PlayerStatusChanged.Position));
			break;
		case RPCMsg.MsgOneofCase.TeamMemberProfile:
		{
			Debug.Log("[Team RPC] TeamMemberProfile");
			// PlayerID is set after the other fields; the assignment order has no effect, since
			// every field is independent.
			TeamMemberProfile p = new TeamMemberProfile();
			p.AvatarID = e.message.TeamMemberProfile.AvatarId;
			p.Car = e.message.TeamMemberProfile.Car;
			p.Exp = e.message.TeamMemberProfile.Exp;
			p.FbID = e.message.TeamMemberProfile.FbId;
			p.Name = e.message.TeamMemberProfile.Name;
			p.PlayerID = e.message.TeamMemberProfile.PlayerId;
			p.Rank = e.message.TeamMemberProfile.Rank;
			p.RankingPts = e.message.TeamMemberProfile.RankingPts;
			p.RankTotal = e.message.TeamMemberProfile.Total;
			p.Status = (TeamManager.MemberStatus)e.message.TeamMemberProfile.Status;
			OnTeamMemberProfileReceived(new TeamMemberProfileEventArgs(p));
			break;
		}
		case RPCMsg.MsgOneofCase.Disbanded:
			Debug.Log("[Team RPC] Disbanded");
			OnDisbanded(new EventArgs());
			break;
		case RPCMsg.MsgOneofCase.TeamRanking:
		{
			Debug.Log("[Team RPC] TeamRanking");
			// The single ranking is wrapped in a list so that GetTeamRankingResult and
			// GetTeamRankingTableResult share TeamRankingEventArgs.
			List<TeamRanking> t = new List<TeamRanking>();
			TeamRanking tr = new TeamRanking();
			tr.EventID = e.message.TeamRanking.EventId;
			tr.TeamID = e.message.TeamRanking.TeamId;
			tr.RankingPts = e.message.TeamRanking.RankingPts;
			tr.Rank = e.message.TeamRanking.Rank;
			tr.Emblem = e.message.TeamRanking.Emblem;
			tr.Name = e.message.TeamRanking.Name;
			tr.Motd = e.message.TeamRanking.Motd;
			tr.Members = new List<TeamManager.TeamMemberInfo>();
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = e.message.TeamRanking.Members;
			foreach (Com.Dorvivo.Minilegend.TeamMember m in members) 
			{
				TeamManager.TeamMemberInfo mbInfo = new TeamManager.TeamMemberInfo();
				mbInfo.PlayerID = m.PlayerId;
				tr.Members.Add(mbInfo);
			}
			t.Add(tr);
			OnGetTeamRankingResult(new TeamRankingEventArgs(t));
			break;
		}
		case RPCMsg.MsgOneofCase.TeamRankingTable:
		{
			Debug.Log("[Team RPC] TeamRankingTable");
			// Rankings are kept in the order received. An empty table still raises
			// GetTeamRankingTableResult with an empty list.
			List<TeamRanking> t = new List<TeamRanking>();
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamRanking> rankings = e.message.TeamRankingTable.Rankings;
			foreach (Com.Dorvivo.Minilegend.TeamRanking r in rankings)
			{
				TeamManager.TeamRanking tr = new TeamManager.TeamRanking();
				tr.EventID = r.EventId;
				tr.TeamID = r.TeamId;
				tr.RankingPts = r.RankingPts;
				tr.Rank = r.Rank;
				tr.Emblem = r.Emblem;
				tr.Name = r.Name;
				tr.Motd = r.Motd;
				tr.Members = new List<TeamManager.TeamMemberInfo>();
				System.Collections.Generic.IList<Com.Dorvivo.Minilegend.TeamMember> members = r.Members;
				foreach (Com.Dorvivo.Minilegend.TeamMember m in members)
				{
					TeamManager.TeamMemberInfo mbInfo = new TeamManager.TeamMemberInfo();
					mbInfo.PlayerID = m.PlayerId;
					tr.Members.Add(mbInfo);
				}
				t.Add(tr);
			}
			OnGetTeamRankingTableResult(new TeamRankingEventArgs(t));
			break;
		}
		case RPCMsg.MsgOneofCase.EventHistory:
		{
			Debug.Log("[Team RPC] EventHistory");
			// Each history element is itself a full RPCMsg. The inner switch maps its MsgCase to a
			// Type string and args object; none of these entries raise their live events or change
			// mTeamStatus.
			System.Collections.Generic.IList<Com.Dorvivo.Minilegend.RPCMsg> historyList = e.message.EventHistory.History;
			List<TeamManager.EventHistory> eventHistories = new List<TeamManager.EventHistory>();
			foreach (Com.Dorvivo.Minilegend.RPCMsg hrpc in historyList)
			{
				TeamManager.EventHistory eventHistory = new TeamManager.EventHistory();
				// A new EventHistory is created for every element, but only the listed cases add
				// it. JoinApprovalOk and any unlisted kind are silently skipped.
				switch (hrpc.MsgCase)
				{
				case RPCMsg.MsgOneofCase.JoinRequest:
					eventHistory.Type = "JoinRequest";
					eventHistory.Data = new JoinRequestEventArgs(hrpc.JoinRequest.PlayerId, hrpc.JoinRequest.Name, hrpc.JoinRequest.AvatarId, hrpc.JoinRequest.FbId);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.JoinApproval:
					eventHistory.Type = "JoinApproval";
					eventHistory.Data = new JoinApprovalEventArgs(hrpc.JoinApproval.PlayerId, hrpc.JoinApproval.Approved, hrpc.JoinApproval.ApprovedBy);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.JoinApprovalOk:
					break;
				case RPCMsg.MsgOneofCase.PlayerJoined:
					eventHistory.Type = "PlayerJoined";
					eventHistory.Data = new JoinRequestEventArgs(hrpc.PlayerJoined.PlayerId, hrpc.PlayerJoined.Name, hrpc.PlayerJoined.AvatarId, hrpc.PlayerJoined.FbId);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.SetTeamEmblem:
				{
					eventHistory.Type = "SetTeamEmblem";
					// The current active team supplies every field except the emblem, which comes
					// from the history entry. Members stays null. With no active team, even the
					// emblem is left unset, and the entry holds a TeamInfo with only default
					// values.
					TeamInfo ti = mTeamStatus.Find(o => o.Status != MemberStatus.NO_TEAM && o.Status != MemberStatus.PENDING);
					TeamInfo teamInfo = new TeamInfo();
					if (ti != null)
					{
						teamInfo.Emblem = hrpc.SetTeamEmblem.Emblem;
						teamInfo.Limit = ti.Limit;
						teamInfo.Motd = ti.Motd;
						teamInfo.Name = ti.Name;
						teamInfo.Status = ti.Status;
						teamInfo.TeamID = ti.TeamID;
						teamInfo.Online = ti.Online;
					}
					List<TeamInfo> teams = new List<TeamInfo>();
					teams.Add(teamInfo);
					eventHistory.Data = new TeamInfoEventArgs(teams);
					eventHistories.Add(eventHistory);
					break;
				}
				case RPCMsg.MsgOneofCase.SetTeamMessage:
				{
					eventHistory.Type = "SetTeamMessage";
					// Mirrors the emblem entry: Motd comes from the history message, and the other
					// fields come from the current active team when one exists. Otherwise all
					// fields stay at their defaults.
					TeamInfo ti = mTeamStatus.Find(o => o.Status != MemberStatus.NO_TEAM && o.Status != MemberStatus.PENDING);
					TeamInfo teamInfo = new TeamInfo();
					if (ti != null)
					{
						teamInfo.Emblem = ti.Emblem;
						teamInfo.Limit = ti.Limit;
						teamInfo.Motd = hrpc.SetTeamMessage.Message;
						teamInfo.Name = ti.Name;
						teamInfo.Status = ti.Status;
						teamInfo.TeamID = ti.TeamID;
						teamInfo.Online = ti.Online;
					}
					List<TeamInfo> teams = new List<TeamInfo>();
					teams.Add(teamInfo);
					eventHistory.Data = new TeamInfoEventArgs(teams);
					eventHistories.Add(eventHistory);
					break;
				}
				case RPCMsg.MsgOneofCase.PlayerLeft:
					eventHistory.Type = "PlayerLeft";
					eventHistory.Data = new PlayerLeftEventArgs(hrpc.PlayerLeft.PlayerId, hrpc.PlayerLeft.Name, hrpc.PlayerLeft.AvatarId, hrpc.PlayerLeft.FbId);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.PlayerKicked:
					eventHistory.Type = "PlayerKicked";
					eventHistory.Data = new PlayerLeftEventArgs(hrpc.PlayerKicked.PlayerId, hrpc.PlayerKicked.Name, hrpc.PlayerKicked.AvatarId, hrpc.PlayerKicked.FbId);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.TeamChatReceived:
					eventHistory.Type = "TeamChat";
					eventHistory.Data = new TeamChatEventArgs(hrpc.TeamChatReceived.Sender, hrpc.TeamChatReceived.Message, hrpc.TeamChatReceived.Timestamp, hrpc.TeamChatReceived.SenderName);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.PlayerStatusChanged:
					eventHistory.Type = "PlayerStatusChanged";
					eventHistory.Data = new PlayerStatusChangeEventArgs(hrpc.PlayerStatusChanged.PlayerId, hrpc.PlayerStatusChanged.Name, (TeamManager.MemberStatus)hrpc.PlayerStatusChanged.Position);
					eventHistories.Add(eventHistory);
					break;
				case RPCMsg.MsgOneofCase.Disbanded:
					eventHistory.Type = "Disbanded";
					// Disbanded has no payload, so Data is a bare EventArgs and only Type
					// identifies it.
					eventHistory.Data = new EventArgs();
					eventHistories.Add(eventHistory);
					break;
				}
			}
			// Raised even when no entry matched, with an empty list.
			OnEventHistoryReceived(new EventHistoryEventArgs(eventHistories));
			break;
		}
		}
	}
	#region CACHES / APIS
    /// <summary>
    /// Returns the live dictionary, not a copy, and returns null until the first fetch has started.
    /// </summary>
    public Dictionary<string, Dictionary<string, object> > CachedTeamData
    {
        get { return this.cachedTeamData; }
    }

    /// <summary>
    /// Serves a cached team dictionary when it is younger than teamDataExpiredLimit, and otherwise
    /// fetches through ServerCommManager. Passing update as true skips the cache check and always
    /// fetches.
    /// </summary>
    public static void GetTeamInfo(string _teamId, Action<bool, Dictionary<string, object>> callback, bool update = false)
    {
        // An id rejected by Util.IsNullOrEmpty answers false and null at once, with no request and
        // no cache change.
        if (Util.IsNullOrEmpty(_teamId))
        {
            callback(false, null);
            return;
        }

        // Fetch when forced, when the cache or entry is missing, or when the entry is stale. For
        // example, an entry stored 61 seconds ago gives 61 > 60 and is fetched again, while one
        // exactly 60 seconds old is still served.
        bool _fetchNew = update;
        if (!_fetchNew)
        {
            if (RalmeroSingleton<TeamManager>.instance.cachedTeamData == null ||
                !RalmeroSingleton<TeamManager>.instance.cachedTeamData.ContainsKey(_teamId))
            {
                _fetchNew = true;
            }
            else 
            {
                // The unboxing cast needs "updateTime" to hold a DateTime; the success path below
                // writes DateTime.UtcNow before storing any entry.
                var _updateTime = (DateTime)RalmeroSingleton<TeamManager>.instance.cachedTeamData[_teamId]["updateTime"];
                if ((DateTime.UtcNow - _updateTime).TotalSeconds > RalmeroSingleton<TeamManager>.instance.teamDataExpiredLimit)
                {
                    _fetchNew = true;
                }
            }
        }

        if (_fetchNew)
        {
            // The cache is created before the request is sent, so the success callback can store
            // into it.
            if (RalmeroSingleton<TeamManager>.instance.cachedTeamData == null)
                RalmeroSingleton<TeamManager>.instance.cachedTeamData = new Dictionary<string, Dictionary<string, object> >();
            
            ServerCommManager.GetTeamInfo(_teamId, (_isSuccess, _data) =>
            {
                if (_isSuccess)
                {
                    RalmeroDebug.UpdateDictionary("GetTeamInfo", _data);
                    // Throws if the reply lacks a "data" key, or if its value is not a
                    // Dictionary<string, object>.
                    var dict = (Dictionary<string, object>)_data["data"];
                    // The timestamp is written into the server's own dictionary. The same object
                    // goes into the cache and to the callback, so callers see the "updateTime" key
                    // and share the cached instance.
                    dict["updateTime"] = DateTime.UtcNow;
                    RalmeroSingleton<TeamManager>.instance.cachedTeamData[_teamId] = dict;
                    callback(true, dict);
                }
                else
                {
                    // On failure the player gets an error confirmation popup built from the
                    // returned data, and the callback waits for their answer.
                    var panel = PopupController.AddErrorConfirmPopup(_data);
                    panel.onResponded = (_response) => 
                    {
                        if (_response == PopupPanel.ResponseEnum.Yes)
                        {
                            // Choosing Yes retries with update left at its default of false. An
                            // entry still fresh in the cache is then returned without a new
                            // request; otherwise the fetch repeats, popup included on another
                            // failure.
                            GetTeamInfo(_teamId, callback);
                        }
                        else
                        {
                            // Any answer other than Yes ends the request with false and null; the
                            // cache is left unchanged.
                            callback(false, null);
                        }
                    };
                }
            });
        }
        else
        {
            // On a cache hit the callback runs before GetTeamInfo returns, and it receives the
            // cached dictionary itself.
            callback(true, RalmeroSingleton<TeamManager>.instance.cachedTeamData[_teamId]);
        }
    }
    #endregion
}
