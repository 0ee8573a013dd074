using System;
using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// The title screen's panel: the title and its buttons (bound to a TitleViewModel), and the
	/// button that skips the opening movie, shown once the movie starts.
	/// </summary>
	public class TitlePanel : Panel
	{
		[SerializeField]
		private GameObject m_title;

		[SerializeField]
		private Button m_skipButton;

		/// <summary>
		/// Called when the skip button is pressed.
		/// </summary>
		public Action onSkipMovie;

		protected override void Start()
		{
			base.Start();
			if (m_skipButton != null)
			{
				m_skipButton.OnClicked += () =>
				{
					if (onSkipMovie != null)
					{
						onSkipMovie();
					}
				};
				m_skipButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Hides the title and shows the skip button (the opening movie is about to play).
		/// </summary>
		public void HideTitleAndDispSkip()
		{
			if (m_title != null)
			{
				m_title.SetActive(false);
			}
			if (m_skipButton != null)
			{
				m_skipButton.gameObject.SetActive(true);
			}
		}
	}
}
