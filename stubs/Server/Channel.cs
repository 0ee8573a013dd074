// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MiniJSON;
using President.Networking;

namespace President.Server
{
	/// <summary>
	/// The real-time channel (the client's MsgStream): WebSocket connections at /msg, each opened
	/// with a channel token the bind APIs handed out, which names the room it joins (a city, a
	/// battle area, matchmaking). On opening the server greets with a ConnectionMsg; what a client
	/// sends is passed on, unchanged, to the others in its room.
	/// </summary>
	public class Channel
	{
		public const string PATH = "/msg";

		private class Member
		{
			public WebSocket socket;
			public string room;
			public int userId;
			public readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
		}

		private readonly object m_lock = new object();
		private readonly Dictionary<string, KeyValuePair<int, string>> m_tokens = new Dictionary<string, KeyValuePair<int, string>>();
		private readonly List<Member> m_members = new List<Member>();

		/// <summary>
		/// A token for user to join room.
		/// </summary>
		public string Issue(int userId, string room)
		{
			var token = Guid.NewGuid().ToString("N");
			lock (m_lock)
			{
				m_tokens[token] = new KeyValuePair<int, string>(userId, room);
			}
			return token;
		}

		/// <summary>
		/// The ids of the users connected to room.
		/// </summary>
		public List<int> Members(string room)
		{
			lock (m_lock)
			{
				return m_members.Where(x => x.room == room).Select(x => x.userId).ToList();
			}
		}

		/// <summary>
		/// Whether the user has a channel open.
		/// </summary>
		public bool IsOnline(int userId)
		{
			lock (m_lock)
			{
				return m_members.Any(x => x.userId == userId);
			}
		}

		/// <summary>
		/// Sends msg (a plain tree) to everyone in room.
		/// </summary>
		public void Send(string room, object msg)
		{
			SendTo(room, null, msg);
		}

		/// <summary>
		/// Sends msg (a plain tree) to the user (everyone when null) in room.
		/// </summary>
		public void SendTo(string room, int? userId, object msg)
		{
			var text = Json.Serialize(msg);
			List<Member> members;
			lock (m_lock)
			{
				members = m_members.Where(x => x.room == room && (userId == null || x.userId == userId)).ToList();
			}
			foreach (var member in members)
			{
				Task.Run(() => Send(member, text));
			}
		}

		public async Task Accept(HttpListenerContext context)
		{
			var membership = default(KeyValuePair<int, string>);
			var token = context.Request.Headers[ApiRequester.HEADER_TOKEN];
			bool known;
			lock (m_lock)
			{
				known = token != null && m_tokens.TryGetValue(token, out membership);
			}
			if (!known)
			{
				context.Response.StatusCode = 401;
				context.Response.Close();
				return;
			}

			var socketContext = await context.AcceptWebSocketAsync(null);
			var member = new Member { socket = socketContext.WebSocket, userId = membership.Key, room = membership.Value };
			lock (m_lock)
			{
				m_members.Add(member);
			}

			try
			{
				await Send(member, Json.Serialize(ObjSerializer.Serialize(new ConnectionMsg())));
				await Relay(member);
			}
			catch (Exception)
			{
			}
			finally
			{
				lock (m_lock)
				{
					m_members.Remove(member);
				}
				member.socket.Dispose();
			}
		}

		private async Task Relay(Member member)
		{
			var buffer = new byte[8192];
			var frame = new List<byte>();
			while (member.socket.State == WebSocketState.Open)
			{
				var result = await member.socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					await member.socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
					return;
				}
				frame.AddRange(new ArraySegment<byte>(buffer, 0, result.Count));
				if (!result.EndOfMessage)
				{
					continue;
				}
				var text = Encoding.UTF8.GetString(frame.ToArray());
				frame.Clear();

				List<Member> others;
				lock (m_lock)
				{
					others = m_members.Where(x => x != member && x.room == member.room).ToList();
				}
				foreach (var other in others)
				{
					try
					{
						await Send(other, text);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private static async Task Send(Member member, string text)
		{
			await member.sending.WaitAsync();
			try
			{
				await member.socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			finally
			{
				member.sending.Release();
			}
		}

		public void Close()
		{
			List<Member> members;
			lock (m_lock)
			{
				members = m_members.ToList();
			}
			foreach (var member in members)
			{
				try
				{
					member.socket.Abort();
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
