/*
 * Places a building from stock at a given position, level and rotation, paid for with the recorded
 * items. PrepareImpl checks and pays those items for a manageable user. ExecuteImpl creates the
 * building, adds it to the user's buildings and, if its definition can complete automatically,
 * finishes it at once. Visualize holds a virtual building on the grid from before preparation
 * until execution completes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.Models.Defs;

namespace President.Models
{
	[DontBuffer]
	[PresidentAction(ActionType.Building_createFromStock)]
	[MultiPlayAction(true)]
	public class StartBuildingFromStock : ModelGeneratingAction<BuildingModel>
	{
		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_building;

		[SerializableField("x")]
		protected int m_x;

		[SerializableField("y")]
		protected int m_y;

		[SerializableField("rotation")]
		protected bool m_rotate;

		[SerializableField("level")]
		protected int m_level = 1;

		[SerializableField("items", "実際に購入に使用したアイテム")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public StartBuildingFromStock() { }
		public StartBuildingFromStock(PriceModel price, BuildingDef building, int level, int x, int y, bool rotate)
		{
			// ToList copies the items, so the action keeps its own list apart from the price's.
			m_items = price.items.ToList();
			m_building = building.Reference;
			m_level = level;
			m_x = x;
			m_y = y;
			m_rotate = rotate;
		}

		public PriceModel GetSpendingPrice(UserModel user)
		{
			return new PriceModel(0, 0, 0, m_items);
		}

		public override bool PrepareImpl(UserModel user)
		{
			if (IsManageable(user))
			{
				if (!user.IsPayable(GetSpendingPrice(user)))
				{
					// A user who cannot afford the items makes preparation fail before anything is
					// paid.
					return false;
				}
				user.Pay(GetSpendingPrice(user));
			}

			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var param = BuildingParameterDef.Get(m_building.Value, m_level);
			var building = new BuildingModel(param, m_x, m_y, m_rotate, hash, user, 0);
			if (IsManageable(user))
			{
				building.speed = 1f;
			}
			user.buildings.Add(building);


			if (m_building.Value.GetTemporary().CanCompleteAutomatically())
			{
				var action = new FinishBuildingAction(building);
				// The finish action shares this action's self. Its ExecuteImpl and FinishImpl run
				// directly in that order, followed by RestoreVersion.
				action.self = self;
				action.ExecuteImpl(user);
				action.FinishImpl(user);
				action.RestoreVersion();
			}

			currentSession.SetDirty();
			return true;
		}

		public override IEnumerable<Event> Visualize(UserModel user)
		{
			var model = GridFacade.Instance.virtualBuildings.AcquireForVisualization(user, m_building.Value, new Vector2(m_x, m_y), m_rotate, m_building.Value.GetTemporary().CanCompleteAutomatically());

			yield return Event.WaitForCompletePrepare;

			yield return Event.WaitForCompleteExecute;

			GridFacade.Instance.virtualBuildings.Release(model);
		}
	}
}
