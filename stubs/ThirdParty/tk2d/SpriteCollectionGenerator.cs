// Stand-in for 2D Toolkit's tk2dRuntime.SpriteCollectionGenerator, written from the callers: makes
// a one-sprite collection (sprite "Unnamed") from a region of a texture at run time. The anchor is
// in pixels from the region's top-left corner; the sprite's bounds are placed around it.
using UnityEngine;

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			var go = new GameObject("SpriteCollection");
			var data = go.AddComponent<tk2dSpriteCollectionData>();
			data.material = new Material(Shader.Find("tk2d/BlendVertexColor"));
			data.material.mainTexture = texture;

			float unit = size.unitsPerPixel;
			var center = new Vector3((region.width * 0.5f - anchor.x) * unit, (anchor.y - region.height * 0.5f) * unit, 0f);
			var extent = new Vector3(region.width * unit, region.height * unit, 0f);
			var def = new tk2dSpriteDefinition();
			def.name = "Unnamed";
			def.boundsData = new Vector3[] { center, extent };
			def.untrimmedBoundsData = new Vector3[] { center, extent };
			data.spriteDefinitions = new tk2dSpriteDefinition[] { def };
			return data;
		}
	}
}
