using UnityEngine;

namespace President.Tweening
{
	/// <summary>
	/// Put next to a binder that tweens to choose the easing it uses.
	/// </summary>
	public class TweenHint : MonoBehaviour
	{
		[SerializeField]
		private EaseType m_easeType = EaseType.linear;

		public TweeningContext.Method GetMethod()
		{
			return m_easeType.ToMethod();
		}
	}
}
