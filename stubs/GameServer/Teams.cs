// Stand-in for the game server (see Server.cs): the teams, shared with the team RPC server
// stand-in (stubs/TeamServer/), which changes them under the server's lock; GetTeamInfo.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A player's place in a team; Status is the game's member status (1 pending, 2 leader, 3 sub-leader, 4 member).</summary>
	public class TeamMember
	{
		public Player Player;
		public int Status;
	}

	public class Team
	{
		public string Id, Name, Emblem, Motd;
		public bool Approval;
		public int Limit = 20, RankingPts;
		/// <summary>Members and pending join requests, in the order they came.</summary>
		public List<TeamMember> Members = new List<TeamMember>();
	}

	public partial class Server
	{
		public readonly Dictionary<string, Team> Teams = new Dictionary<string, Team>();

		/// <summary>The player a session belongs to, or null.</summary>
		public Player SessionPlayer(string token)
		{
			lock (this) return sessions.TryGetValue(token ?? "", out Player p) ? p : null;
		}

		Dictionary<string, object> GetTeamInfo(Call c)
		{
			_ = c.Player;
			if (!Teams.TryGetValue(c.Str("teamId"), out Team t)) throw new ServerError("TEAMID_NOTFOUND", "No team " + c.Str("teamId"));
			var members = t.Members.Where(m => m.Status > 1).Select(m => (object)Ok("playerId", m.Player.Id, "name", m.Player.Name, "avatar", m.Player.Avatar, "status", m.Status)).ToList();
			return Ok("data", Ok("teamId", t.Id, "name", t.Name, "emblem", t.Emblem, "motd", t.Motd, "limit", t.Limit, "rankingPts", t.RankingPts, "members", members));
		}
	}
}
