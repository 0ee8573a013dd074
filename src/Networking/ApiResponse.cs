using System;
using System.Collections.Generic;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// The envelope every API answer comes in (a JSON object). Next to the request's own result
	/// under "data" it may carry: "error" when the server refused the request, "time" (the server
	/// clock, for the authorized time), "currentGold" (the player's gold after the request; -1 when
	/// absent), "actions" (actions of other users to replay) and "assets" (asset folder versions).
	/// ApiRequester hands it to OnReceiveResponse listeners before the caller's callback runs.
	/// </summary>
	public class ApiResponse
	{
		public const string DATA_KEY = "data";

		/// <summary>
		/// A server-side error as sent under "error".
		/// </summary>
		public class ErrorModel
		{
			[SerializableField("id")]
			public int id;
			[SerializableField("message")]
			public string message;
			[Optional]
			[SerializableField("code")]
			public string code;
			[SerializableField("type")]
			public ErrorType type;
			[Optional]
			[SerializableField("updateRequest")]
			public bool updateRequest;

			public Error ToError()
			{
				return new Error(id, message, code, type, updateRequest);
			}
		}

		[Optional]
		[SerializableField("error")]
		protected ErrorModel m_error;

		[Optional]
		[SerializableField("time")]
		protected DateTime? m_time;

		[Optional]
		[SerializableField("currentGold")]
		protected int m_currentGold = -1;

		[Optional]
		[SerializableField("actions")]
		protected List<PresidentAction> m_actions;

		[Optional]
		[SerializableField("assets")]
		protected List<AssetVersionInfo> m_assets;

		/// <summary>
		/// The server's error, or Error.None.
		/// </summary>
		public Error error
		{
			get { return m_error == null ? Error.None : m_error.ToError(); }
		}

		public DateTime? time
		{
			get { return m_time; }
		}

		/// <summary>
		/// The player's gold after the request, or a negative value when the answer has none.
		/// </summary>
		public int currentGold
		{
			get { return m_currentGold; }
		}

		/// <summary>
		/// Actions to run on the session, or null.
		/// </summary>
		public List<PresidentAction> actionListModel
		{
			get { return m_actions; }
		}

		public List<AssetVersionInfo> assetVersions
		{
			get { return m_assets; }
		}
	}
}
