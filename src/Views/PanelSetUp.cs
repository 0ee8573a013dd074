using President.Models.Apis;

using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// 設定画面。
	/// </summary>
	[UnselectGrid]
	[IgnoreWhenNotReady]
	public class PanelSetUp : BasicPanel
	{
		/// <summary>
		/// These toggles are exposed read-only so other code can read and wire them; this class
		/// attaches no handlers to them itself.
		/// </summary>
		[SerializeField]
		private ButtonToggle m_bgm;	// BGM
		[SerializeField]
		private ButtonToggle m_se;	// SE
		[SerializeField]
		private ButtonToggle m_push; // プッシュ通知
		[SerializeField]
		private ButtonToggle m_stopper; // 建設アイテム使用の確認
		[SerializeField]
		private ButtonToggle m_security; // セキュリティー

		#region Get/Set
		/// <summary> BGMボタン取得 </summary>
		public ButtonToggle bgm { get { return m_bgm; } }
		/// <summary> SEボタン取得 </summary>
		public ButtonToggle se { get { return m_se; } }
		/// <summary> プッシュボタン取得 </summary>
		public ButtonToggle push { get { return m_push; } }
		/// <summary> 建設アイテムボタン取得 </summary>
		public ButtonToggle stopper { get { return m_stopper; } }
		/// <summary> セキュリティボタン </summary>
		public ButtonToggle security { get { return m_security; } }
		#endregion

		#region Method
		#endregion
	}
}
