using UnityEngine;

namespace President.Tweening
{
	/// <summary>
	/// A tween set up in the inspector. Play (or PlayTween with its group on a parent) runs it:
	/// OnStartPlay once, then Apply with the eased fraction from 0 to 1 over the duration.
	/// </summary>
	public abstract class Tweener : MonoBehaviour
	{
		[SerializeField]
		private int m_group = Groups.Show;

		[SerializeField]
		private float m_duration = 1f;

		[SerializeField]
		private float m_delay = 0f;

		[SerializeField]
		private EaseType m_easeType = EaseType.linear;

		private TweeningContext<float> m_playing;

		/// <summary>
		/// The group PlayTween plays this tweener with (see Groups).
		/// </summary>
		public int group { get { return m_group; } }

		/// <summary>
		/// Starts over from the beginning; a run still going is stopped first.
		/// </summary>
		public void Play()
		{
			if (m_playing != null)
			{
				m_playing.Stop();
			}
			OnStartPlay();
			m_playing = this.Tween01()
				.Duration(m_duration)
				.Delay(m_delay)
				.Curve(m_easeType.ToMethod())
				.OnUpdate(Apply)
				.Invoke();
		}

		protected virtual void OnStartPlay()
		{
		}

		protected abstract void Apply(float val01);
	}
}
