// Stand-in for the game server (see Server.cs): each player's parts and materials. A new player
// starts with a few parts of the game's parts table (by their ids) and some materials.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The starting parts: part id and exp (the body fitted to the starting car).</summary>
		static readonly (string id, int exp)[] StartingParts = { ("m_01", 240), ("m_01", 0), ("m_02", 0), ("sh_01", 0), ("c_01", 300), ("rr_01", 0), ("wh_01", 0), ("tr_01", 0), ("gr_01", 0) };
		static readonly Dictionary<string, int> StartingMaterials = new Dictionary<string, int> { { "mat_gear", 5 }, { "mat_coil", 3 } };

		/// <summary>The parts (each a part's data by item id) and materials of each player, by player id.</summary>
		public readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> PlayerParts = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		public readonly Dictionary<string, Dictionary<string, int>> PlayerMaterials = new Dictionary<string, Dictionary<string, int>>();

		Dictionary<string, Dictionary<string, object>> PartsOf(Player p)
		{
			if (!PlayerParts.TryGetValue(p.Id, out var parts))
			{
				parts = PlayerParts[p.Id] = new Dictionary<string, Dictionary<string, object>>();
				foreach (var (id, exp) in StartingParts)
				{
					string itemId = p.Id + "-" + (parts.Count + 1);
					parts[itemId] = new Dictionary<string, object> { { "itemId", itemId }, { "partId", id }, { "partType", PartType(id) }, { "exp", exp }, { "slot", new List<object>() } };
				}
				parts.Values.First(d => (string)d["partType"] == "body")["carId"] = p.Id + "-car1";
				PlayerMaterials[p.Id] = new Dictionary<string, int>(StartingMaterials);
			}
			return parts;
		}

		/// <summary>The part's type from its id's prefix, as the game names types.</summary>
		static string PartType(string partId)
		{
			var types = new Dictionary<string, string> { { "sh", "body" }, { "c", "chassis" }, { "m", "motor" }, { "gr", "gearset" }, { "wh", "wheel" }, { "tr", "tire" }, { "stf", "frontstay" }, { "stm", "midstay" }, { "str", "rearstay" }, { "rr", "roller" } };
			int sep = partId.IndexOf('_');
			return sep > 0 && types.TryGetValue(partId.Substring(0, sep), out string type) ? type : "battery";
		}

		Dictionary<string, object> GetPartsList(Call c)
		{
			var parts = PartsOf(c.Player);
			var materials = PlayerMaterials[c.Player.Id].ToDictionary(m => m.Key, m => (object)m.Value);
			return Ok("data", Ok("parts", parts.Values.Select(d => (object)new Dictionary<string, object>(d)).ToList(), "materials", materials));
		}
	}
}
