/*
 * Keeps the grid in plotting input mode while a building's active skill is offered. SetUp must run
 * before entering, and Update returns to the normal state once the skill can no longer be invoked.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class ActiveSkillViewer : GridManipulator
	{
		public bool invokeSkill { get { return m_invokeSkill; } }
		public void SetUp (BuildingModel building)
		{
			m_skillBuilding = building;
			m_invokeSkill = false;
		}
		protected override void EnterImpl ()
		{
			base.EnterImpl ();
		}

		void Update ()
		{
			if (isActiveState && !m_skillBuilding.CanInvokeActiveSkill (null)) {
				manager.StartNormal ();
				return;
			}
		}

		protected override void LeaveImpl ()
		{
			// Without a Used call the skill was not consumed, so the building prepares it again on
			// leave.
			if (!m_invokeSkill)
				m_skillBuilding.PrepareActiveSkill ();
			base.LeaveImpl ();
		}


		public void Used ()
		{
			m_invokeSkill = true;
		}

		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.PlottingMode ();
			gridInput.SetMode (false, false, true, true, false);
		}
		BuildingModel m_skillBuilding;
		bool m_invokeSkill;
	}
}
