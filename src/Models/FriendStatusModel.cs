/*
 * Holds the friend node connection status, the list of node server URLs and the token as
 * serialized fields, exposed read-only.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Apis;

namespace President.Models
{
	/// <summary>
	/// フレンド機能の状態を表すモデル
	/// </summary>
	public class FriendStatusModel : IHasMultiPlaySetting
	{
		
		/// <summary>
		/// ノードへの接続状態
		/// </summary>
		[SerializableField ("status", "Nodeへの接続状態")]
		protected FriendNodeStatus m_status;
		
		/// <summary>
		/// 接続するNodeServer
		/// </summary>
		[SerializableField ("urls", "接続するNodeServerのurllist")]
		protected List<string> m_hosts;
		
		/// <summary>
		/// トークン
		/// </summary>
		[SerializableField ("token", "token")]
		protected string m_token;
		
		public FriendStatusModel ()
		{
		}
		
		public FriendNodeStatus status {
			get { return m_status; }
		}
		
		public List<string> hosts {
			// Returns the stored list itself, so a caller that changes it changes this model.
			get { return m_hosts; }
		}
		
		public string host {
			// Returns the first URL; Enumerable.First throws InvalidOperationException when the
			// list is empty.
			get { return m_hosts.First (); }
		}
		
		public string token {
			get { return m_token; }
		}
	}
}
