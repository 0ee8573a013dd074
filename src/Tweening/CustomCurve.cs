using UnityEngine;

namespace President.Tweening
{
	/// <summary>
	/// Holds an AnimationCurve set in the inspector; no code here reads it.
	/// </summary>
	public class CustomCurve : MonoBehaviour
	{
		[SerializeField]
		private AnimationCurve m_curve;
	}
}
