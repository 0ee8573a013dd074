/*
 * Holds view state for a tappable event: the tap command, an effect flag whose setter marks the
 * view dirty, and a consecutive-tap count. tapNum shows the count as text, or null while it is
 * zero or below. Setting isTap does not mark the view dirty.
 */
using UnityEngine;

namespace President.ViewModels
{
	public class MobEventViewModel : ViewModel
	{
		/// <summary>
		/// クリック
		/// </summary>
		public Command OnTap;

		/// <summary>
		/// エフェクト表示
		/// </summary>
		private bool m_showEffect;

		/// <summary>
		/// タップの判定
		/// </summary>
		private bool m_isTap;

		public MobEventViewModel()
		{
		}

		//店ボタンのみすることにより、モブは連動して表示切替
		public bool isStall
		{
			get { return true; }
		}

		public bool showEffect
		{
			get
			{
				return m_showEffect;
			}
			set
			{
				m_showEffect = value;
				SetDirty();
			}
		}

		/// <summary>連続タップ回数</summary>
		public int tapCount
		{
			get;
			set;
		}

		public string tapNum
		{
			get { return tapCount > 0 ? tapCount.ToString() : null; }
		}

		public bool isTap
		{
			get { return m_isTap; }
			set { m_isTap = value; }
		}
	}
}
