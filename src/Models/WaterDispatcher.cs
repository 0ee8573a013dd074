/*
 * Water version of the dispatcher. Suppliers are completed buildings with water and demanders are
 * completed buildings that need water, both limited to the dispatching user or team. Amounts come
 * from water and usedWater, and results go to waterSupplied and waterRate.
 */
using UnityEngine;



namespace President.Models {
	public class WaterDispatcher : ResourceDispatcher {
		public WaterDispatcher( bool markTransmitters ) : base( markTransmitters ) {}

		protected override int GetDemandingValue(BuildingModel building)
		{
			return building.usedWater;
		}

		protected override int GetSupplyingValue(BuildingModel building)
		{
			return building.water;
		}

		protected override void ApplyImpl(BuildingModel building, bool applied)
		{
			building.waterSupplied = applied;
		}

		public override void ApplyRate(BuildingModel supplier, float rate)
		{
			supplier.waterRate = rate;
		}

		protected override bool IsDemander(BuildingModel building)
		{
			// GetNeedWater only decides eligibility; the amount requested is usedWater.
			return building.GetNeedWater () > 0 && building.completed && m_user.IsSameUserOrTeam(building.user);
		}

		protected override bool IsSupplier(BuildingModel building)
		{
			return building.hasWater && building.completed && m_user.IsSameUserOrTeam(building.user);
		}
	}
}
