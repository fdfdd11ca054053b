// Stand-in for the ADI team RPC plug-in (ADI.RPCManager): a TCP client to the team server at the
// TEAM_SERVER_HOST / TEAM_SERVER_PORT settings, sending and reading length-delimited RPCMsg frames.
// Connect runs the session handshake (SessionStart with the game server's session, Handshake,
// HandshakeAck, SessionReady) before RPCConnected. Events are raised on the main thread (posted to
// the engine's next frame). Built into the game's assembly (it carries RPCMsg).
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Com.Dorvivo.Minilegend;
using Google.Protobuf;
using UnityEngine;

namespace ADI
{
	public class RPCMessageEventArgs : EventArgs
	{
		public RPCMsg message;
		public RPCMessageEventArgs(RPCMsg msg) { message = msg; }
	}

	public class RPCErrorEventArgs : EventArgs
	{
		public string Message;
		public int Code;
		public RPCErrorEventArgs(string msg, int code) { Message = msg; Code = code; }
	}

	public static class RPCManager
	{
		public const string HOST_SETTING = "TEAM_SERVER_HOST", PORT_SETTING = "TEAM_SERVER_PORT";
		/// <summary>The error code of a transport failure (no server, a broken connection, not connected).</summary>
		public const int TRANSPORT_ERROR = -1;

		public static event EventHandler RPCConnected;
		public static event EventHandler RPCDisconnected;
		public static event EventHandler<RPCErrorEventArgs> RPCConnectionError;
		public static event EventHandler<RPCMessageEventArgs> RPCMessageReceived;

		static TcpClient client;
		static NetworkStream stream;

		/// <summary>True from Connect until the connection ends.</summary>
		public static bool IsConnected() { return client != null; }

		public static void Connect()
		{
			var c = client = new TcpClient();
			string host = Environment.GetEnvironmentVariable(HOST_SETTING) ?? "127.0.0.1";
			int.TryParse(Environment.GetEnvironmentVariable(PORT_SETTING), out int port);
			string session = ServerCommManager.Session;
			Task.Run(() => Run(c, host, port, session));
		}

		public static void Disconnect()
		{
			var c = client;
			client = null;
			stream = null;
			c?.Close();
		}

		public static void SendRPCMessage(RPCMsg msg)
		{
			var s = stream;
			try
			{
				if (s == null) throw new InvalidOperationException("Not connected");
				lock (s) msg.WriteDelimitedTo(s);
			}
			catch (Exception e)
			{
				Engine.Post(() => RPCConnectionError?.Invoke(null, new RPCErrorEventArgs(e.Message, TRANSPORT_ERROR)));
			}
		}

		static void Run(TcpClient c, string host, int port, string session)
		{
			try
			{
				c.Connect(host, port);
				NetworkStream s = c.GetStream();
				new RPCMsg { SessionStart = new SessionStart { Session = session } }.WriteDelimitedTo(s);
				var input = new CodedInputStream(s);
				while (!input.IsAtEnd)
				{
					var msg = new RPCMsg();
					input.ReadMessage(msg);
					switch (msg.MsgCase)
					{
						case RPCMsg.MsgOneofCase.Handshake:
							lock (s) new RPCMsg { HandshakeAck = new HandshakeAck { SessionId = msg.Handshake.SessionId } }.WriteDelimitedTo(s);
							break;
						case RPCMsg.MsgOneofCase.SessionReady:
							if (c == client) stream = s;
							Engine.Post(() => RPCConnected?.Invoke(null, EventArgs.Empty));
							break;
						case RPCMsg.MsgOneofCase.RpcError when stream != s:
							Engine.Post(() => RPCConnectionError?.Invoke(null, new RPCErrorEventArgs(msg.RpcError.Msg, msg.RpcError.Code)));
							break;
						default:
							Engine.Post(() => RPCMessageReceived?.Invoke(null, new RPCMessageEventArgs(msg)));
							break;
					}
				}
			}
			catch (Exception e)
			{
				// A connection closed by Disconnect ends without an error.
				if (c == client) Engine.Post(() => RPCConnectionError?.Invoke(null, new RPCErrorEventArgs(e.GetBaseException().Message, TRANSPORT_ERROR)));
			}
			finally
			{
				c.Close();
				Engine.Post(() =>
				{
					if (c == client)
					{
						client = null;
						stream = null;
					}
					RPCDisconnected?.Invoke(null, EventArgs.Empty);
				});
			}
		}
	}
}
