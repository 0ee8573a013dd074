// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Vertex and triangle data; keeps what is set, computes bounds and normals.</summary>
	public sealed class Mesh : Object
	{
		[SerializeField] Vector3[] m_vertices = new Vector3[0];
		[SerializeField] Vector3[] m_normals = new Vector3[0];
		[SerializeField] Vector2[] m_uv = new Vector2[0];
		[SerializeField] Vector2[] m_uv1 = new Vector2[0];
		[SerializeField] Vector2[] m_uv2 = new Vector2[0];
		[SerializeField] Color[] m_colors = new Color[0];
		[SerializeField] BoneWeight[] m_boneWeights = new BoneWeight[0];
		[SerializeField] Matrix4x4[] m_bindposes = new Matrix4x4[0];
		[SerializeField] List<int[]> m_subMeshes = new List<int[]> { new int[0] };
		[SerializeField] Bounds m_bounds;

		public Mesh() { }

		internal Mesh Copy()
		{
			var m = new Mesh();
			m.m_vertices = m_vertices;
			m.m_normals = m_normals;
			m.m_uv = m_uv;
			m.m_uv1 = m_uv1;
			m.m_uv2 = m_uv2;
			m.m_colors = m_colors;
			m.m_boneWeights = m_boneWeights;
			m.m_bindposes = m_bindposes;
			m.m_subMeshes = new List<int[]>(m_subMeshes);
			m.m_bounds = m_bounds;
			return m;
		}

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = Copy(value); } }
		public Vector2[] uv1 { get { return (Vector2[])m_uv1.Clone(); } set { m_uv1 = Copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])m_uv2.Clone(); } set { m_uv2 = Copy(value); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = Copy(value); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])m_boneWeights.Clone(); } set { m_boneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_bindposes.Clone(); } set { m_bindposes = Copy(value); } }

		public Color32[] colors32
		{
			get
			{
				var result = new Color32[m_colors.Length];
				for (int i = 0; i < result.Length; i++) result[i] = m_colors[i];
				return result;
			}
			set
			{
				var list = new Color[value == null ? 0 : value.Length];
				for (int i = 0; i < list.Length; i++) list[i] = value[i];
				m_colors = list;
			}
		}

		static T[] Copy<T>(T[] value)
		{
			return value == null ? new T[0] : (T[])value.Clone();
		}

		/// <summary>All sub-meshes' triangles in one list.</summary>
		public int[] triangles
		{
			get
			{
				var all = new List<int>();
				foreach (var s in m_subMeshes) all.AddRange(s);
				return all.ToArray();
			}
			set
			{
				// Indices are stored without being checked against the vertex count, and
				// RecalculateNormals later skips any triangle that refers past the end. Unity
				// instead logs an error and rejects a triangle array with such indices.
				m_subMeshes = new List<int[]> { Copy(value) };
				RecalculateBounds();
			}
		}

		public int subMeshCount
		{
			get { return m_subMeshes.Count; }
			set
			{
				while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]);
				if (value >= 0 && m_subMeshes.Count > value) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return (int[])m_subMeshes[submesh].Clone();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			// A sub-mesh index past the end grows the sub-mesh list here. Unity logs an error and
			// sets nothing for an index at or beyond subMeshCount.
			if (submesh >= m_subMeshes.Count) subMeshCount = submesh + 1;
			m_subMeshes[submesh] = Copy(triangles);
		}

		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_normals = new Vector3[0];
			m_uv = new Vector2[0];
			m_uv1 = new Vector2[0];
			m_uv2 = new Vector2[0];
			m_colors = new Color[0];
			m_boneWeights = new BoneWeight[0];
			m_subMeshes = new List<int[]> { new int[0] };
			m_bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) {
				m_bounds = new Bounds();
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (var v in m_vertices) {
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			m_bounds.SetMinMax(min, max);
		}

		public void RecalculateNormals()
		{
			var normals = new Vector3[m_vertices.Length];
			foreach (var s in m_subMeshes) {
				for (int i = 0; i + 2 < s.Length; i += 3) {
					int a = s[i], b = s[i + 1], c = s[i + 2];
					if (a >= normals.Length || b >= normals.Length || c >= normals.Length) continue;
					var n = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
					normals[a] += n;
					normals[b] += n;
					normals[c] += n;
				}
			}
			for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
			m_normals = normals;
		}

		/// <summary>A hint for the renderer; nothing to do.</summary>
		public void MarkDynamic()
		{
		}
	}

	/// <summary>Gives a mesh to the renderer of its object.</summary>
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		/// <summary>The mesh (a new empty one when there is none); nothing is drawn, so it is not copied per filter.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	/// <summary>Skinning weights of a vertex; the game only copies them from mesh to mesh, so none are kept.</summary>
	[Serializable]
	public struct BoneWeight
	{
	}
}
