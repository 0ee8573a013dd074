using System;
using UnityEngine;

namespace President.Assets
{
	/// <summary>
	/// One vertical strip of a building's sprite: its mesh, where the strip lies in the sprite
	/// (uvRectInSprite, 0 to 1) and how far it is drawn in front of or behind the building
	/// (zOffset), so that strips overlap other buildings correctly.
	/// </summary>
	[Serializable]
	public class DevidedMesh
	{
		public Mesh mesh;
		public Rect uvRectInSprite;
		public float zOffset;
	}
}
