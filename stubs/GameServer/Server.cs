// Stand-in for the game's HTTP server (a game's server: not rebuilt). An HttpListener on 127.0.0.1
// that keeps its players in memory and answers each call the game's ServerCommManager makes from
// that state. A call "X" is a POST to /X with a JSON object; the method X(Call) of this class (in
// any of its partial files) answers it. A failure is {"error": CODE, "desc": text}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>A refused call: its error code and description.</summary>
	public class ServerError : Exception
	{
		public readonly string Code;
		public ServerError(string code, string desc = null) : base(desc ?? code) { Code = code; }
	}

	/// <summary>One call: its arguments and the player its session belongs to (null before login).</summary>
	public class Call
	{
		public Dictionary<string, object> Args;
		public Player Caller;

		public Player Player => Caller ?? throw new ServerError("SRVERR_SESSION", "Not logged in");
		public object Get(string key) => Args.TryGetValue(key, out object v) ? v : null;
		public string Str(string key) => Get(key)?.ToString() ?? "";
		public int Int(string key) => Get(key) is object v ? Convert.ToInt32(v) : 0;
		public bool Bool(string key) => Get(key) is bool b && b;
		public List<string> Strings(string key) => (Get(key) as List<object> ?? new List<object>()).Select(o => o.ToString()).ToList();
	}

	public partial class Server : IDisposable
	{
		/// <summary>The setting (environment variable) for the port; 0 or none picks a free one.</summary>
		public const string PORT_SETTING = "GAME_SERVER_PORT";
		/// <summary>The setting for a file that keeps the players between runs; none keeps them in memory only.</summary>
		public const string STATE_SETTING = "GAME_SERVER_STATE";

		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
		public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
		readonly Random random = new Random();
		readonly string statePath = Environment.GetEnvironmentVariable(STATE_SETTING);
		static readonly JsonSerializerOptions stateOptions = new JsonSerializerOptions { IncludeFields = true };

		public string Url { get; }

		public Server(int port = 0)
		{
			if (port == 0) int.TryParse(Environment.GetEnvironmentVariable(PORT_SETTING), out port);
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			if (!string.IsNullOrEmpty(statePath) && File.Exists(statePath))
				foreach (var p in JsonSerializer.Deserialize<Dictionary<string, Player>>(File.ReadAllText(statePath), stateOptions)) Players[p.Key] = p.Value;
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Loop);
		}

		public void Dispose()
		{
			try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				string body;
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				byte[] reply = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(Handle(ctx.Request.Url.AbsolutePath.Trim('/'), body)));
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			}
		}

		/// <summary>Answers one call (also callable directly).</summary>
		public Dictionary<string, object> Handle(string method, string body)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(Call) });
			if (m == null || m.ReturnType != typeof(Dictionary<string, object>)) return Error("SRVERR_NOMETHOD", "No call " + method);
			var args = MiniJSON.Json.Deserialize(body) as Dictionary<string, object> ?? new Dictionary<string, object>();
			lock (this)
			{
				sessions.TryGetValue(args.TryGetValue("session", out object s) ? s?.ToString() ?? "" : "", out Player caller);
				try
				{
					var reply = (Dictionary<string, object>)m.Invoke(this, new object[] { new Call { Args = args, Caller = caller } });
					if (!string.IsNullOrEmpty(statePath)) File.WriteAllText(statePath, JsonSerializer.Serialize(Players, stateOptions));
					return reply;
				}
				catch (TargetInvocationException e) when (e.InnerException is ServerError err) { return Error(err.Code, err.Message); }
				catch (TargetInvocationException e) { return Error("SRVERR_BADREQUEST", e.InnerException?.Message); }
			}
		}

		static Dictionary<string, object> Error(string code, string desc) => new Dictionary<string, object> { { "error", code }, { "desc", desc } };

		/// <summary>A reply from key/value pairs.</summary>
		protected static Dictionary<string, object> Ok(params object[] pairs)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
			return d;
		}

		protected string NewToken() => Guid.NewGuid().ToString("N");

		/// <summary>A new session for the player, sent back with a login.</summary>
		protected string OpenSession(Player p)
		{
			string token = NewToken();
			sessions[token] = p;
			p.LastLogin = DateTime.UtcNow;
			return token;
		}
	}
}
