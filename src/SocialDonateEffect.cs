using UnityEngine;
using President.Tweening;

namespace President
{
	/// <summary>
	/// The effect of a donation in a friend's exchange: it flies from the donated item to the
	/// goal marker in m_duration seconds and is then removed.
	/// </summary>
	public class SocialDonateEffect : MonoBehaviour
	{
		[SerializeField]
		private float m_duration = 1f;

		public void Invoke(Vector3 from, Vector3 to)
		{
			transform.position = from;
			this.Tween01()
				.Duration(m_duration)
				.OnUpdate(x => transform.position = Vector3.Lerp(from, to, x))
				.OnComplete(x => Destroy(gameObject))
				.Invoke();
		}
	}
}
