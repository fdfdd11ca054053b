// Stand-in for the game server (see Server.cs): players, sign-up and login.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A player as the server keeps it.</summary>
	public class Player
	{
		public string Id, Secret, Name, Avatar, FriendCode, StartPack;
	}

	public partial class Server
	{
		int nextPlayerId = 100001;

		Dictionary<string, object> Signup(Call c)
		{
			if (c.Str("name").Trim().Length == 0) throw new ServerError("SRVERR_BADNAME", "Empty name");
			var p = new Player
			{
				Id = (nextPlayerId++).ToString(),
				Secret = NewToken(),
				Name = c.Str("name"),
				Avatar = c.Str("avatar"),
				StartPack = c.Str("startPack"),
				FriendCode = random.Next(10000000, 99999999).ToString(),
			};
			Players[p.Id] = p;
			return LoginReply(p);
		}

		Dictionary<string, object> LoginByCredentials(Call c)
		{
			if (!Players.TryGetValue(c.Str("playerId"), out Player p) || p.Secret != c.Str("secret")) throw new ServerError("SRVERR_IDNOTFOUND", "Unknown player id or secret");
			return LoginReply(p);
		}

		Dictionary<string, object> LoginReply(Player p) =>
			Ok("playerId", long.Parse(p.Id), "secret", p.Secret, "friendCode", p.FriendCode, "session", OpenSession(p), "startingData", StartingData(p));

		Dictionary<string, object> StartingData(Player p) => Ok("name", p.Name, "avatar", p.Avatar);
	}
}
