/*
 * Walks the attacker along its model's path, starting the run animation on entry. Position comes
 * from the time elapsed since the model's lastPathAt, not from the frame count. When the walk
 * finishes, or the path is empty, the model is told once that it reached its target building.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Grid
{
	public class AttackerMove : AttackerState
	{
		AttackerMovement m_movement;
		bool m_finished;
		float m_currentAngleY;
		
		protected override void EnterImpl()
		{	
			m_movement = null;
			m_finished = false;
			m_currentAngleY = 0;
			if(manager.model.path.Count > 0) {
				m_movement = new AttackerMovement(GridLayer.BUILDING.ToVector(), manager.def.isHuman, manager.model.path);
			}

			m_finished = false;
			
			manager.Animate("run");
			
			base.EnterImpl();
		}
		
		protected virtual void Update()
		{
			// m_finished keeps ReachedToTargetBuilding from firing again on later frames.
			if(Move() && !m_finished) {
				manager.model.ReachedToTargetBuilding();
				Session.current.SetDirty();
				m_finished = true;
			}
		}
		
		protected bool Move()
		{
			if(m_movement == null) return true;
			if(!manager.m_modelObject) return false;

			Vector3 pos;
			float ry;
			// The distance is speed / 50 per second since lastPathAt; for example, speed 100 over
			// 3 s gives 6.
			var movement = (float)(manager.levelDef.speed / 50f * (TimeProvider.time - manager.model.lastPathAt).TotalSeconds);
			m_movement.SetPosition(movement, out pos, out ry);

			transform.position = pos;
			manager.rotation = ry;
			
			manager.currentGridPos = m_movement.GetCurrentGrid();
			
			return m_movement.isFinished;
		}
	}
}
