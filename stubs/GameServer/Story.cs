// Stand-in for the game server (see Server.cs): a finished story stage. The player's best stars on
// each stage (Data/StageInfo.json's stages) are kept as its record; a race with no stars (lost)
// leaves none. Each star earns 50 exp and 100 coins.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int EXP_PER_STAR = 50, COINS_PER_STAR = 100;

		Dictionary<string, object> FinishStage(Call c)
		{
			Player p = c.Player;
			string stage = c.Str("stageId");
			int stars = c.Int("stars");
			if (!GameTable("StageInfo").ContainsKey(stage)) throw new ServerError("SRVERR_NOSTAGE", "No stage " + stage);
			if (stars < 0 || stars > 3) throw new ServerError("SRVERR_BADREQUEST", "Stars out of range: " + stars);
			if (stars > 0 && (!p.StageRecords.TryGetValue(stage, out int best) || stars > best)) p.StageRecords[stage] = stars;
			var rewards = stars > 0 ? new List<object> { Reward("exp", EXP_PER_STAR * stars), Reward("coins", COINS_PER_STAR * stars) } : new List<object>();
			Grant(p, rewards);
			return Ok("data", Ok("info", Info(p), "stageRecords", p.StageRecords.ToDictionary(s => s.Key, s => (object)s.Value), "rewards", rewards));
		}
	}
}
