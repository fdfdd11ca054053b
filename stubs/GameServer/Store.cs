// Stand-in for the game server (see Server.cs): the shop. Its catalog (GetStoreData) lists the
// part inventory's size tiers, stamina refills, coin packages and gem packages; the timed item shop
// (GetItemShop) sells part fragments until it expires, then starts a new period with the players'
// buys reset. A reply's "info" is the player's state after the price is paid; the game adds the
// "rewards" it lists itself. Store receipts can't be verified here, so every in-app purchase is
// refused and grants nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Player
	{
		/// <summary>Part fragments by part id; stamina refills bought by type; item shop buys this period by sku.</summary>
		public Dictionary<string, int> Fragments = new Dictionary<string, int>(), Refills = new Dictionary<string, int>(), ItemBuys = new Dictionary<string, int>();
	}

	public partial class Server
	{
		/// <summary>Coin packages: gems paid, coins granted, extra coins, promotion flag.</summary>
		static readonly Dictionary<string, object[]> CoinPackages = new Dictionary<string, object[]> { { "coins_small", new object[] { 10, 1000, 0, "" } }, { "coins_large", new object[] { 50, 5000, 1000, "BEST" } } };
		/// <summary>Gem packages for money, by store product id: the gems granted, promotion flag, hidden.</summary>
		static readonly Dictionary<string, object[]> GemPackages = new Dictionary<string, object[]> { { "gems_small", new object[] { 60, "", false } }, { "gems_large", new object[] { 360, "HOT", false } }, { "gems_starter", new object[] { 100, "", true } } };
		/// <summary>Gem packages paid through MyCard: the gems granted and the amount charged.</summary>
		static readonly Dictionary<string, object[]> MyCardPackages = new Dictionary<string, object[]> { { "mycard_150", new object[] { 150, "150 TWD" } }, { "mycard_450", new object[] { 450, "450 TWD" } } };
		/// <summary>Part inventory tiers by part type ("friend": the friend list): sizes, and the gems each size costs.</summary>
		static readonly Dictionary<string, int[][]> InventoryTiers = new Dictionary<string, int[][]>
		{
			{ "body", new[] { new[] { 20, 30, 40 }, new[] { 0, 50, 100 } } },
			{ "chassis", new[] { new[] { 20, 30, 40 }, new[] { 0, 50, 100 } } },
			{ "motor", new[] { new[] { 20, 30 }, new[] { 0, 80 } } },
			{ "roller", new[] { new[] { 20, 30, 40 }, new[] { 0, 40, 80 } } },
			{ "friend", new[] { new[] { 30, 50 }, new[] { 0, 30 } } },
		};
		/// <summary>Stamina refills by type: currency, cost, refills allowed (0: not sold, -1: no limit). A refill adds a full bar.</summary>
		static readonly Dictionary<string, object[]> StaminaRefills = new Dictionary<string, object[]>
		{
			{ "Stamina", new object[] { "gems", 10, 3 } },
			{ "EventKey", new object[] { "gems", 5, -1 } },
			{ "PVCTicket", new object[] { "coins", 500, 0 } },
		};
		/// <summary>The timed item shop: sku, part id, the part's grade, fragments a unit, currency, base cost, units a player may buy a period.</summary>
		static readonly object[][] ShopItems =
		{
			new object[] { "frag_m_02", "m_02", 2, 1, "coins", 100, 5 },
			new object[] { "frag_sh_02", "sh_02", 2, 1, "gems", 2, 3 },
			new object[] { "frag_c_02", "c_02", 2, 1, "coins", 100, 1 },
		};
		/// <summary>Gashapon packages: currency, cost and what a draw may give.</summary>
		static readonly Dictionary<string, object[]> Draws = new Dictionary<string, object[]>
		{
			{ "draw_basic", new object[] { "coins", 500, new[] { Reward("gems", 5), Reward("coins", 300), Reward("Stamina", 5) } } },
			{ "draw_premium", new object[] { "gems", 30, new[] { Reward("coins", 3000), Reward("gems", 40), Reward("exp", 200) } } },
		};

		/// <summary>Whether the catalog offers the MyCard gem packages (in place of the in-app ones).</summary>
		public bool OffersMyCard;
		/// <summary>How long an item shop period lasts, and when the current one ends.</summary>
		public TimeSpan ItemShopPeriod = TimeSpan.FromHours(6);
		public DateTime ItemShopExpires;

		internal static Dictionary<string, int> StartingInventory() => InventoryTiers.ToDictionary(t => t.Key, t => t.Value[0][0]);

		Dictionary<string, object> VerifyPurchase(Call c) => throw new ServerError("SRVERR_RECEIPT_INVALID", "The store receipt could not be verified");

		Dictionary<string, object> GetStoreData(Call c)
		{
			var data = Ok(
				"inventory", InventoryTiers.ToDictionary(t => t.Key, t => (object)Ok("size", t.Value[0].Cast<object>().ToList(), "cost", t.Value[1].Cast<object>().ToList(), "currency", t.Value[0].Select(s => (object)"gems").ToList())),
				"stamina", StaminaRefills.ToDictionary(s => s.Key, s => (object)Ok("currency", s.Value[0], "cost", s.Value[1], "repeat", (int)s.Value[2] < 0 ? "" : (object)s.Value[2])),
				"coins", CoinPackages.ToDictionary(p => p.Key, p => (object)Ok("gems", p.Value[0], "coins", p.Value[1], "extraCoins", p.Value[2], "flag", p.Value[3])));
			if (OffersMyCard)
				data["mycard"] = MyCardPackages.ToDictionary(p => p.Key, p => (object)Ok("productId", p.Key, "rewards", new List<object> { Reward("gems", (int)p.Value[0]) }, "data", Ok("amount", p.Value[1])));
			else
				data["iap"] = GemPackages.ToDictionary(p => p.Key, p => (object)Ok("productId", p.Key, "rewards", new List<object> { Reward("gems", (int)p.Value[0]) }, "flag", p.Value[1], "data", Ok("hidden", p.Value[2])));
			return Ok("data", data);
		}

		Dictionary<string, object> BuyCoins(Call c)
		{
			if (!CoinPackages.TryGetValue(c.Str("packageId"), out object[] pkg)) throw new ServerError("SRVERR_NOPACKAGE", "No package " + c.Str("packageId"));
			Pay(c.Player, "gems", (int)pkg[0]);
			var rewards = new List<object> { Reward("coins", (int)pkg[1] + (int)pkg[2]) };
			var reply = Ok("data", Ok("info", Info(c.Player), "rewards", rewards));
			Grant(c.Player, rewards);
			return reply;
		}

		/// <summary>Starts a new item shop period when the current one is over: the buys are reset.</summary>
		void RollItemShop()
		{
			if (DateTime.UtcNow < ItemShopExpires) return;
			ItemShopExpires = DateTime.UtcNow + ItemShopPeriod;
			foreach (Player p in Players.Values) p.ItemBuys.Clear();
		}

		Dictionary<string, object> GetItemShop(Call c)
		{
			RollItemShop();
			return Ok("data", Ok("expires", ItemShopExpires.ToString("yyyy-MM-ddTHH:mm:ss"), "items", ShopItems.Select(i => (object)Ok("sku", i[0], "itemId", i[1], "itemType", "frag", "qty", i[3],
				"costType", i[4], "baseCost", i[5], "limit", i[6], "buyCount", c.Player.ItemBuys.TryGetValue((string)i[0], out int n) ? n : 0)).ToList()));
		}

		/// <summary>Buys count units of an item shop offer at the game's fragment prices (see StoreDataManager.FindFragCost).</summary>
		Dictionary<string, object> BuyItem(Call c)
		{
			RollItemShop();
			object[] item = ShopItems.FirstOrDefault(i => (string)i[0] == c.Str("packageId")) ?? throw new ServerError("SRVERR_NOPACKAGE", "No item " + c.Str("packageId"));
			int count = Math.Max(1, c.Int("count"));
			int bought = c.Player.ItemBuys.TryGetValue((string)item[0], out int n) ? n : 0;
			if (bought + count > (int)item[6]) throw new ServerError("SRVERR_BUY_LIMIT", "Item buy limit reached");
			int basePrice = (int)item[5] * (int)item[2], cost = 0;
			for (int k = bought; k < bought + count; k++) cost += basePrice + basePrice * k / 10;
			Pay(c.Player, (string)item[4], cost);
			c.Player.ItemBuys[(string)item[0]] = bought + count;
			var rewards = new List<object> { Ok("type", "frag", "id", item[1], "qty", (int)item[3] * count) };
			var reply = Ok("data", Ok("info", Info(c.Player), "rewards", rewards));
			Grant(c.Player, rewards);
			return reply;
		}

		partial void GrantOther(Player p, Dictionary<string, object> reward)
		{
			if ((string)reward["type"] == "frag") p.Fragments[(string)reward["id"]] = (p.Fragments.TryGetValue((string)reward["id"], out int n) ? n : 0) + Convert.ToInt32(reward["qty"]);
		}

		Dictionary<string, object> RestoreStamina(Call c)
		{
			string type = c.Str("staminaType");
			if (!c.Player.Stamina.TryGetValue(type, out int[] stamina) || !StaminaRefills.TryGetValue(type, out object[] refill) || (int)refill[2] == 0) throw new ServerError("SRVERR_BADREQUEST", "No refill for " + type);
			if (stamina[0] >= stamina[1]) throw new ServerError("SRVERR_STAMINA_FULL", "Stamina is full");
			int refills = c.Player.Refills.TryGetValue(type, out int r) ? r : 0;
			if ((int)refill[2] > 0 && refills >= (int)refill[2]) throw new ServerError("SRVERR_REFILL_LIMIT", "Refill limit reached");
			Pay(c.Player, (string)refill[0], (int)refill[1]);
			stamina[0] += stamina[1];
			c.Player.Refills[type] = refills + 1;
			return Ok("data", Ok("info", Info(c.Player), "stamina", StaminaData(c.Player)));
		}

		Dictionary<string, object> UpgradePartInventory(Call c)
		{
			string type = c.Str("partType");
			if (!InventoryTiers.TryGetValue(type, out int[][] tiers)) throw new ServerError("SRVERR_BADREQUEST", "No inventory " + type);
			int next = Array.IndexOf(tiers[0], c.Player.Inventory.TryGetValue(type, out int size) ? size : tiers[0][0]) + 1;
			if (next >= tiers[0].Length) throw new ServerError("SRVERR_INVENTORY_MAX", "The inventory is at its largest");
			Pay(c.Player, "gems", tiers[1][next]);
			c.Player.Inventory[type] = tiers[0][next];
			return Ok("data", Ok(type, c.Player.Inventory[type]));
		}

		Dictionary<string, object> DrawGashapon(Call c)
		{
			if (!Draws.TryGetValue(c.Str("packageId"), out object[] draw)) throw new ServerError("SRVERR_NOPACKAGE", "No draw " + c.Str("packageId"));
			Pay(c.Player, (string)draw[0], (int)draw[1]);
			var pool = (Dictionary<string, object>[])draw[2];
			var rewards = new List<object> { new Dictionary<string, object>(pool[random.Next(pool.Length)]) };
			var reply = Ok("data", Ok("info", Info(c.Player), "rewards", rewards));
			Grant(c.Player, rewards);
			return reply;
		}

		Dictionary<string, object> GetGashaponInfo(Call c) =>
			Ok("data", Draws.Select(d => (object)Ok("id", d.Key, "currency", d.Value[0], "cost", d.Value[1])).ToList());
	}
}
