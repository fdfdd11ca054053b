// Stand-in for the game server (see Server.cs): the shop. A reply's "info" is the player's state
// after the price is paid; the game adds the "rewards" it lists itself. Store receipts can't be
// verified here, so every in-app purchase is refused and grants nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Coin packages: gems paid, coins granted.</summary>
		static readonly Dictionary<string, int[]> CoinPackages = new Dictionary<string, int[]> { { "coins_small", new[] { 10, 1000 } }, { "coins_large", new[] { 50, 6000 } } };
		/// <summary>The item shop: currency, cost, reward type and quantity.</summary>
		static readonly Dictionary<string, object[]> Items = new Dictionary<string, object[]>
		{
			{ "stamina_pack", new object[] { "gems", 5, "Stamina", 10 } },
			{ "event_key", new object[] { "coins", 800, "EventKey", 1 } },
			{ "pvc_ticket", new object[] { "giftpoints", 20, "PVCTicket", 1 } },
		};
		/// <summary>Gashapon packages: currency, cost and what a draw may give.</summary>
		static readonly Dictionary<string, object[]> Draws = new Dictionary<string, object[]>
		{
			{ "draw_basic", new object[] { "coins", 500, new[] { Reward("gems", 5), Reward("coins", 300), Reward("Stamina", 5) } } },
			{ "draw_premium", new object[] { "gems", 30, new[] { Reward("coins", 3000), Reward("gems", 40), Reward("exp", 200) } } },
		};
		const int StaminaRefillGems = 10, InventoryUpgradeGems = 50, InventoryStep = 10, InventoryStart = 20;

		Dictionary<string, object> VerifyPurchase(Call c) => throw new ServerError("SRVERR_RECEIPT_INVALID", "The store receipt could not be verified");

		Dictionary<string, object> BuyCoins(Call c)
		{
			if (!CoinPackages.TryGetValue(c.Str("packageId"), out int[] pkg)) throw new ServerError("SRVERR_NOPACKAGE", "No package " + c.Str("packageId"));
			Pay(c.Player, "gems", pkg[0]);
			var rewards = new List<object> { Reward("coins", pkg[1]) };
			var reply = Ok("data", Ok("info", Info(c.Player), "rewards", rewards));
			Grant(c.Player, rewards);
			return reply;
		}

		Dictionary<string, object> GetItemShop(Call c) =>
			Ok("data", Items.ToDictionary(i => i.Key, i => (object)Ok("currency", i.Value[0], "cost", i.Value[1], "rewards", new List<object> { Reward((string)i.Value[2], (int)i.Value[3]) })));

		Dictionary<string, object> BuyItem(Call c)
		{
			if (!Items.TryGetValue(c.Str("packageId"), out object[] item)) throw new ServerError("SRVERR_NOPACKAGE", "No item " + c.Str("packageId"));
			int count = Math.Max(1, c.Int("count"));
			Pay(c.Player, (string)item[0], (int)item[1] * count);
			var rewards = new List<object> { Reward((string)item[2], (int)item[3] * count) };
			var reply = Ok("data", Ok("info", Info(c.Player), "rewards", rewards));
			Grant(c.Player, rewards);
			return reply;
		}

		Dictionary<string, object> RestoreStamina(Call c)
		{
			if (!c.Player.Stamina.TryGetValue(c.Str("staminaType"), out int[] stamina)) throw new ServerError("SRVERR_BADREQUEST", "No stamina type " + c.Str("staminaType"));
			if (stamina[0] >= stamina[1]) throw new ServerError("SRVERR_STAMINA_FULL", "Stamina is full");
			Pay(c.Player, "gems", StaminaRefillGems);
			stamina[0] = stamina[1];
			return Ok("data", Ok("info", Info(c.Player), "stamina", StaminaData(c.Player)));
		}

		Dictionary<string, object> UpgradePartInventory(Call c)
		{
			string type = c.Str("partType");
			Pay(c.Player, "gems", InventoryUpgradeGems);
			c.Player.Inventory[type] = (c.Player.Inventory.TryGetValue(type, out int size) ? size : InventoryStart) + InventoryStep;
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
