// Stand-in for the game server (see Server.cs): players, sign-up and login, Facebook links, the
// player's data, the daily bonus, mail and stamina.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A player as the server keeps it.</summary>
	public partial class Player
	{
		public string Id, Secret, Name, Avatar, FriendCode, StartPack, FbId;
		public int Exp;
		public Dictionary<string, int> Currencies = new Dictionary<string, int> { { "coins", 1000 }, { "gems", 50 }, { "giftpoints", 0 } };
		public Dictionary<string, int[]> Stamina = new Dictionary<string, int[]> { { "Stamina", new[] { 30, 30 } }, { "EventKey", new[] { 3, 3 } }, { "PVCTicket", new[] { 5, 5 } } };
		public Dictionary<string, int> Inventory = Server.StartingInventory();
		public Dictionary<string, int> StageRecords = new Dictionary<string, int>();
		/// <summary>Each mail as JSON, by id.</summary>
		public Dictionary<string, string> Mails = new Dictionary<string, string>();
		/// <summary>Each part as JSON, by item id; materials, quantity by id (see Parts.cs).</summary>
		public Dictionary<string, string> Parts = new Dictionary<string, string>();
		public Dictionary<string, int> Materials = new Dictionary<string, int>();
		public int BonusDay;
		public DateTime BonusCollectedOn;
	}

	public partial class Server
	{
		/// <summary>Beta voucher codes, each with the reservation key that holds it (empty: free).</summary>
		public Dictionary<string, string> Vouchers = new Dictionary<string, string>();
		/// <summary>The daily bonus, one reward list a day of the cycle.</summary>
		static readonly object[][] DailyBonus = { new object[] { "coins", 500 }, new object[] { "gems", 5 }, new object[] { "Stamina", 10 }, new object[] { "coins", 1000 }, new object[] { "gems", 20 } };

		Dictionary<string, object> GetServerList(Call c) => Ok("data", new List<object> { Ok("name", "Local", "url", Url) });

		Dictionary<string, object> Signup(Call c)
		{
			if (c.Str("name").Trim().Length == 0) throw new ServerError("SRVERR_BADNAME", "Empty name");
			var p = new Player
			{
				Id = (Players.Count == 0 ? 100001 : Players.Keys.Max(long.Parse) + 1).ToString(),
				Secret = NewToken(),
				Name = c.Str("name"),
				Avatar = c.Str("avatar"),
				StartPack = c.Str("startPack"),
				FriendCode = random.Next(10000000, 99999999).ToString(),
			};
			Players[p.Id] = p;
			SendMail(p, "system", Ok("reason", "WELCOME_MAIL", "rewards", new List<object> { Reward("gems", 50) }));
			OnSignup(p);
			return LoginReply(p);
		}

		/// <summary>A new player's other starting data (parts ...), from the other partial files.</summary>
		partial void OnSignup(Player p);

		Dictionary<string, object> SignupBeta(Call c)
		{
			if (!Vouchers.TryGetValue(c.Str("betaKey"), out string holder)) throw new ServerError("SRVERR_VOUCHER", "Voucher code not found");
			if (holder != "" && holder != c.Str("rsvKey")) throw new ServerError("SRVERR_VOUCHER", "Voucher already reserved");
			Dictionary<string, object> reply = Signup(c);
			Vouchers.Remove(c.Str("betaKey"));
			return reply;
		}

		Dictionary<string, object> SignupByFacebook(Call c)
		{
			if (Players.Values.Any(p => p.FbId == c.Str("fbId"))) throw new ServerError("SRVERR_DUPID", "Facebook account already used");
			Dictionary<string, object> reply = Signup(c);
			Players[reply["playerId"].ToString()].FbId = c.Str("fbId");
			return reply;
		}

		Dictionary<string, object> LoginByCredentials(Call c)
		{
			if (!Players.TryGetValue(c.Str("playerId"), out Player p) || p.Secret != c.Str("secret")) throw new ServerError("SRVERR_IDNOTFOUND", "Unknown player id or secret");
			return LoginReply(p);
		}

		Dictionary<string, object> LoginByFacebook(Call c) =>
			LoginReply(Players.Values.FirstOrDefault(p => p.FbId == c.Str("fbId")) ?? throw new ServerError("SRVERR_IDNOTFOUND", "No player with this Facebook account"));

		Dictionary<string, object> ConnectFacebook(Call c)
		{
			Player other = Players.Values.FirstOrDefault(p => p.FbId == c.Str("fbId"));
			if (other != null && other != c.Player && !c.Bool("force")) throw new ServerError("SRVERR_DUPID", "Facebook account already used");
			if (other != null) other.FbId = null;
			c.Player.FbId = c.Str("fbId");
			return Ok("data", Ok("fbId", c.Player.FbId));
		}

		Dictionary<string, object> DisconnectFacebook(Call c)
		{
			if (c.Player.FbId != c.Str("fbId")) throw new ServerError("SRVERR_FBNOTLINKED", "Facebook account not linked");
			c.Player.FbId = null;
			return Ok("data", Ok("playerId", long.Parse(c.Player.Id), "secret", c.Player.Secret));
		}

		Dictionary<string, object> LoginReply(Player p) =>
			Ok("playerId", long.Parse(p.Id), "secret", p.Secret, "friendCode", p.FriendCode, "session", OpenSession(p), "startingData", StartingData(p));

		Dictionary<string, object> StartingData(Player p)
		{
			var data = Ok("info", Info(p), "stamina", StaminaData(p), "inventory", p.Inventory.ToDictionary(i => i.Key, i => (object)i.Value),
				"stageRecords", p.StageRecords.ToDictionary(s => s.Key, s => (object)s.Value));
			AddStartingData(p, data);
			return data;
		}

		/// <summary>The other partial files' parts of the player's data.</summary>
		partial void AddStartingData(Player p, Dictionary<string, object> data);

		protected static Dictionary<string, object> Info(Player p)
		{
			var info = Ok("name", p.Name, "avatar", p.Avatar, "exp", p.Exp, "friendLimit", FriendLimit);
			foreach (var cur in p.Currencies) info[cur.Key] = cur.Value;
			return info;
		}

		protected static Dictionary<string, object> StaminaData(Player p) => p.Stamina.ToDictionary(s => s.Key, s => (object)Ok("value", s.Value[0], "max", s.Value[1], "refills", p.Refills.TryGetValue(s.Key, out int r) ? r : 0));

		protected static Dictionary<string, object> Reward(string type, int qty) => Ok("type", type, "qty", qty);

		/// <summary>Grants the rewards ({type, qty}): currencies, exp and stamina types here; the other partial files grant theirs.</summary>
		protected void Grant(Player p, List<object> rewards)
		{
			foreach (Dictionary<string, object> r in rewards)
			{
				string type = r["type"].ToString();
				int qty = r.TryGetValue("qty", out object q) ? Convert.ToInt32(q) : 1;
				if (p.Currencies.ContainsKey(type)) p.Currencies[type] += qty;
				else if (p.Stamina.ContainsKey(type)) p.Stamina[type][0] += qty;
				else if (type == "exp") p.Exp += qty;
				else GrantOther(p, r);
			}
		}

		partial void GrantOther(Player p, Dictionary<string, object> reward);

		/// <summary>Takes a price; refuses when the player has too little.</summary>
		protected static void Pay(Player p, string currency, int cost)
		{
			if (!p.Currencies.TryGetValue(currency, out int have) || have < cost) throw new ServerError("SRVERR_NOT_ENOUGH_CURRENCY", "Not enough " + currency);
			p.Currencies[currency] = have - cost;
		}

		public void SendMail(Player p, string sender, Dictionary<string, object> payload)
		{
			p.Mails["mail" + NewToken().Substring(0, 8)] = MiniJSON.Json.Serialize(Ok("msgType", payload.ContainsKey("rewards") ? "reward" : "message", "sender", sender,
				"expires", DateTime.UtcNow.AddDays(30).ToString("o"), "payload", payload));
		}

		Dictionary<string, object> GetAllPlayerData(Call c) => Ok("data", StartingData(c.Player));

		Dictionary<string, object> GetBasicData(Call c) => Ok("data", Info(c.Player));

		Dictionary<string, object> GetDailyBonusData(Call c)
		{
			Player p = c.Player;
			bool collected = p.BonusCollectedOn == DateTime.UtcNow.Date;
			int day = collected ? p.BonusDay - 1 : p.BonusDay;
			return Ok("data", Ok("day", day % DailyBonus.Length + 1, "collected", collected, "items", BonusItems(day)));
		}

		static List<object> BonusItems(int day)
		{
			object[] item = DailyBonus[day % DailyBonus.Length];
			return new List<object> { Reward((string)item[0], (int)item[1]) };
		}

		Dictionary<string, object> GetDailyBonusItem(Call c)
		{
			Player p = c.Player;
			if (p.BonusCollectedOn == DateTime.UtcNow.Date) throw new ServerError("SRVERR_BONUS_COLLECTED", "Today's bonus was collected");
			List<object> items = BonusItems(p.BonusDay++);
			p.BonusCollectedOn = DateTime.UtcNow.Date;
			Grant(p, items);
			return Ok("data", items);
		}

		Dictionary<string, object> GetMailMessages(Call c) => Ok("data", c.Player.Mails.ToDictionary(m => m.Key, m => MiniJSON.Json.Deserialize(m.Value)));

		/// <summary>read, delete, or redeem (grants the mails' rewards and removes the mails).</summary>
		Dictionary<string, object> MailAction(Call c)
		{
			Player p = c.Player;
			List<string> ids = c.Strings("msgIds");
			string missing = ids.FirstOrDefault(id => !p.Mails.ContainsKey(id));
			if (missing != null) throw new ServerError("SRVERR_MAILNOTFOUND", "No mail " + missing);
			switch (c.Str("action"))
			{
				case "read":
					return Ok("data", Ok());
				case "delete":
					foreach (string id in ids) p.Mails.Remove(id);
					return Ok("data", Ok());
				case "redeem":
					var rewards = new List<object>();
					foreach (string id in ids)
					{
						if (((Dictionary<string, object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(p.Mails[id]))["payload"]).TryGetValue("rewards", out object r)) rewards.AddRange((List<object>)r);
						p.Mails.Remove(id);
					}
					Grant(p, rewards);
					return Ok("data", Ok("rewards", rewards));
				default:
					throw new ServerError("SRVERR_BADREQUEST", "Unknown mail action " + c.Str("action"));
			}
		}

		Dictionary<string, object> GetStaminaData(Call c) => Ok("data", StaminaData(c.Player));

		Dictionary<string, object> SetAvatar(Call c)
		{
			c.Player.Avatar = c.Str("avatar");
			return Ok("data", Info(c.Player));
		}

		Dictionary<string, object> RenamePlayer(Call c)
		{
			if (c.Str("name").Trim().Length == 0) throw new ServerError("SRVERR_BADNAME", "Empty name");
			c.Player.Name = c.Str("name");
			return Ok("data", Info(c.Player));
		}
	}
}
