/*
 * Holds the state of an event speech balloon: a message and two readiness flags whose setters call
 * SetDirty so a bound view refreshes, start, cancel and skip commands, and a fixed character image
 * name, position and scale.
 */
using UnityEngine;

using President.Models;

namespace President.ViewModels
{
	public class EventBalloonViewModel : ViewModel
	{
		/// <summary>
		/// Null means no message; hasMsg tests only for null, so an empty string still counts as a
		/// message.
		/// </summary>
		private string m_msg;
		private bool m_isReadyForCancel;
		private bool m_isReadyForStart;

		public Command OnStart;
		public Command OnCancel;
		public Command OnSkip;

		/// <summary>
		/// 発言
		/// </summary>
		public string msg { get { return m_msg; } set { m_msg = value; SetDirty(); } }

		/// <summary>
		/// 発言があるかどうか
		/// </summary>
		public bool hasMsg { get { return ( m_msg != null ); } }

		/// <summary>
		/// キャンセル準備完了
		/// </summary>
		public bool isReadyForCancel { get { return m_isReadyForCancel; } set { m_isReadyForCancel = value; SetDirty(); } }

		/// <summary>
		/// 開始準備完了
		/// </summary>
		public bool isReadyForStart { get { return m_isReadyForStart; } set { m_isReadyForStart = value; SetDirty(); } }

		/// <summary>
		/// キャラクター画像
		/// </summary>
		public string character { get { return "Elizabeth_test"; } }

		/// <summary>
		/// キャラクター画像の位置
		/// </summary>
		public Vector2 characterPosition { get { return new Vector2( 0.1f, -1.0f ); } }

		/// <summary>
		/// キャラクター画像のスケール
		/// </summary>
		public float characterScale { get { return 1.0f; } }
	}
}
