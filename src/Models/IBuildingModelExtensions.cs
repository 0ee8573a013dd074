/*
 * Grid geometry helpers for buildings. The def's shape swaps width and height when rotated, is
 * placed at a position to form a RectArea, and can be expanded for effect or density ranges.
 * Overloads without position or rotation take them from the model.
 */
using President.Grid;
using UnityEngine;

namespace President.Models
{
	static class IBuildingModelExtensions
	{
		/// <summary>
		/// Returns the cell on the far-y edge of the footprint in the model's x column; for
		/// example, pos (4,7) with rotated shape (2,3) gives (4,9).
		/// </summary>
		public static Vector2 GetForeFrontPos(this IBuildingModel model)
		{
			var shape = model.GetRotatedShape();
            return new Vector2(model.pos.x, model.pos.y + shape.y - 1);
		}

        public static Vector2 GetRotatedShape(this IHasBuildingDef model, bool rot) {
			var shape = model.def.shape;
			return rot ? new Vector2(shape.y, shape.x) : shape;
		}

		public static RectArea GetArea(this IHasBuildingDef model, Vector2 pos, bool rot) {
			var shape = model.GetRotatedShape(rot);
			return new RectArea((int)pos.x, (int)pos.y, (int)shape.x, (int)shape.y);
		}

		public static RectArea GetArea(this IBuildingModel model) {
			return model.GetArea(model.pos, model.rotation);
		}
		public static Vector2 GetRotatedShape(this IBuildingModel model) {
			return model.GetRotatedShape(model.rotation);
		}

		public static IArea GetEffectArea(this IBuildingModel model) {
			return model.GetEffectArea(model.pos, model.rotation);
		}
		/// <summary>
		/// The effect range swaps with the shape when rotated, so an effectRange of (3,1) expands
		/// by 1 in x and 3 in y once rotated.
		/// </summary>
		public static IArea GetEffectArea(this IBuildingModel model, Vector2 pos, bool rotation) {
			return !rotation ? model.GetRangedArea(pos, rotation, (int)model.effectRange.x, (int)model.effectRange.y) : model.GetRangedArea(pos, rotation, (int)model.effectRange.y, (int)model.effectRange.x);
		}

		public static IArea GetDensityArea(this IBuildingModel model) {
			return model.GetDensityArea(model.pos, model.rotation);
		}


		public static RectArea GetRangedArea(this IBuildingModel model, Vector2 pos, bool rot, int rangeX, int rangeY)
		{
			var localShape = model.GetRotatedShape(rot);
			var area = new RectArea((int)pos.x, (int)pos.y, (int)localShape.x, (int)localShape.y);
			return area.GetExpandedArea(rangeX, rangeY);
		}


		/// <summary>
		/// Density always expands by 2 on both axes, regardless of the effect range.
		/// </summary>
		public static IArea GetDensityArea(this IBuildingModel model, Vector2 pos, bool rot)
		{
			var localShape = model.GetRotatedShape(rot);
			var area = new RectArea((int)pos.x, (int)pos.y, (int)localShape.x, (int)localShape.y);
			return area.GetExpandedArea(2, 2);
		}

		public static float GetZOffset(this IBuildingModel model)
		{
			// Only TemporaryBuildingModel gets -0.1; every other model gets 0.
			if (model is TemporaryBuildingModel)
				return -0.1f;

			return 0f;
		}
		
    }
}
