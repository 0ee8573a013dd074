using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Shows, over a building, that it lacks electricity or water. The indicator is a child
	/// object above the building, tinted with GetColor and put on GetLayer; it is active while
	/// ShouldIndicate holds, and remembers which of the two supplies is missing. Art is blank.
	/// Subclasses choose which supply flags they read (the real ones here, the temporary ones of
	/// a building being placed in TemporaryPowerSupplyPresenter).
	/// </summary>
	public class PowerSupplyPresenter : BuildingHandler
	{
		private GameObject m_indicator;

		/// <summary>
		/// Whether the indicator is shown now.
		/// </summary>
		public bool indicating { get; private set; }

		/// <summary>
		/// Electricity is missing (valid while indicating).
		/// </summary>
		public bool lacksPower { get; private set; }

		/// <summary>
		/// Water is missing (valid while indicating).
		/// </summary>
		public bool lacksWater { get; private set; }

		public override void Initialize(IBuildingModel model)
		{
			Refresh(model);
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			if (building != null)
			{
				Refresh(building.model);
			}
		}

		protected override void OnReleaseImpl()
		{
			SetIndicator(false);
		}

		protected virtual Color GetColor()
		{
			return Color.white;
		}

		/// <summary>
		/// A completed building without enough resources is flagged.
		/// </summary>
		protected virtual bool ShouldIndicate(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return buildingModel != null && buildingModel.completed && !HasEnoughResource(buildingModel);
		}

		protected virtual bool PowerSupplied(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return buildingModel != null && (buildingModel.GetNeedElectricity() == 0 || buildingModel.powerSupplied);
		}

		protected virtual bool WaterSupplied(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return buildingModel != null && (buildingModel.GetNeedWater() == 0 || buildingModel.waterSupplied);
		}

		protected virtual bool HasEnoughResource(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			return buildingModel != null && buildingModel.hasEnoughResource;
		}

		protected virtual int GetLayer()
		{
			return gameObject.layer;
		}

		protected virtual bool IsTemporary()
		{
			return false;
		}

		private void Refresh(IBuildingModel model)
		{
			if (model == null || invalidated)
			{
				SetIndicator(false);
				return;
			}
			bool show = ShouldIndicate(model);
			lacksPower = show && !PowerSupplied(model);
			lacksWater = show && !WaterSupplied(model);
			SetIndicator(show);
		}

		private void SetIndicator(bool show)
		{
			indicating = show;
			if (!show)
			{
				if (m_indicator != null)
				{
					m_indicator.SetActive(false);
				}
				return;
			}
			if (m_indicator == null)
			{
				m_indicator = new GameObject(IsTemporary() ? "TemporaryPowerSupplyIndicator" : "PowerSupplyIndicator");
				var root = building != null ? building.balloonRoot : transform;
				m_indicator.transform.parent = root;
				m_indicator.transform.localPosition = Vector3.zero;
			}
			m_indicator.layer = GetLayer();
			var color = GetColor();
			foreach (var sprite in m_indicator.GetComponentsInChildren<tk2dBaseSprite>(true))
			{
				sprite.color = color;
			}
			m_indicator.SetActive(true);
		}
	}
}
