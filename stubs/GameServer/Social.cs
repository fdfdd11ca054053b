// Stand-in for the game server (see Server.cs): friends. Players find each other by friend code,
// send, accept, reject (or withdraw) friend requests, remove friends (not within a day of
// becoming friends) and send a friend gift points once a day, by mail. Every friend call answers
// with the caller's whole friend data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Player
	{
		/// <summary>Friends by player id, with the time they became friends (UTC).</summary>
		public Dictionary<string, DateTime> Friends = new Dictionary<string, DateTime>();
		/// <summary>The last gift sent to each friend (UTC), by player id.</summary>
		public Dictionary<string, DateTime> GiftTimes = new Dictionary<string, DateTime>();
		/// <summary>Players this one asked to be friends, by id.</summary>
		public List<string> SentRequests = new List<string>();
		public DateTime LastLogin;
	}

	public partial class Server
	{
		public const int FriendLimit = 30;
		const int GiftPoints = 10;
		const int Recommended = 10;

		static string Time(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss");

		Player ByCode(string code) =>
			Players.Values.FirstOrDefault(p => p.FriendCode == code && code != "") ?? throw new ServerError("SRVERR_FRIENDNOTFOUND", "No player with friend code " + code);

		/// <summary>What other players see of a player.</summary>
		static Dictionary<string, object> Profile(Player p)
		{
			var profile = Ok("name", p.Name, "exp", p.Exp, "avatarId", p.Avatar, "lastLogin", Time(p.LastLogin));
			if (p.FbId != null) profile["otherIds"] = new List<object> { Ok("identity", p.FbId) };
			// The player's car: the parts fitted to the first car, by part type.
			var parts = p.Parts.Values.Select(j => (Dictionary<string, object>)MiniJSON.Json.Deserialize(j)).Where(d => d.ContainsKey("carId")).ToList();
			if (parts.Count > 0)
			{
				string carId = (string)parts[0]["carId"];
				var car = Ok("carId", carId);
				foreach (var part in parts.Where(d => (string)d["carId"] == carId)) car[(string)part["partType"]] = part;
				profile["car"] = car;
			}
			return profile;
		}

		Dictionary<string, object> FriendData(Player me)
		{
			var friends = new Dictionary<string, object>();
			foreach (var f in me.Friends)
			{
				Player p = Players[f.Key];
				me.GiftTimes.TryGetValue(p.Id, out DateTime gift);
				friends[p.FriendCode] = Ok("friendId", p.Id, "addTime", Time(f.Value), "giftTime", Time(gift), "profile", Profile(p));
			}
			var sent = me.SentRequests.Select(id => Players[id]).ToDictionary(p => p.FriendCode, p => (object)Ok("friendId", p.Id, "profile", Profile(p)));
			var received = Players.Values.Where(p => p.SentRequests.Contains(me.Id)).ToDictionary(p => p.FriendCode, p => (object)Ok("friendId", p.Id, "profile", Profile(p)));
			var recommended = Players.Values.Where(p => p != me && !me.Friends.ContainsKey(p.Id) && !me.SentRequests.Contains(p.Id) && !p.SentRequests.Contains(me.Id))
				.OrderByDescending(p => p.LastLogin).Take(Recommended).ToDictionary(p => p.FriendCode, p => (object)Profile(p));
			return Ok("data", Ok("friends", friends, "sent", sent, "received", received, "recommended", recommended));
		}

		Dictionary<string, object> GetFriendList(Call c) => FriendData(c.Player);

		Dictionary<string, object> SearchFriend(Call c) => Ok("data", Profile(ByCode(c.Str("friendCode"))));

		/// <summary>A request to the player; when that player had asked already, they become friends.</summary>
		Dictionary<string, object> AddFriend(Call c)
		{
			Player me = c.Player, other = ByCode(c.Str("friendCode"));
			if (other == me) throw new ServerError("SRVERR_FRIENDSELF", "That is the player's own code");
			if (me.Friends.ContainsKey(other.Id) || me.SentRequests.Contains(other.Id)) throw new ServerError("SRVERR_FRIENDEXISTS", "Already a friend or asked");
			if (other.SentRequests.Contains(me.Id)) return AcceptFriendRequest(c);
			me.SentRequests.Add(other.Id);
			return FriendData(me);
		}

		Dictionary<string, object> AcceptFriendRequest(Call c)
		{
			Player me = c.Player, other = ByCode(c.Str("friendCode"));
			if (!other.SentRequests.Contains(me.Id)) throw new ServerError("SRVERR_REQUESTNOTFOUND", "No request from " + other.FriendCode);
			if (me.Friends.Count >= FriendLimit || other.Friends.Count >= FriendLimit) throw new ServerError("SRVERR_FRIENDLIMIT", "Friend list full");
			other.SentRequests.Remove(me.Id);
			me.SentRequests.Remove(other.Id);
			me.Friends[other.Id] = other.Friends[me.Id] = DateTime.UtcNow;
			return FriendData(me);
		}

		/// <summary>Rejects a request to the player or withdraws one the player sent.</summary>
		Dictionary<string, object> RejectFriendRequest(Call c)
		{
			Player me = c.Player, other = ByCode(c.Str("friendCode"));
			if (!other.SentRequests.Remove(me.Id) & !me.SentRequests.Remove(other.Id)) throw new ServerError("SRVERR_REQUESTNOTFOUND", "No request with " + other.FriendCode);
			return FriendData(me);
		}

		Dictionary<string, object> RemoveFriend(Call c)
		{
			Player me = c.Player, other = ByCode(c.Str("friendCode"));
			if (!me.Friends.TryGetValue(other.Id, out DateTime added)) throw new ServerError("SRVERR_FRIENDNOTFOUND", "Not a friend");
			if (DateTime.UtcNow < added.AddDays(1)) throw new ServerError("SRVERR_FRIEND_TIME_LIMIT", "Friends can't be removed within a day");
			me.Friends.Remove(other.Id);
			other.Friends.Remove(me.Id);
			return FriendData(me);
		}

		/// <summary>The friend gets gift points by mail, from the sender's friend code; once a day a friend.</summary>
		Dictionary<string, object> SendGiftPoints(Call c)
		{
			Player me = c.Player, other = ByCode(c.Str("friendCode"));
			if (!me.Friends.ContainsKey(other.Id)) throw new ServerError("SRVERR_FRIENDNOTFOUND", "Not a friend");
			if (me.GiftTimes.TryGetValue(other.Id, out DateTime last) && DateTime.UtcNow < last.AddDays(1)) throw new ServerError("SRVERR_GIFT_TIME_LIMIT", "A gift was sent within a day");
			me.GiftTimes[other.Id] = DateTime.UtcNow;
			SendMail(other, me.FriendCode, Ok("reason", "GIFT_MAIL", "rewards", new List<object> { Reward("giftpoints", GiftPoints) }));
			return FriendData(me);
		}
	}
}
