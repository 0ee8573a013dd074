/*
 * Draws an overlook map as a grid of blocks, each a single mesh with one quad per grid cell and
 * per-vertex colours. MeshManager builds the geometry once for each block size and gives every
 * block its own copy. Plot writes into a block's colour buffer, and Commit pushes that buffer to
 * the mesh. Plot, Clear and Commit only work after Initialize has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
	internal class MeshManager
	{
		/// <summary>
		/// Holds one template mesh per block size. The creator runs only when that size is missing,
		/// so later blocks reuse the first block's geometry.
		/// </summary>
		private static Dictionary<Vector2, Mesh> meshes = new Dictionary<Vector2, Mesh>();

		public static Mesh Acquire(int width, int height, System.Func<Mesh> creator)
		{
			var size = new Vector2(width, height);
			if (!meshes.ContainsKey(size))
			{
				meshes[size] = creator();
			}
			// Returns a copy so each block can set its own colours without touching the cached
			// template or the other blocks.
			return GameObject.Instantiate(meshes[size]) as Mesh;
		}
	}

	public class OverlookBlock : MonoBehaviour
	{
		public OverlookView parent
		{
			get;

			private set;
		}

		private Color[] m_colorBuffer;
		private Mesh m_mesh;

		private int[] triangleTable = new int[]
		{
			0, 1, 2,
			2, 1, 3
		};
		public bool isDirty
		{
			get;
			private set;
		}

		public void Initialize(OverlookView parent)
		{
			gameObject.layer = parent.gameObject.layer;
			this.parent = parent;

			// Four vertex colours per cell, matching the four separate vertices each quad gets in
			// CreateMesh.
			m_colorBuffer = new Color[parent.blockWidth*parent.blockHeight*4];
			for (int i=0; i<m_colorBuffer.Length; ++i)
			{
				// Transparent white, so a cell shows nothing until it is plotted.
				m_colorBuffer[i] = new Color(1, 1, 1, 0);
			}

			var renderer = gameObject.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = parent.material;

			m_mesh = MeshManager.Acquire(parent.blockWidth, parent.blockHeight, CreateMesh);

			var filter = gameObject.AddComponent<MeshFilter>();
			filter.sharedMesh = m_mesh;
		}

		private Mesh CreateMesh()
		{
			var vertexes = new List<Vector3>();
			var uvs = new List<Vector2>();
			var triangles = new List<int>();
			var mesh = new Mesh();

			var idx = 0;
			for (int i=0; i<parent.blockWidth; ++i)
			{
				for (int j=0; j<parent.blockHeight; ++j)
				{
					// Positions are relative to the block, whose GameObject is placed at its first
					// cell by OverlookView.
					vertexes.Add(parent.GridToLocal(new Vector3(i, j, 0)));
					vertexes.Add(parent.GridToLocal(new Vector3(i+1, j, 0)));
					vertexes.Add(parent.GridToLocal(new Vector3(i, j+1, 0)));
					vertexes.Add(parent.GridToLocal(new Vector3(i+1, j+1, 0)));

					uvs.Add(new Vector2(0f, 0f));
					uvs.Add(new Vector2(1f, 0f));
					uvs.Add(new Vector2(0f, 1f));
					uvs.Add(new Vector2(1f, 1f));

					for (int k=0; k<6; ++k)
					{
						triangles.Add(triangleTable[k]+idx);
					}

					// Cell (i, j) has quad index i*blockHeight+j, the same order Plot uses to find
					// its colours.
					idx += 4;
				}
			}

			mesh.vertices = vertexes.ToArray();
			mesh.colors = m_colorBuffer;
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
			return mesh;
		}

		public void Clear()
		{
			for (int i=0; i<m_colorBuffer.Length; ++i)
			{
				m_colorBuffer[i] = new Color(1, 1, 1, 0);
			}
		}

		public void Plot(int x, int y, Color color)
		{
			// For example, with blockHeight 10, cell (2, 3) is quad 23, so it writes vertex
			// colours 92 to 95.
			var idx = (parent.blockHeight*x+y)*4;
			m_colorBuffer[idx] = color;
			m_colorBuffer[idx+1] = color;
			m_colorBuffer[idx+2] = color;
			m_colorBuffer[idx+3] = color;
			isDirty = true;
		}

		public void Commit()
		{
			if (isDirty)
			{
				// Clear does not set isDirty, so a Clear alone reaches the mesh here only if an
				// earlier Plot already set the flag.
				m_mesh.colors = m_colorBuffer;
			}
		}
	}
}
