// Stand-in for the game server (see Server.cs): each player's parts and materials. A new player
// starts with a few parts of the game's parts table (by their ids), the first of each type fitted
// to the starting car, and some materials. A part's mod slots (its table's "slot" count) are
// speed and stability slots in turn, empty ("NONE").
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The starting parts: part id and exp.</summary>
		static readonly (string id, int exp)[] StartingParts = { ("m_01", 240), ("m_01", 0), ("m_02", 0), ("sh_01", 0), ("c_01", 300), ("rr_01", 0), ("wh_01", 0), ("tr_01", 0), ("gr_01", 0) };
		static readonly Dictionary<string, int> StartingMaterials = new Dictionary<string, int> { { "mat_gear", 5 }, { "mat_coil", 3 } };
		static readonly Dictionary<string, string> PartTypes = new Dictionary<string, string> { { "sh", "body" }, { "c", "chassis" }, { "m", "motor" }, { "gr", "gearset" }, { "wh", "wheel" }, { "tr", "tire" }, { "stf", "frontstay" }, { "stm", "midstay" }, { "str", "rearstay" }, { "rr", "roller" } };

		partial void OnSignup(Player p)
		{
			var table = GameTable("Parts");
			var fitted = new HashSet<string>();
			foreach (var (id, exp) in StartingParts)
			{
				string itemId = p.Id + "-" + (p.Parts.Count + 1);
				int sep = id.IndexOf('_');
				string type = sep > 0 && PartTypes.TryGetValue(id.Substring(0, sep), out string t) ? t : "battery";
				var def = (Dictionary<string, object>)((Dictionary<string, object>)table[type])[id];
				int slots = def.TryGetValue("slot", out object n) ? System.Convert.ToInt32(n) : 0;
				var part = Ok("itemId", itemId, "partId", id, "partType", type, "exp", exp,
					"slot", Enumerable.Range(0, slots).Select(i => (object)Ok("type", i % 2 == 0 ? "spd" : "sta", "count", 0, "subType", "NONE")).ToList());
				if (fitted.Add(type)) part["carId"] = p.Id + "-car1";
				p.Parts[itemId] = MiniJSON.Json.Serialize(part);
			}
			foreach (var m in StartingMaterials) p.Materials[m.Key] = m.Value;
		}

		Dictionary<string, object> GetPartsList(Call c) =>
			Ok("data", Ok("parts", c.Player.Parts.Values.Select(MiniJSON.Json.Deserialize).ToList(), "materials", c.Player.Materials.ToDictionary(m => m.Key, m => (object)m.Value)));
	}
}
