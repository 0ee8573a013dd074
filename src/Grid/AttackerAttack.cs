/*
 * Turns the attacker toward its target cell and plays its attack motion. A particle system under
 * the model is shown and scaled by def.scale. EnterImpl stores the particle's original size and
 * speed so LeaveImpl can hide it and put those values back. Update rotates from the entry angle to
 * the target angle, measured against the entry time.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Grid
{
	public class AttackerAttack : AttackerState
	{
		private ParticleSystem m_particle;
		private float m_particleStartSize;
		private float m_particleStartSpeed;
		private float m_initialAngle;
		private float m_targetAngle;
		private DateTime m_enterAt;

		protected override void EnterImpl()
		{
			base.EnterImpl();

			Session.current.SetDirty();

			// Resetting every field first means nothing from an earlier visit survives if no model
			// object or particle is found.
			m_particle = null;
			m_particleStartSize = 0;
			m_particleStartSpeed = 0;
			m_initialAngle = 0;
			m_targetAngle = 0;
			m_enterAt = new DateTime();

			m_enterAt = TimeProvider.time;

			m_initialAngle = manager.rotation;

			var dir = manager.targetGridPos - manager.model.gridPos;
			// Grid direction converted to degrees; for example (0,1) gives 90.
			m_targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			var resultObject = manager.m_modelObject;
			if(resultObject != null) {
				m_particle = UnityUtils.GetComponentInChildren<ParticleSystem>(resultObject, true);
				if(m_particle != null) {
					m_particle.gameObject.SetActive(true);
					m_particleStartSize = m_particle.startSize;
					m_particleStartSpeed = m_particle.startSpeed;

					// Scaling multiplies the stored originals, so LeaveImpl's restore is needed or
					// the size would compound on each re-entry.
					m_particle.startSize *= manager.def.scale;
					m_particle.startSpeed *= manager.def.scale;

				}
			}

			manager.Animate(manager.def.attackMotionName);
		}

		private void Update()
		{
			if(manager.m_modelObject == null) return;

			var deltaAngle = Mathf.DeltaAngle(m_initialAngle, m_targetAngle);
			var deltaTime = (float)(TimeProvider.time - m_enterAt).TotalSeconds;

			// The turn lasts |deltaAngle| / 180 seconds, which is 180 degrees per second; a 90
			// degree turn completes after 0.5 s.
			manager.rotation = Mathf.LerpAngle(m_initialAngle, m_targetAngle, deltaTime / (Mathf.Abs(deltaAngle) / 180f));
		}

		protected override void LeaveImpl()
		{
			if(m_particle != null) {
				m_particle.gameObject.SetActive(false);
				m_particle.startSize = m_particleStartSize;
				m_particle.startSpeed = m_particleStartSpeed;
			}
		}
	}
}
