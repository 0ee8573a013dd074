/*
 * Plays the attacker's exit and then removes it through AttackerController. The attacker uses the
 * break-down motion when its hp is 0 or lower and the goodbye motion otherwise.
 */
using UnityEngine;
using System.Collections;
using System;
using President.Models;

namespace President.Grid
{
	public class AttackerFinish : AttackerState
	{
		private const float scaleTime = 0.2f;

		private float m_delayTime;

		protected override void EnterImpl()
		{
			StartCoroutine(Hide());
			base.EnterImpl();
		}

		/// <summary>
		/// Seconds to wait after the exit animation starts before the model is reoriented; it must
		/// be set before the state is entered.
		/// </summary>
		public void SetDelay(float delay)
		{
			m_delayTime = delay;
		}

		protected IEnumerator Hide()
		{
			// Without a model or model object there is nothing to animate, so the attacker is
			// removed at once.
			if(manager.model == null || manager.m_modelObject == null) {
				Singleton<AttackerController>.I.RemoveAttacker(manager);
				yield break;
			}

			if(manager.damageEffect != null) {
				manager.damageEffect.SetActive(false);
			}
			manager.Animate(manager.model.hp <= 0 ? "breakDown_01" : "goodbye");

			Singleton<SoundManager>.I.PlaySE("179_e_at_disappear");

			var lastTime = TimeProvider.time;
			while((TimeProvider.time - lastTime).TotalSeconds < m_delayTime) {
				yield return null;
			}

			var trans = manager.m_modelObject.transform;
			trans.localRotation = Quaternion.identity;
			// Tilts the model 30 degrees and turns it to face the opposite way before waiting for
			// the animation.
			trans.Rotate(-30,0,0);
			trans.Rotate(0, 180, 0);

			while(manager.animator && manager.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 2f) yield return null;

			// Reached once the animator is gone or its layer-0 state has played twice through.
			Singleton<AttackerController>.I.RemoveAttacker(manager);
		}
	}
}
