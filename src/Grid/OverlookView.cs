/*
 * Owns a grid of OverlookBlock children that together cover an m_width by m_height grid. Grid
 * coordinates are mapped to local space along two skewed axes. Callers draw through a Manipulator,
 * usually in a using block: Plot writes cell colours, and disposing it commits every block to its
 * mesh.
 */
using UnityEngine;
using President.Grid;
using System;

namespace President.Grid
{
	public class OverlookView : MonoBehaviour
	{
		[SerializeField]
		Material m_material;

		[SerializeField]
		MeshRenderer m_bg;

		OverlookBlock[,] m_blocks;

		[SerializeField]
		Vector2 m_offsetX = new Vector2(50, 25)*0.1f;
		[SerializeField]
		Vector2 m_offsetY = new Vector2(50, -25)*0.1f;

		[SerializeField]
		int m_width = 50;
		[SerializeField]
		int m_height = 50;

		[SerializeField]
		int m_blockWidth = 10;
		[SerializeField]
		int m_blockHeight = 10;

		public Vector2 offsetX
		{
			get { return m_offsetX; }
		}

		public Vector2 offsetY
		{
			get { return m_offsetY; }
		}

		public int blockWidth
		{
			get { return m_blockWidth; }
		}

		public int blockHeight
		{
			get { return m_blockHeight; }
		}

		public Material material
		{
			get {
				return m_material;
			}
		}

		public OverlookBlock[,] blocks
		{
			get {
				return m_blocks;
			}
		}

		public void Awake()
		{
			// Instantiate shared material;
			m_material = GameObject.Instantiate(m_material) as Material;

			// Apply to background.
			m_bg.sharedMaterial = m_material;

			// Rounded up so partial blocks are included: a width of 55 with blocks of 10 gives 6
			// columns.
			int blocksWidth = (int)Mathf.Ceil(m_width/(float)m_blockWidth);
			int blocksHeight = (int)Mathf.Ceil(m_height/(float)m_blockHeight);

			m_blocks = new OverlookBlock[blocksWidth, blocksHeight];
			for (int x=0; x<blocksWidth; ++x)
			{
				for (int y=0; y<blocksHeight; ++y)
				{
					var go = new GameObject(string.Format("{0}.{1}", x, y));
					go.transform.parent = transform;

					var gridPos = new Vector3(x * m_blockWidth, y * m_blockHeight, 0);
					// Each block GameObject sits at its first cell, so its mesh vertices can be
					// relative to that cell.
					go.transform.localPosition = GridToLocal(gridPos);

					var block = go.AddComponent<OverlookBlock>();

					// Initialize reads parent.material, so the material must already be cloned
					// above.
					block.Initialize(this);
					m_blocks[x, y] = block;
				}
			}
		}

		public Vector3 GridToLocal(Vector3 grid)
		{
			return new Vector3
			(
				(grid.x*offsetX.x + grid.y*offsetY.x),
				(grid.x*offsetX.y + grid.y*offsetY.y),
				0
			);
		}

		public Vector3 GridToWorld(Vector3 grid)
		{
			return transform.TransformPoint(GridToLocal(grid));
		}

		public Manipulator Manipulate()
		{
			return new Manipulator(this);
		}

		public void Clear()
		{
			foreach (var block in m_blocks)
			{
				block.Clear();
			}
		}

		public class Manipulator : IDisposable
		{
			private OverlookView m_view;

			public Manipulator(OverlookView view)
			{
				m_view = view;
			}

			/// <summary>
			/// Implemented explicitly, so it is reached through IDisposable, for example at the end
			/// of a using block.
			/// </summary>
			void IDisposable.Dispose()
			{
				foreach (var block in m_view.blocks)
				{
					block.Commit();
				}
			}

			public void Plot(Vector2 pos, Color color)
			{
				// Fractions are cut off by the int cast; positions must be non-negative and inside
				// the blocks' range, or the array lookup fails.
				var blockX = ((int)pos.x) / m_view.blockWidth;
				var blockY = ((int)pos.y) / m_view.blockHeight;

				var block = m_view.m_blocks[blockX, blockY];

				// For example, with blocks of 10, pos (23, 7) is in block (2, 0) at cell (3, 7).
				block.Plot(((int)pos.x) % m_view.blockWidth, ((int)pos.y) % m_view.blockHeight, color);
			}

			public void Clear()
			{
				m_view.Clear();
			}
		}
	}
}
