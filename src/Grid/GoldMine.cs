using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// One stage of the gold mine surprise, with the spots the visitors dig at: each visitor gets
	/// a spot of its own (the same one each time it asks), the spots taken in turn.
	/// </summary>
	public class GoldMine : MonoBehaviour
	{
		[SerializeField]
		private Transform[] m_slots = new Transform[0];

		private Dictionary<Visitor, int> m_assigned = new Dictionary<Visitor, int>();

		public void SetSlot(Visitor visitor, out Vector3 slotPos)
		{
			int index;
			if (!m_assigned.TryGetValue(visitor, out index))
			{
				index = m_assigned.Count;
				m_assigned[visitor] = index;
			}
			if (m_slots == null || m_slots.Length == 0)
			{
				slotPos = transform.position;
				return;
			}
			slotPos = m_slots[index % m_slots.Length].position;
		}
	}
}
