/*
 * Drops an attacker onto its grid cell from 25 units above when the state is entered. The
 * coroutine first waits for the model object to exist. It then slides the position down over 0.15
 * s of TimeProvider time and holds for a further 0.2 s while the landing motion plays. Finally it
 * switches to idle, facing 180 degrees. Leaving the state stops the coroutine wherever it is.
 */
using UnityEngine;
using System.Collections;
using System;
using President.Models;

namespace President.Grid
{
	public class AttackerAppear : AttackerState
	{
		private const float flyTime = 0.15f;
		private const float upperY = 25f;

		protected override void EnterImpl()
		{
			StartCoroutine(Appear());
			base.EnterImpl();
		}

		protected override void LeaveImpl()
		{
			StopAllCoroutines();
		}

		protected IEnumerator Appear()
		{
			while(manager.m_modelObject == null) yield return null;
			Singleton<SoundManager>.I.PlaySE("177_e_at_set");

			var targetPos = GridFacade.GridToWorld((Vector3)manager.currentGridPos);
			var upside = targetPos + Vector3.up * upperY;
			transform.position = upside;
			transform.localScale = Vector3.one;
			
			manager.Animate("landing_02");
			
			var lastTime = TimeProvider.time;
			var time = 0f;
			do {
				time += (float)(TimeProvider.time-lastTime).TotalSeconds;
				lastTime = TimeProvider.time;

				// time / flyTime can pass 1 on the last frame; Vector3.Lerp clamps it, so the
				// attacker ends exactly on targetPos.
				var pos = Vector3.Lerp(upside, targetPos, time / flyTime);
				transform.position = pos;

				yield return null;
			} while(time <= flyTime);

			while(time <= flyTime + 0.2f) {
				time += (float)(TimeProvider.time-lastTime).TotalSeconds;
				lastTime = TimeProvider.time;
				yield return 0;
			}
			
			manager.Animate("idle");
			
			manager.rotation = 180;
		}
	}
}
