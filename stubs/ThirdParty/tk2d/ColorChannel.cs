// Stand-in for 2D Toolkit's tk2dRuntime.TileMap.ColorChannel, written from the callers: one colour
// per tile-map vertex, (width + 1) x (height + 1) of them, white until set. The partition sizes
// split the map into meshes, of which there are none here.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class ColorChannel
	{
		int m_width;
		int m_height;
		Color[] m_colors;

		public ColorChannel(int width, int height, int divX, int divY)
		{
			m_width = width;
			m_height = height;
		}

		/// <summary>Allocates the colours, all white.</summary>
		public void Create()
		{
			m_colors = new Color[(m_width + 1) * (m_height + 1)];
			for (int i = 0; i < m_colors.Length; i++)
			{
				m_colors[i] = Color.white;
			}
		}

		/// <summary>Sets the colour at vertex (x, y); outside the map it is ignored.</summary>
		public void SetColor(int x, int y, Color color)
		{
			if (m_colors == null)
			{
				Create();
			}
			if (x < 0 || x > m_width || y < 0 || y > m_height)
			{
				return;
			}
			m_colors[y * (m_width + 1) + x] = color;
		}
	}
}
