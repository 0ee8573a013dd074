using System;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// A bar over the city that fills as time passes, with the time left written beside it. type
	/// says what the bar stands for (its colour in the art).
	/// </summary>
	public class TimeProgressBar : MonoBehaviour
	{
		public enum ProgresType
		{
			TIME,
			BUILD,
			AUTO_COLLECT,
			RECOVER,
			RECV_BUYOUT,
			SELECTIVE_PRODUCT_ITEM,
			SP,
		}

		/// <summary>
		/// The part of the bar that is shown and hidden with it.
		/// </summary>
		public Transform ProgressBar;

		[SerializeField]
		private global::ProgressBar m_progress;

		[SerializeField]
		private TextMesh m_remainingTime;

		public ProgresType type { get; set; }

		public global::ProgressBar Progress
		{
			get
			{
				if (m_progress == null)
				{
					m_progress = GetComponentInChildren<global::ProgressBar>(true);
				}
				return m_progress;
			}
		}

		/// <summary>
		/// Fills the bar to elapsed of total and shows the time left.
		/// </summary>
		public void SetProgressBar(TimeSpan total, TimeSpan elapsed)
		{
			if (Progress != null)
			{
				Progress.Total = total.TotalSeconds;
				Progress.Current = elapsed.TotalSeconds;
				Progress.UpdateProgress();
			}
			if (m_remainingTime != null)
			{
				var remaining = total - elapsed;
				m_remainingTime.SetText(LanguageHelper.FormatTimeSpan(remaining < TimeSpan.Zero ? TimeSpan.Zero : remaining, 2));
			}
		}
	}
}
