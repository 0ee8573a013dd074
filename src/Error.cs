using System;

namespace President
{
	/// <summary>
	/// Result of a request or of a client operation, handed to Action&lt;Error, ...&gt; callbacks.
	/// Error.None (type NONE) means success. A server error is built with the public constructor
	/// (id, message, code, type, updateRequest); a transport failure with WWWError. The static
	/// errors are new instances on every read, so AssignCode never changes a shared one.
	/// </summary>
	public class Error
	{
		public int id { get; private set; }
		public string message { get; private set; }
		/// <summary>
		/// Shown straight after the message when set (isDispErrorCode).
		/// </summary>
		public string code { get; private set; }
		public ErrorType type { get; private set; }
		/// <summary>
		/// The server asks for a newer application; the alert then opens the store.
		/// </summary>
		public bool hasUpdateRequest { get; private set; }
		/// <summary>
		/// The request failed in transport (no answer from the server); only these are retried.
		/// </summary>
		public bool isWWWError { get; private set; }

		public bool hasError { get { return type != ErrorType.NONE; } }
		public bool hasCriticalError { get { return type == ErrorType.CRITICAL; } }

		protected Error()
		{
			type = ErrorType.NONE;
		}

		public Error(int id, string message, string code, ErrorType type, bool updateRequest)
		{
			this.id = id;
			this.message = message;
			this.code = code;
			this.type = type;
			this.hasUpdateRequest = updateRequest;
		}

		public bool isDispErrorCode()
		{
			return !string.IsNullOrEmpty(code);
		}

		public Error AssignCode(ClientErrorCode clientCode)
		{
			code = ((int)clientCode).ToString();
			return this;
		}

		public override string ToString()
		{
			return string.Format("{0}(id={1}, code={2}, www={3}): {4}", type, id, code, isWWWError, message);
		}

		public static Error None { get { return new Error(); } }

		public static Error Unknown { get { return CreateUnknown("unknown error"); } }

		public static Error NetworkError { get { return new ClientError(ConnectionMessage, ErrorType.NORMAL); } }

		public static Error PingTimeOut { get { return new ClientError(ConnectionMessage, ErrorType.NORMAL); } }

		public static Error FailedToCreateWebSocketConnection { get { return new ClientError(ConnectionMessage, ErrorType.NORMAL); } }

		public static Error AssetLoadingError { get { return new ClientError(ConnectionMessage, ErrorType.NORMAL); } }

		/// <summary>
		/// Master data could not be downloaded; the game cannot go on without it.
		/// </summary>
		public static Error DefDownloadError { get { return new ClientError(ConnectionMessage, ErrorType.CRITICAL); } }

		public static Error CreateUnknown(string message, Exception exception = null)
		{
			return new ClientError(message, ErrorType.NORMAL, false, exception);
		}

		public static Error WWWError(string message)
		{
			var error = new ClientError(message, ErrorType.NORMAL);
			error.isWWWError = true;
			return error;
		}

		static string ConnectionMessage
		{
			get { return GameString.GetString(global::Message.Common_msg.NETWORK_ERROR_CONNECTION); }
		}
	}
}
