using System;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// A building moved along with the building it is promotion material for: a temporary model,
	/// view and ground of it, while its own view is hidden. Dispose takes the temporary ones away
	/// and shows its own view again.
	/// </summary>
	public class PromotionMaterial : IBuildingMoving, IDisposable
	{
		private GridFacade m_facade;

		public PromotionMaterial(GridFacade facade, BuildingModel source)
		{
			m_facade = facade;
			this.source = source;
			model = new TemporaryBuildingModel(source.buildingParam);
			if (source.rotation)
			{
				model.Rotate();
			}
			model.pos = source.pos;
			building = facade.CreateBuilding(model, BuildingConfig.GetNormal(model));
			ground = facade.CreateBuildingGround(model, building.transform);
			var view = facade.Retrieve(source);
			if (view != null)
			{
				view.Hide();
			}
		}

		public BuildingModel source { get; private set; }
		public TemporaryBuildingModel model { get; private set; }
		public Building building { get; private set; }
		public FieldRange ground { get; private set; }

		public Vector2 pos { get { return model.pos; } }
		public bool rotation { get { return model.rotation; } }

		public void Dispose()
		{
			var view = m_facade.Retrieve(source);
			if (view != null)
			{
				view.Show();
			}
			if (building != null)
			{
				UnityEngine.Object.Destroy(building.gameObject);
				building = null;
			}
			if (ground != null)
			{
				UnityEngine.Object.Destroy(ground.gameObject);
				ground = null;
			}
		}
	}
}
