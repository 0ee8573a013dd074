// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
namespace UnityEngine
{
	/// <summary>Draws nothing; keeps its materials and enabled state. Its bounds come from the mesh of a MeshFilter, moved by the transform.</summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool m_instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				m_instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; }
		}

		/// <summary>The renderer's own copies of its materials (made on first use, as in Unity).</summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return sharedMaterials;
			}
			set { sharedMaterials = value; m_instanced = true; }
		}

		void Instance()
		{
			if (m_instanced) return;
			m_instanced = true;
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) };
			for (int i = 0; i < m_Materials.Length; i++) {
				if (m_Materials[i] != null) {
					var copy = new Material(m_Materials[i]);
					copy.name = m_Materials[i].name + " (Instance)";
					m_Materials[i] = copy;
				}
			}
		}

		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				var skinned = this as SkinnedMeshRenderer;
				if (skinned != null) mesh = skinned.sharedMesh;
				var local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				return Physics.TransformBounds(transform.localToWorldMatrix, local);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>The legacy particle renderer (Unity 4); it keeps enabled and draws nothing.</summary>
	public class ParticleRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}
}
