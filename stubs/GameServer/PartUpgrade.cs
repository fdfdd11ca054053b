// Stand-in for the game server (see Server.cs): a part's upgrade and mod, worked out from the game
// tables the server shares with the game (Data/Parts.json; Race.json's PartsLevel and ModCost;
// Mod.json's ModMaterials and Mod). An upgrade adds the fodder parts' exp (each its table's
// fodderExp times its level) to the part, removes them and costs the part level's upgrade cost a
// fodder part; a mod uses up the slot's materials and the mod cost and puts a mod of the slot's
// type in it. Each is refused when the coins or materials are short, a fodder part is fitted to a
// car or a part is not the player's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The player's part, refused when it is not theirs.</summary>
		static Dictionary<string, object> OwnPart(Player p, string itemId)
		{
			if (!p.Parts.TryGetValue(itemId, out string json)) throw new ServerError("SRVERR_NOITEM", "No part " + itemId);
			return (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
		}

		static Dictionary<string, object> D(object o) => (Dictionary<string, object>)o;

		static Dictionary<string, object> PartDef(Dictionary<string, object> part) => D(D(GameTable("Parts")[(string)part["partType"]])[(string)part["partId"]]);

		/// <summary>The part's level: the number of levels whose exp it has reached.</summary>
		static int PartLevel(List<object> levels, Dictionary<string, object> part) =>
			Math.Max(1, levels.Count(l => Convert.ToInt32(D(l)["exp"]) <= Convert.ToInt32(part["exp"])));

		Dictionary<string, object> UpgradePart(Call c)
		{
			var part = OwnPart(c.Player, c.Str("itemId"));
			var levels = (List<object>)GameTable("Race")["PartsLevel"];
			List<string> fodder = c.Strings("fodder");
			int exp = 0;
			foreach (string id in fodder)
			{
				var f = OwnPart(c.Player, id);
				if (f.ContainsKey("carId")) throw new ServerError("SRVERR_PART_IN_USE", "Fitted to a car: " + id);
				exp += Convert.ToInt32(PartDef(f)["fodderExp"]) * PartLevel(levels, f);
			}
			int level = PartLevel(levels, part);
			Pay(c.Player, "coins", level < levels.Count ? Convert.ToInt32(D(levels[level - 1])["upgradeCost"]) * fodder.Count : 0);
			foreach (string id in fodder) c.Player.Parts.Remove(id);
			part["exp"] = Convert.ToInt32(part["exp"]) + exp;
			c.Player.Parts[c.Str("itemId")] = MiniJSON.Json.Serialize(part);
			return Ok("data", Ok("info", Info(c.Player), "part", part));
		}

		Dictionary<string, object> ModPart(Call c)
		{
			var part = OwnPart(c.Player, c.Str("itemId"));
			var def = PartDef(part);
			var slots = (List<object>)part["slot"];
			if (c.Int("slot") < 0 || c.Int("slot") >= slots.Count) throw new ServerError("SRVERR_NOSLOT", "No mod slot " + c.Int("slot"));
			var slot = D(slots[c.Int("slot")]);
			int grade = Convert.ToInt32(def["grade"]);
			var mod = GameTable("Mod");
			var entries = D(mod["ModMaterials"]).Values.Select(D).Where(m => (string)m["partType"] == (string)part["partType"]
				&& (string)m["modSlotType"] == (string)slot["type"] && Convert.ToInt32(m["rank"]) == grade).ToList();
			// The mods whose first attribute is the slot's type.
			var mods = D(mod["Mod"]).Where(m => (string)D(((List<object>)D(m.Value)["modAttribute"])[0])["attribute"] == (string)slot["type"]).Select(m => m.Key).ToList();
			if (entries.Count != 1 || mods.Count == 0) throw new ServerError("SRVERR_NOMOD", "No mod for this slot");

			// The part's own material (its table's decomp_mat1) and the listed ones, each summed.
			var needed = new Dictionary<string, int> { { (string)def["decomp_mat1"], Convert.ToInt32(entries[0]["m0qty"]) } };
			foreach (var m in ((List<object>)entries[0]["matlist"]).Select(D))
				needed[(string)m["mat"]] = (needed.TryGetValue((string)m["mat"], out int q) ? q : 0) + Convert.ToInt32(m["qty"]);
			foreach (var n in needed.Where(n => n.Value > 0))
				if (!c.Player.Materials.TryGetValue(n.Key, out int have) || have < n.Value) throw new ServerError("SRVERR_NOT_ENOUGH_MATERIAL", "Not enough " + n.Key);
			var costs = D(GameTable("Race")["ModCost"]);
			int count = Convert.ToInt32(slot["count"]);
			Pay(c.Player, "coins", Convert.ToInt32(D(costs[Math.Min(count + 1, costs.Count).ToString()])["rank" + grade]));
			foreach (var n in needed.Where(n => n.Value > 0)) c.Player.Materials[n.Key] -= n.Value;

			slot["subType"] = mods[random.Next(mods.Count)];
			slot["value"] = random.NextDouble();
			slot["count"] = count + 1;
			c.Player.Parts[c.Str("itemId")] = MiniJSON.Json.Serialize(part);
			return Ok("data", Ok("info", Info(c.Player), "part", part));
		}
	}
}
