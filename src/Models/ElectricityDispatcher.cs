/*
 * Adapts ResourceDispatcher to electricity by pointing its hooks at building fields: demand comes
 * from usedElectricity, supply from electricity, and results are written to powerSupplied and
 * electricityRate. A building takes part only if it is completed and belongs to the same user or
 * team as m_user.
 */
using UnityEngine.Assertions;

namespace President.Models
{
	public class ElectricityDispatcher : ResourceDispatcher
	{
		public ElectricityDispatcher(bool markTransmitters) : base(markTransmitters) { }
		protected override int GetDemandingValue(BuildingModel building)
		{
			return building.usedElectricity;
		}

		protected override int GetSupplyingValue(BuildingModel building)
		{
			return building.electricity;
		}

		protected override void ApplyImpl(BuildingModel building, bool applied)
		{
			building.powerSupplied = applied;
		}

		public override void ApplyRate(BuildingModel supplier, float rate)
		{
			supplier.electricityRate = rate;
		}

		/// <summary>
		/// Whether a building demands is decided by GetNeedElectricity, while the amount it demands
		/// comes from usedElectricity.
		/// </summary>
		protected override bool IsDemander(BuildingModel building)
		{
			return building.GetNeedElectricity() > 0 && building.completed && m_user.IsSameUserOrTeam(building.user);
		}

		protected override bool IsSupplier(BuildingModel building)
		{
			return building.hasPower && building.completed && m_user.IsSameUserOrTeam(building.user);
		}
	}

}
