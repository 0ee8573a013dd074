using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// One-shot effects at a world position (a building blown up or taken over by a PvP event).
	/// A plain object, so that both Singleton names give the same instance and it exists without a
	/// scene object. The art is not part of the program: each effect is a blank object named after
	/// it, gone after EFFECT_TIME seconds.
	/// </summary>
	public class EffectController
	{
		private const float EFFECT_TIME = 1f;

		public void Show(Effects effect, Vector3 position)
		{
			var go = new GameObject(effect.ToString());
			go.transform.position = position;
			Object.Destroy(go, EFFECT_TIME);
		}
	}
}
