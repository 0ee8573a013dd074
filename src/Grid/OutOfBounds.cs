/*
 * Draws a dark frame around a rectangular area, using one dynamic 12-vertex mesh on this
 * GameObject. Awake builds the mesh and material, and SetArea moves the vertices onto three nested
 * rectangles: the area itself, an inner ring and an outer ring. The area's corners are transparent
 * and the other eight vertices take m_color, so colour fades in from the area's edge to the inner
 * ring and stays solid out to the outer ring.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class OutOfBounds : SingletonBehaviour<OutOfBounds>
	{
		[SerializeField]
		int m_spacing;

		Color[] m_colors = new Color[12];
		Vector3[] m_vertices = new Vector3[12];

		Mesh m_mesh;
		Material m_mat;

		MeshRenderer m_renderer;
		MeshFilter m_filter;

		[SerializeField]
		Color m_color = new Color(0f,0f,0f,1f);

		void Awake()
		{
			// create mesh.
			m_mesh = new Mesh();
			// Until SetArea runs, every vertex sits at the local origin, so the mesh draws nothing
			// visible.
			m_mat = new Material(Shader.Find("President/BuildableArea"));

			// create renderer.
			m_mesh.MarkDynamic();
			m_renderer = gameObject.AddComponent<MeshRenderer>();
			m_renderer.sharedMaterial = m_mat;

			m_filter = gameObject.AddComponent<MeshFilter>();
			m_filter.sharedMesh = m_mesh;

			SetupMesh();
		}

		void SetupMesh()
		{
			m_mesh.Clear ();
			m_mesh.vertices = m_vertices;
			UpdateColor();
			// Sixteen triangles, two per quad, one quad per side in each ring. For example,
			// (4,5,0) and (0,5,1) fill the band between the area's minimum-y edge and the inner
			// rectangle's minimum-y edge.
			m_mesh.triangles = new int[] {
				0x4, 0x5, 0x0,
				0x0, 0x5, 0x1,
				0x8, 0x9, 0x4,
				0x4, 0x9, 0x5,
				0x2, 0x3, 0x6,
				0x6, 0x3, 0x7,
				0x6, 0x7, 0xa,
				0xa, 0x7, 0xb,
				0x6, 0x4, 0x2,
				0x2, 0x4, 0x0,
				0xa, 0x8, 0x6,
				0x6, 0x8, 0x4,
				0x3, 0x1, 0x5,
				0x3, 0x5, 0x7,
				0x7, 0x5, 0x9,
				0x7, 0x9, 0xb
			};
		}

		Vector3 ConvertPos(float x, float y)
		{
			// Converts grid to world space, adds the BG_EFFECT layer offset, then brings the point
			// into this transform's local space, because mesh vertices are local.
			var worldPos = GridFacade.GridToWorld(new Vector3(x, y, 0f)) + GridLayer.BG_EFFECT.ToVector();
			return transform.InverseTransformPoint(worldPos);
		}

		void UpdateColor()
		{
			var zeroColor = new Color(0f, 0f, 0f, 0f);
			var targetColor = m_color;
			for (int i=0; i<12; ++i)
			{
				// Indices 0 to 3 are the area's corners, so they get zero alpha.
				m_colors[i] = i < 4 ? zeroColor : targetColor;
			}
			m_mesh.colors = m_colors;
		}

		public void SetArea(RectArea rect)
		{
			var inner = rect.GetExpandedArea(m_spacing);
			// The outer rectangle is the inner one expanded by 100, so the frame reaches well past
			// the visible edge.
			var outer = inner.GetExpandedArea(100);

			m_vertices[0x0] = ConvertPos(rect.x, rect.y);
			m_vertices[0x1] = ConvertPos(rect.maxX, rect.y);
			m_vertices[0x2] = ConvertPos(rect.x, rect.maxY);
			m_vertices[0x3] = ConvertPos(rect.maxX, rect.maxY);

			m_vertices[0x4] = ConvertPos(inner.x, inner.y);
			m_vertices[0x5] = ConvertPos(inner.maxX, inner.y);
			m_vertices[0x6] = ConvertPos(inner.x, inner.maxY);
			m_vertices[0x7] = ConvertPos(inner.maxX, inner.maxY);

			m_vertices[0x8] = ConvertPos(outer.x, outer.y);
			m_vertices[0x9] = ConvertPos(outer.maxX, outer.y);
			m_vertices[0xa] = ConvertPos(outer.x, outer.maxY);
			m_vertices[0xb] = ConvertPos(outer.maxX, outer.maxY);

			m_mesh.vertices = m_vertices;
			UpdateColor();
			// Bounds must be recalculated after the vertices move, or culling would use the old
			// extent.
			m_mesh.RecalculateBounds();
		}

		void OnDestroy()
		{
			// The mesh and material were created in Awake, so they are destroyed here with the
			// component.
			Destroy(m_mesh);
			Destroy(m_mat);
		}
	}
}
