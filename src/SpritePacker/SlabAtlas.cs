using System.Collections.Generic;
using UnityEngine;

namespace President.SpritePacker
{
	/// <summary>
	/// A square texture that building strips are packed into, in columns SlabPacker.SlabWidth
	/// wide: a strip goes to the first column with room for its height, on top of the strips
	/// already there. A column is reused once all its strips are freed.
	/// </summary>
	public class SlabAtlas
	{
		private int[] m_used;
		private List<Slab>[] m_slabs;

		public SlabAtlas(int size)
		{
			this.size = size;
			var columns = size / SlabPacker.SlabWidth;
			m_used = new int[columns];
			m_slabs = new List<Slab>[columns];
			for (int i = 0; i < columns; i++)
			{
				m_slabs[i] = new List<Slab>();
			}
			texture = new RenderTexture(size, size, 0);
			material = new Material(Shader.Find("President/GridSprite"));
			material.mainTexture = texture;
		}

		public int size { get; private set; }
		public RenderTexture texture { get; private set; }
		public Material material { get; private set; }

		/// <summary>
		/// A slab of the given height, or null when no column has room.
		/// </summary>
		public Slab CreateSlab(int height)
		{
			if (height > size)
			{
				return null;
			}
			for (int i = 0; i < m_used.Length; i++)
			{
				if (m_used[i] + height <= size)
				{
					var slab = new Slab(this, i * SlabPacker.SlabWidth, m_used[i], SlabPacker.SlabWidth, height);
					m_used[i] += height;
					m_slabs[i].Add(slab);
					return slab;
				}
			}
			return null;
		}

		public void Free(Slab slab)
		{
			var column = slab.x / SlabPacker.SlabWidth;
			if (m_slabs[column].Remove(slab) && m_slabs[column].Count == 0)
			{
				m_used[column] = 0;
			}
		}
	}
}
