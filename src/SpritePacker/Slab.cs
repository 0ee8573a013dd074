using UnityEngine;

namespace President.SpritePacker
{
	/// <summary>
	/// A column of an atlas holding one strip of a building's sprite: where it is in the atlas
	/// (pixels) and which part of the sprite it holds (rectInSprite, 0 to 1).
	/// </summary>
	public class Slab
	{
		public Slab(SlabAtlas atlas, int x, int y, int width, int height)
		{
			this.atlas = atlas;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public SlabAtlas atlas { get; private set; }
		public int x { get; private set; }
		public int y { get; private set; }
		public int width { get; private set; }
		public int height { get; private set; }

		public Rect rectInSprite { get; set; }

		/// <summary>
		/// Where the slab lies in its atlas, 0 to 1.
		/// </summary>
		public Rect uvRect
		{
			get { return new Rect((float)x / atlas.size, (float)y / atlas.size, (float)width / atlas.size, (float)height / atlas.size); }
		}

		public void Release()
		{
			atlas.Free(this);
		}
	}
}
