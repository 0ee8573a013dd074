/*
 * Maintains supporter links between buildings, where a completed building supports those standing
 * in its effect area. Add rebuilds the links in both directions, while Remove only withdraws the
 * support the building gave.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
	public class PeopleCalculator : IUserBuildingIndexer
	{
		private Buildings m_buildings;
		private HashSet<BuildingModel> m_used = new HashSet<BuildingModel>();

		public PeopleCalculator(Buildings buildings)
		{
			m_buildings = buildings;
		}

		public void Dispose()
		{
			m_buildings = null;
		}

		private void ApplyPeople(BuildingModel receiver, BuildingModel sender, int dir)
		{
			// A dir of zero or below counts as withdrawal.
			if (dir > 0)
			{
				receiver.SupportedBy(sender);
			}
			else
			{
				receiver.UnsupportedBy(sender);
			}
		}


		public void Add(BuildingModel building)
		{
			building.ClearSupporters();

			SendPeople(building, x => ApplyPeople(x, building, 1));
			ReceivePeople(building, x => ApplyPeople(building, x, 1));
		}

		public void Remove(BuildingModel building)
		{
			building.ClearSupporters();

			SendPeople(building, x => ApplyPeople(x, building, -1));
		}

		private void SendPeople(BuildingModel building, Action<BuildingModel> action)
		{
			if (!building.completed)
				return;
			foreach (var position in building.GetEffectArea())
			{
				// There is no de-duplication here: a building covering three cells of the effect
				// area receives three calls.
				var other = m_buildings.collisionMap.Get(position);
				if (other == null)
					continue;

				action(other);
			}
		}

		private void ReceivePeople(BuildingModel building, Action<BuildingModel> action)
		{
			// m_used is shared scratch that is cleared on each call, so each sender is applied
			// once per ReceivePeople.
			m_used.Clear();
			foreach (var position in building.GetAreaPositions())
			{
				var others = m_buildings.effectMap.Get(position);
				for (int i = 0; i < others.Count; ++i)
				{
					var other = others[i];
					if (!other.completed)
						continue;

					if (m_used.Add(other))
					{
						action(other);
					}
				}
			}
		}
	}
}
