/*
 * Tints a temporary building by its owner whenever the building updates. GetOwnerColor picks the
 * color and effect, and UpdateColor pushes them to this handler's container. Release resets that
 * container.
 */
namespace President.Grid
{
	using UnityEngine;
	using President.Models;

	public class TemporaryBuildingOwnerColorController : BuildingHandler, IColorProvider
	{
		ColorContainer IColorProvider.color { get { return m_color; } }
		ColorContainer m_color = new ColorContainer();

		// override
		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			var result = GetOwnerColor();
			this.UpdateColor(result.first, result.second.whiteAdd, result.second.gray);
		}

		private STuple<Color, ColorEffect> GetOwnerColor()
		{
			var model = building.model as TemporaryBuildingModel;
			// Virtual or ownerless models, a missing session and the viewer's own buildings all
			// get plain white with no effect.
			if (model != null && model.user != null && !model.isVirtual)
			{
				if (facade.session == null)
				{
					return STuple.Create(Color.white, new ColorEffect(0, 0));
				}

				var user = model.user.GetValue(facade.session);
				if(user == null)
				{
					// If the owner cannot be resolved from the session, the building is drawn
					// mid-gray.
					return STuple.Create(new Color(0.5f, 0.5f, 0.5f, 1.0f), new ColorEffect(0f, 0));
				}

				if (user.IsSameUser(facade.session.user))
				{
					return STuple.Create(Color.white, new ColorEffect(0, 0));
				}

				var col = user.buildingColor.color;
				// The second ColorEffect argument is 0 for a white owner color and 1 for any other
				// color.
				return STuple.Create(col, new ColorEffect(0, col == Color.white ? 0 : 1));
			}
			else
			{
				return STuple.Create(Color.white, new ColorEffect(0, 0));
			}
		}

		public override bool DispatchMultiple()
		{
			return false;
		}

		// base
		protected override void OnReleaseImpl()
		{
			m_color.Reset();
		}
	}
}
