/*
 * Steps the attacker cell by cell toward the attacker its model targets. Each step chooses the
 * neighbouring cell closest to that target, then interpolates the position and rotation over the
 * step's duration. Position is tracked in grid space and converted to world space each frame.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Grid
{
	public class AttackerMoveToDefender : AttackerState
	{
		Vector2 m_targetGridPos;
		float m_lastRotateY;
		Vector2 m_lastGridPos;
		DateTime m_lastUpdateAt;

		protected override void EnterImpl()
		{
			m_targetGridPos = Vector2.zero;
			m_lastRotateY = 0;
			m_lastGridPos = Vector2.zero;
			// A default DateTime makes the first movement value huge, so a target is chosen on the
			// first Update.
			m_lastUpdateAt = new DateTime();
			
			manager.Animate("run");
			
			base.EnterImpl();
		}

		protected virtual void Update()
		{
			Move();
		}

		protected void Move()
		{
			if(!manager.m_modelObject) return;

			var movement = (float)(manager.levelDef.speed / 50f * (TimeProvider.time - m_lastUpdateAt).TotalSeconds);
			// movement is the fraction of the current step already covered; past 1, the step is
			// done and a new one begins.
			if(movement > 1) {
				var targetAttackerModel = manager.model.GetTargetAttacker(Session.current.attackers);
				// Returning without updating m_lastUpdateAt means the search is retried every
				// frame until a target exists.
				if(targetAttackerModel == null) return;

				// Chooses the four-direction neighbour of the current cell with the smallest
				// distance to the target's gridPos.
				m_targetGridPos = manager.currentGridPos.ExpandFourDirections().MinOrDefault(x => Vector2.Distance(x, targetAttackerModel.gridPos));
				m_lastUpdateAt = TimeProvider.time;
				m_lastGridPos = manager.currentGridPos;
				m_lastRotateY = manager.rotation;
				Session.current.SetDirty();
			}
			else {
				var dir = m_targetGridPos - m_lastGridPos;
				var pos = Vector2.Lerp(m_lastGridPos, m_targetGridPos, movement);
				// Rotation advances four times faster than position, so the turn finishes within
				// the first quarter of each step.
				manager.rotation = Mathf.Lerp(m_lastRotateY, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, movement * 4);
				transform.position = GridFacade.GridToWorld((Vector3)pos) + GridLayer.BUILDING.ToVector();
				manager.currentGridPos = pos;
			}
		}
	}
}
