/*
 * Works out, for each building without its own happening, which nearby happening building affects
 * it indirectly. Buildings with a happening are stored in a position map under their maximum
 * happening area. When one is added or removed, Touch recalculates the buildings standing in its
 * happening area and emits an event on those whose result changed, and then the model itself is
 * recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
	public class HappeningEffectIndexer : IUserBuildingIndexer
	{
		private PositionMultiMap<BuildingModel> m_effectMap = new PositionMultiMap<BuildingModel>(x => x.GetMaxHappeningArea());
		private Buildings m_buildings;

		public HappeningEffectIndexer(Buildings buildings)
		{
			m_buildings = buildings;
		}

		public void Dispose()
		{
			m_effectMap = null;
		}

		public void Add(BuildingModel model)
		{
			if (model.hasHappening)
			{
				// Marking before Touch lets the neighbors' recalculation see the new source. In
				// Remove, unmarking first makes them drop it.
				m_effectMap.Mark(model);

				foreach (var other in this.Touch(model))
				{
					other.Emit(BuildingModel.EventType.NONE);
				}
			}

			RecalculateIndirectHappening(model);
		}

		public void Remove(BuildingModel model)
		{
			if (model.hasHappening)
			{
				m_effectMap.Unmark(model);

				foreach (var other in this.Touch(model))
				{
					other.Emit(BuildingModel.EventType.NONE);
				}
			}

			RecalculateIndirectHappening(model);
		}

		private bool RecalculateIndirectHappening(BuildingModel model)
		{
			BuildingModel indirectHappening = null;

			if (!model.hasHappening)
			{
				// The map lookup under the maximum area is only a coarse filter; the checks below
				// use the actual happening area and the model's def.
				foreach (var other in m_effectMap.GetByArea(model.GetAreaPositions()))
				{
					if (other == model)
					{
						continue;
					}

					if (!other.GetHappeningArea().Contains(model.GetArea()))
					{
						continue;
					}

					if (!HappeningDef.GetTakableHappening(model.def).Any(x => x.type == other.happening.type))
					{
						continue;
					}

					if (model.IsRescuableHappening(other.happening.type))
					{
						continue;
					}

					// Among the remaining candidates, the one whose happening compares greatest
					// wins. A model with its own happening ends up with null.
					if (indirectHappening == null || indirectHappening.happening.CompareTo(other.happening) < 0)
					{
						indirectHappening = other;
					}
				}
			}

			if (model.indirectHappeningBuilding == indirectHappening)
			{
				return false;
			}

			model.indirectHappeningBuilding = indirectHappening;

			return true;
		}

		public HashSet<BuildingModel> Touch(BuildingModel model)
		{
			HashSet<BuildingModel> emitters = new HashSet<BuildingModel>();
			HashSet<BuildingModel> visited = new HashSet<BuildingModel>();
			var collisionMap = m_buildings;

			foreach (var position in model.GetHappeningArea())
			{
				BuildingModel other = collisionMap.GetAt(position);

				if (other == model || other == null)
				{
					continue;
				}
				// A building that covers several cells of the area is recalculated only once.
				if (!visited.Add(other))
				{
					continue;
				}
				if (RecalculateIndirectHappening(other))
				{
					emitters.Add(other);
				}
			}

			return emitters;
		}
	}
}
