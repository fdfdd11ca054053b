// Stand-in for the game server (see Server.cs): rewarded-ad impression reports. The start report
// issues a challenge (base64 text) for the game's Sentinel to answer; the finish report brings the
// answer back. The server's token check is not rebuilt and this stand-in cannot verify a token, so
// it refuses every finish report: no reward is granted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
	/// <summary>A rewarded ad's view as the server keeps it, from its start report.</summary>
	public class Impression
	{
		public Player Player;
		public string Module, Placement, Challenge;
		public bool FinishRefused;
	}

	public partial class Server
	{
		public readonly List<Impression> Impressions = new List<Impression>();

		Dictionary<string, object> ReportVideoImpressionStart(Call c)
		{
			var view = new Impression { Player = c.Player, Module = c.Str("module"), Placement = c.Str("placement"), Challenge = NewToken() };
			Impressions.Add(view);
			return Ok("data", Ok("challenge", Convert.ToBase64String(Encoding.UTF8.GetBytes(view.Challenge))));
		}

		Dictionary<string, object> ReportVideoImpressionFinish(Call c)
		{
			Impression view = Impressions.LastOrDefault(v => v.Player == c.Player && v.Module == c.Str("module") && v.Placement == c.Str("placement") && !v.FinishRefused)
				?? throw new ServerError("SRVERR_NOIMPRESSION", "No ad view started at " + c.Str("placement"));
			view.FinishRefused = true;
			throw new ServerError("SRVERR_TOKEN", "The view's token cannot be verified");
		}
	}
}
