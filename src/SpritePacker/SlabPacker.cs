using System;
using System.Collections.Generic;
using System.Linq;

namespace President.SpritePacker
{
	/// <summary>
	/// Packs building sprites into shared atlases so that buildings draw in few batches. Add asks
	/// for the packed sprite of a building's base asset: a packed one is handed over at once, one
	/// being packed gets the callback added, otherwise packing starts (one PackingContext a
	/// sprite, advanced each frame). New atlases are made as needed, up to MAX_ATLASES.
	/// </summary>
	public class SlabPacker : SingletonBehaviour<SlabPacker>
	{
		private static Logger logger = new Logger("president.sprite_packer.slab_packer");

		/// <summary>
		/// Width in pixels of a slab (a column of an atlas).
		/// </summary>
		public const int SlabWidth = 256;

		private const int ATLAS_SIZE = 2048;
		private const int MAX_ATLASES = 8;

		private List<SlabAtlas> m_atlases = new List<SlabAtlas>();
		private Dictionary<AssetLocation, SlabbedSpriteHolder> m_packed = new Dictionary<AssetLocation, SlabbedSpriteHolder>();
		private Dictionary<AssetLocation, PackingContext> m_packing = new Dictionary<AssetLocation, PackingContext>();

		public IEnumerable<SlabAtlas> atlases { get { return m_atlases; } }

		/// <summary>
		/// Adds an atlas; false once there are MAX_ATLASES.
		/// </summary>
		public bool Expand()
		{
			if (m_atlases.Count >= MAX_ATLASES)
			{
				return false;
			}
			m_atlases.Add(new SlabAtlas(ATLAS_SIZE));
			return true;
		}

		/// <summary>
		/// True when the sprite of this base asset is packed and still in use.
		/// </summary>
		public bool Contains(AssetLocation location)
		{
			SlabbedSpriteHolder holder;
			return m_packed.TryGetValue(location, out holder) && !holder.isReleased;
		}

		public void Add(AssetLocation location, AssetHolder baseHolder, AssetHolder materialHolder, Action<SlabbedSpriteHolder> callback)
		{
			if (Contains(location))
			{
				callback(m_packed[location]);
				return;
			}
			PackingContext context;
			if (m_packing.TryGetValue(location, out context))
			{
				context.Add(callback);
				return;
			}
			if (baseHolder == null || materialHolder == null)
			{
				logger.Error("{0} is not packed and has no assets to pack", location);
				return;
			}
			m_packing[location] = new PackingContext(this, location, baseHolder, materialHolder, callback);
		}

		private void Update()
		{
			foreach (var context in m_packing.Values.ToList())
			{
				context.Tick();
				if (!context.isFinished)
				{
					continue;
				}
				context.Finish();
				m_packing.Remove(context.location);
				if (context.sprite == null)
				{
					logger.Error("packing {0} failed", context.location);
					continue;
				}
				m_packed[context.location] = context.sprite;
				foreach (var callback in context.callbacks)
				{
					callback(context.sprite);
				}
			}
		}
	}
}
