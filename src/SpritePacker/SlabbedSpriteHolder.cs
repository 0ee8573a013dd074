using System.Collections.Generic;

namespace President.SpritePacker
{
	/// <summary>
	/// A building sprite packed into atlases: one slab per strip of the sprite, in strip order.
	/// It is counted: the slabs go back to their atlases when the last user releases it.
	/// </summary>
	public class SlabbedSpriteHolder
	{
		private List<Slab> m_slabs = new List<Slab>();
		private int m_count;

		public SlabbedSpriteHolder(AssetLocation location)
		{
			this.location = location;
		}

		public AssetLocation location { get; private set; }

		public IList<Slab> slabs { get { return m_slabs; } }

		public bool isReleased { get; private set; }

		public void Add(Slab slab)
		{
			m_slabs.Add(slab);
		}

		public void Acquire()
		{
			m_count++;
		}

		public void Release()
		{
			m_count--;
			if (m_count <= 0)
			{
				m_count = 0;
				foreach (var slab in m_slabs)
				{
					if (slab != null)
					{
						slab.Release();
					}
				}
				m_slabs.Clear();
				isReleased = true;
			}
		}
	}
}
