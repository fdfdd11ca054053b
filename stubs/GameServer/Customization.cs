// Stand-in for the game server (see Server.cs): the car customization calls. A body's colour
// changes for free; a new sticker costs the body edit cost of the game tables the server shares
// with the game (Data/Race.json's BodyEditCost.change_sticker; a body's first sticker is its part's
// in Data/Parts.json), paid from the player's currencies.
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public partial class Server
	{
		static Dictionary<string, object> GameTable(string name) =>
			(Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(UnityEngine.Resources.Root, "Data", name + ".json")));

		Dictionary<string, object> UpdateBodySticker(Call c)
		{
			if (!c.Player.Parts.TryGetValue(c.Str("itemId"), out string json)) throw new ServerError("SRVERR_NOITEM", "No part " + c.Str("itemId"));
			var part = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
			if ((string)part["partType"] != "body") throw new ServerError("SRVERR_NOTBODY", "Not a body: " + c.Str("itemId"));
			object current;
			if (!part.TryGetValue("sticker", out current))
				current = ((Dictionary<string, object>)((Dictionary<string, object>)GameTable("Parts")["body"])[(string)part["partId"]])["sticker"];
			if ((string)current != c.Str("sticker"))
			{
				var cost = (Dictionary<string, object>)((Dictionary<string, object>)GameTable("Race")["BodyEditCost"])["change_sticker"];
				Pay(c.Player, (string)cost["currency_type"], System.Convert.ToInt32(cost["currency"]));
			}
			part["sticker"] = c.Str("sticker");
			part["color"] = c.Int("color");
			c.Player.Parts[c.Str("itemId")] = MiniJSON.Json.Serialize(part);
			return Ok("data", Ok("info", Info(c.Player), "part", part));
		}
	}
}
