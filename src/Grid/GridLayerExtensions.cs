/*
 * Maps grid layers to their effect layers and to z depths, spacing the layers 3000 units apart by
 * enum value.
 */
using UnityEngine;

namespace President.Grid
{
	internal static class GridLayerExtensions
	{
		public static GridLayer ToEffectLayer(this GridLayer layer)
		{
			return layer switch
			{
				GridLayer.BG => GridLayer.BG_EFFECT,
				GridLayer.GROUND => GridLayer.GROUND_EFFECT,
				GridLayer.BUILDING => GridLayer.BUILDING_EFFECT,
				_ => layer,
			};
		}
		public static float ToDepthValue(this GridLayer layer)
		{
			// For example, a layer whose value is 2 sits at z = 6000.
			return (int)layer * 3000;
		}
		public static Vector3 ToVector(this GridLayer layer)
		{
			return new Vector3(0.0f, 0.0f, layer.ToDepthValue());
		}
	}
}
