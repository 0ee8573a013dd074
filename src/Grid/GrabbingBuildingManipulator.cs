/*
 * Lets the player move the manipulator's temporary building. Grabbing it records the offset
 * between the touch point and the building's grid position. While grabbed, each Update moves the
 * model to the first touch plus that offset, and tapping a field jumps the model to that field.
 * Subclasses pair SubscribeGrab with UnsubscribeGrab to hook the grid input events, and every
 * change requests a state update.
 */
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// A building manipulator whose temporary building the player drags with a finger, taps into
	/// place on a field, or turns: the plotter of a bought building and the mover of a stored one.
	/// </summary>
	public abstract class GrabbingBuildingManipulator : BuildingManipulator
	{
		protected bool m_grabbing;
		protected Vector3 m_grabOffset;
		/// <summary>
		/// The last grid position that got a state update and the move sound; it is compared with
		/// m_model.pos, so dragging within one cell stays quiet.
		/// </summary>
		protected Vector2 m_lastPos = new Vector2(-1f, -1f);

		protected void SubscribeGrab()
		{
			gridInput.OnGrabBuilding += OnGrab;
			gridInput.OnRelease += OnRelease;
			gridInput.OnSelectField += OnSelectField;
		}

		protected void UnsubscribeGrab()
		{
			gridInput.OnGrabBuilding -= OnGrab;
			gridInput.OnRelease -= OnRelease;
			gridInput.OnSelectField -= OnSelectField;
		}

		protected virtual void __OnRotate()
		{
			m_model.Rotate();
			RequestUpdateState();
			Singleton<SoundManager>.Instance.PlaySE("051_e_build_rotate");
		}

		private void OnGrab(Building building, Vector2 screenPos)
		{
			// Grabbing any other building clears m_grabbing, so a drag only ever follows the
			// temporary building.
			var grab = building == m_temporaryBuilding;
			if (!m_grabbing && grab)
			{
				var point = gridCamera.ScreenToWorld(screenPos);
				// The offset keeps the building from jumping so that its position snaps under the
				// finger. Zeroing z means only the position on the grid plane changes.
				m_grabOffset = GridFacade.GridToWorld(building.pos) - (Vector3)point;
				m_grabOffset.z = 0f;
			}
			m_grabbing = grab;
		}

		private void OnRelease()
		{
			m_grabbing = false;
			RequestUpdateState();
		}

		private void OnSelectField(global::Grid g)
		{
			if (g == null)
			{
				return;
			}
			m_model.pos = ClampPosition(new Vector2(g.X, g.Y));
			RequestUpdateState();
		}

		public override void Update()
		{
			base.Update();
			if (!m_grabbing || gridInput.lastTouches == null || gridInput.lastTouches.Length == 0)
			{
				return;
			}
			Vector3 world = gridCamera.ScreenToWorld(gridInput.lastTouches[0].position);
			world += m_grabOffset;
			// floatPos follows the finger smoothly, but the check below uses pos, so the update
			// and the sound fire only when the model's cell changes.
			m_model.floatPos = ClampPosition(GridFacade.WorldToGrid(world));
			if (m_lastPos != m_model.pos)
			{
				m_lastPos = m_model.pos;
				RequestUpdateState();
				Singleton<SoundManager>.Instance.PlaySE("050_e_build_move");
			}
		}
	}
}
