/*
 * Schedules the earliest moment a building with sheet positions becomes dirty. When that event is
 * taken, the building is marked dirty and RESTAURANT_SET_DIRTY is emitted, which drops it from the
 * next search.
 */
using System;
using System.Linq;

using President.Models;
using President.Models.Future;


namespace President.Models.Future
{
	public class RestaurantSheetCalculator : Takable<BuildingModel> {
		public RestaurantSheetCalculator() : base () {
		}

		protected override Event GetNextEvent() {
			DateTime minDt = DateTime.MaxValue;
			BuildingModel minB = null;
			foreach (var b in Session.current.buildings.Where (b => b.sheetPositions.Any() && !b.isDirty)) {
				DateTime dt = b.GetDirtyTime();
				// Using >= keeps the first building found when dirty times tie.
				if (dt >= minDt) {
					continue;
				}
				minDt = dt;
				minB = b;
			}
			return minB != null ? new Event(minDt, minB) : Never;
		}

		protected override void Take(BuildingModel context) {
			context.isDirty = true;
			context.Emit(BuildingModel.EventType.RESTAURANT_SET_DIRTY);
		}
	}
}
