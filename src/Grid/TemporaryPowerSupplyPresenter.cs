/*
 * Power-supply presenter for temporary buildings. It draws its indicator in white on the
 * "Temporary" layer, and its power, water and resource checks read the building model's
 * temporary-supply flags.
 */
namespace President.Grid
{
	using UnityEngine;
	using President.Models;

	public class TemporaryPowerSupplyPresenter : PowerSupplyPresenter
	{
		protected override Color GetColor()
		{
			return Color.white;
		}
		protected override bool ShouldIndicate(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			if (buildingModel != null)
			{
				// Only a completed building that lacks enough temporary resources is flagged;
				// inputs that are not a BuildingModel never indicate.
				return buildingModel.completed && !HasEnoughResource(buildingModel);
			}
			return false;
		}
		protected override bool PowerSupplied(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			if (buildingModel == null)
			{
				return false;
			}
			// A building needing no electricity counts as supplied, so GetNeedElectricity() == 0
			// returns true even without temporary power.
			return buildingModel.GetNeedElectricity() == 0 || buildingModel.temporaryPowerSupplied;
		}
		protected override bool WaterSupplied(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			if (buildingModel == null)
			{
				return false;
			}
			return buildingModel.GetNeedWater() == 0 || buildingModel.temporaryWaterSupplied;
		}
		protected override bool HasEnoughResource(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return (buildingModel != null && buildingModel.hasEnoughTemporaryResource);
		}
		protected override int GetLayer()
		{
			return LayerMask.NameToLayer("Temporary");
		}
		protected override bool IsTemporary()
		{
			return true;
		}
	}
}
