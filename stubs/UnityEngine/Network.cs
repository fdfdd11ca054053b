// Stand-in for Unity's legacy networking (UnityEngine.Network, NetworkView; gone from Unity 2018.2): no
// connections. A view's buffered RPC calls are kept in Network's buffer (for players who would join
// later) until RemoveRPCs drops them; calls to All also run on the view's own object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }

	public struct NetworkViewID
	{
		internal int id;
		public static bool operator ==(NetworkViewID a, NetworkViewID b) => a.id == b.id;
		public static bool operator !=(NetworkViewID a, NetworkViewID b) => a.id != b.id;
		public override bool Equals(object o) => o is NetworkViewID v && v.id == id;
		public override int GetHashCode() => id;
		public override string ToString() => "ViewID " + id;
	}

	public sealed class NetworkView : Behaviour
	{
		static int lastId;
		int id;

		public NetworkViewID viewID => new NetworkViewID { id = id != 0 ? id : (id = ++lastId) };

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) Network.buffer.Add((viewID, name));
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered)
				foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
					if (Lifecycle.Find(m.GetType(), name, args.Length) != null) Lifecycle.Call(m, name, args);
		}
	}

	public static class Network
	{
		internal static readonly List<(NetworkViewID view, string name)> buffer = new List<(NetworkViewID, string)>();

		/// <summary>The buffered calls of a view, by method name.</summary>
		public static string[] BufferedRPCs(NetworkViewID viewID) => buffer.Where(r => r.view == viewID).Select(r => r.name).ToArray();

		public static void RemoveRPCs(NetworkViewID viewID) => buffer.RemoveAll(r => r.view == viewID);
	}
}
