// Stand-in for the Aether SDK's auth service (AetherSDK.getService("auth")) and the sign-in backend
// behind it: it holds this device's account, signs in when the API key and secret are both given,
// and answers through its registered listeners. The endpoint is only recorded: nothing connects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace AetherNative
{
	public sealed class NativeAuthService
	{
		public sealed record Authentication(string ApiKey, string Secret, string[] Services, string Identity, float Time);

		readonly List<AuthServiceListener> listeners = new List<AuthServiceListener>();
		readonly List<Dictionary<string, object>> identities = new List<Dictionary<string, object>>();
		string uid;

		public string Endpoint { get; private set; }
		/// <summary>Every authenticate call, with the game's clock at the time.</summary>
		public readonly List<Authentication> Authentications = new List<Authentication>();

		public void registerListener(AuthServiceListener listener) { lock (listeners) listeners.Add(listener); }
		public void removeListener(AuthServiceListener listener) { lock (listeners) listeners.Remove(listener); }

		public void overrideEndpoint(string endpoint)
		{
			Endpoint = endpoint;
			Debug.Log("[Aether native] auth endpoint set to " + endpoint);
		}

		/// <summary>
		/// The account answered is {"uid", "ids": [{"idType", "uid", ("pw"|"token")}]}: the master id,
		/// then any identity sent now or linked before.
		/// </summary>
		public void authenticate(string apiKey, string secret, string[] services, string identityJson)
		{
			Authentications.Add(new Authentication(apiKey, secret, services, identityJson, UnityEngine.Time.time));
			if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(secret))
			{
				Debug.Log("[Aether native] authenticate at " + At() + ": refused, no API key or secret");
				Each(l => l.onAuthenticationFailed(401, 401, null, "API key and secret are required"));
				return;
			}
			if (uid == null)
			{
				uid = Guid.NewGuid().ToString("N");
				identities.Add(new Dictionary<string, object> { { "idType", "uid" }, { "uid", uid } });
			}
			Link(identityJson);
			Debug.Log("[Aether native] authenticate at " + At() + ": signed in " + uid + " for " + string.Join(",", services ?? new string[0]));
			string account = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "uid", uid }, { "ids", identities } });
			Each(l => l.onAuthenticated(account));
		}

		public void linkIdentity(string identityJson)
		{
			if (uid == null) Each(l => l.onLinkIdentityFailed(401, 401, null, "not signed in"));
			else if (!Link(identityJson)) Each(l => l.onLinkIdentityFailed(400, 400, null, "bad identity"));
			else Each(l => l.onLinkIdentity());
		}

		/// <summary>Keeps an identity sent as {"idType", "id", ...} with its id under "uid", as accounts list it.</summary>
		bool Link(string identityJson)
		{
			if (!(MiniJSON.Json.Deserialize(identityJson) is Dictionary<string, object> sent) || !sent.TryGetValue("id", out object id)) return false;
			var entry = sent.Where(kv => kv.Key != "id").ToDictionary(kv => kv.Key, kv => kv.Value);
			entry["uid"] = id;
			identities.RemoveAll(e => Equals(e["idType"], entry.GetValueOrDefault("idType")) && Equals(e["uid"], id));
			identities.Add(entry);
			return true;
		}

		static string At() => UnityEngine.Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s";

		void Each(Action<AuthServiceListener> call)
		{
			AuthServiceListener[] all;
			lock (listeners) all = listeners.ToArray();
			foreach (AuthServiceListener l in all) call(l);
		}
	}
}
