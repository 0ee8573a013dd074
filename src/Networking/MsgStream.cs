using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace President.Networking
{
	/// <summary>
	/// The real-time channel: a WebSocket to one of the hosts the server named (MsgSettingModel),
	/// carrying Msg values as JSON text frames, one message a frame. The player's channel token
	/// goes in the X-BRAROVIK-PRESIDENT-TOKEN header of the opening request.
	/// The socket runs on background tasks; received frames wait in a queue until Read, and the
	/// open, error and close notices are raised on the frame loop (a coroutine on HTTP).
	/// </summary>
	public class MsgStream
	{
		private static Logger logger = new Logger("networking");

		public event Action<Error> OnError = delegate { };
		public event Action OnClosed = delegate { };

		private ClientWebSocket m_socket;
		private CancellationTokenSource m_cancel;
		private Task m_sending = Task.FromResult(0);
		private Coroutine m_pump;

		private readonly ConcurrentQueue<string> m_received = new ConcurrentQueue<string>();
		private readonly Queue<STuple<string, Msg>> m_messages = new Queue<STuple<string, Msg>>();

		// Set by the background tasks, handled on the frame loop.
		private volatile bool m_opened;
		private volatile bool m_closedByServer;
		private volatile string m_error;
		private bool m_closed;

		/// <summary>
		/// Opens the socket to url. onOpen runs on the frame loop once it is open; a failure raises
		/// OnError instead.
		/// </summary>
		public void Connect(string url, string token, Action onOpen)
		{
			m_cancel = new CancellationTokenSource();
			m_socket = new ClientWebSocket();
			if (!string.IsNullOrEmpty(token))
			{
				m_socket.Options.SetRequestHeader(ApiRequester.HEADER_TOKEN, token);
			}

			var socket = m_socket;
			var cancel = m_cancel.Token;
			Task.Run(async () =>
			{
				try
				{
					await socket.ConnectAsync(new Uri(url), cancel);
					m_opened = true;
					await ReceiveLoop(socket, cancel);
				}
				catch (Exception e)
				{
					if (!cancel.IsCancellationRequested)
					{
						m_error = e.Message;
					}
				}
			});

			m_pump = HTTP.Instance.StartCoroutine(Pump(onOpen));
		}

		private async Task ReceiveLoop(ClientWebSocket socket, CancellationToken cancel)
		{
			var buffer = new byte[8192];
			var frame = new List<byte>();
			while (!cancel.IsCancellationRequested)
			{
				var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					m_closedByServer = true;
					return;
				}
				frame.AddRange(new ArraySegment<byte>(buffer, 0, result.Count));
				if (result.EndOfMessage)
				{
					m_received.Enqueue(Encoding.UTF8.GetString(frame.ToArray()));
					frame.Clear();
				}
			}
		}

		/// <summary>
		/// Raises the notices of the background tasks on the frame loop until the stream is closed.
		/// </summary>
		private IEnumerator Pump(Action onOpen)
		{
			while (!m_closed)
			{
				if (onOpen != null && m_opened)
				{
					var open = onOpen;
					onOpen = null;
					open();
				}
				if (m_error != null)
				{
					var message = m_error;
					m_error = null;
					logger.Error("message stream: {0}", message);
					OnError(Error.WWWError(message));
				}
				else if (m_closedByServer && m_received.IsEmpty)
				{
					m_closedByServer = false;
					OnClosed();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Reads received frames into messages; a frame that is not a readable message is logged
		/// and dropped.
		/// </summary>
		private void Parse()
		{
			string text;
			while (m_received.TryDequeue(out text))
			{
				try
				{
					var msg = Serializer.jsonSerializer.Deserialize<Msg>(text);
					m_messages.Enqueue(STuple.Create(text, msg));
				}
				catch (Exception e)
				{
					ExceptionDebugger.DetectUnsupportedException(e);
					logger.Error("unreadable message {0}: {1}", text, e);
				}
			}
		}

		/// <summary>
		/// Whether a received, not yet read message is a type.
		/// </summary>
		public bool HasMsgOfType(Type type)
		{
			Parse();
			return m_messages.Any(x => type.IsInstanceOfType(x.second));
		}

		/// <summary>
		/// The next received message with its raw text; second is null when none is waiting.
		/// </summary>
		public STuple<string, Msg> Read()
		{
			Parse();
			if (m_messages.Count == 0)
			{
				return STuple.Create<string, Msg>(null, null);
			}
			return m_messages.Dequeue();
		}

		/// <summary>
		/// Sends msg; messages go out in the order sent.
		/// </summary>
		public void Send(Msg msg)
		{
			if (m_socket == null || m_closed)
			{
				return;
			}
			var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(Serializer.jsonSerializer.Serialize(msg)));
			var socket = m_socket;
			var cancel = m_cancel.Token;
			m_sending = m_sending.ContinueWith(_ =>
			{
				try
				{
					socket.SendAsync(bytes, WebSocketMessageType.Text, true, cancel).Wait();
				}
				catch (Exception e)
				{
					if (!cancel.IsCancellationRequested)
					{
						m_error = e.Message;
					}
				}
			});
		}

		/// <summary>
		/// Closes the socket. No notice is raised after this.
		/// </summary>
		public void Close()
		{
			if (m_closed)
			{
				return;
			}
			m_closed = true;
			if (m_pump != null && HTTP.Instance != null)
			{
				HTTP.Instance.StopCoroutine(m_pump);
			}
			if (m_socket == null)
			{
				return;
			}
			var socket = m_socket;
			var cancel = m_cancel;
			m_sending.ContinueWith(_ =>
			{
				try
				{
					if (socket.State == WebSocketState.Open)
					{
						socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait(1000);
					}
				}
				catch (Exception)
				{
				}
				cancel.Cancel();
				socket.Dispose();
			});
		}
	}
}
