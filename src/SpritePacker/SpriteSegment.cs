using UnityEngine;
using President.Assets;
using President.Grid;

namespace President.SpritePacker
{
	/// <summary>
	/// One strip of a building's sprite as drawn: the strip's mesh with either the packed slab (the
	/// atlas material, its UVs moved to the slab) or the building's own material. Its colour and
	/// effect go to the material (_Color, _WhiteAdd, _Mono). A batched segment is drawn with the
	/// other buildings; CreateNonBatched makes a copy drawn on its own (for overlays).
	/// </summary>
	public class SpriteSegment : MonoBehaviour
	{
		private DevidedMesh m_mesh;
		private Slab m_slab;
		private bool m_batched;
		private MeshRenderer m_renderer;
		private bool m_dirty;

		public static SpriteSegment Create(Transform parent, DevidedMesh mesh, BuildingMaterialAsset material, Slab slab, bool batched)
		{
			var go = new GameObject("_segment");
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(0f, 0f, mesh.zOffset);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			var segment = go.AddComponent<SpriteSegment>();
			segment.m_mesh = mesh;
			segment.m_slab = slab;
			segment.m_batched = batched;

			go.AddComponent<MeshFilter>().sharedMesh = mesh.mesh;
			segment.m_renderer = go.AddComponent<MeshRenderer>();
			if (slab != null)
			{
				var m = new Material(slab.atlas.material);
				var uv = slab.uvRect;
				m.mainTextureOffset = new Vector2(uv.x, uv.y);
				m.mainTextureScale = new Vector2(uv.width, uv.height);
				segment.m_renderer.material = m;
			}
			else if (material != null && material.material != null)
			{
				segment.m_renderer.material = new Material(material.material);
			}
			return segment;
		}

		public bool batched { get { return m_batched; } }

		public float GetZOffset()
		{
			return transform.localPosition.z;
		}

		public void SetColor(Color color, ColorEffect effect)
		{
			var material = m_renderer.material;
			if (material == null)
			{
				return;
			}
			material.color = color;
			material.SetFloat("_WhiteAdd", effect.whiteAdd);
			material.SetFloat("_Mono", effect.gray);
			SetDirty();
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
			SetDirty();
		}

		/// <summary>
		/// Marks the segment as changed, so the batch it is drawn in is rebuilt.
		/// </summary>
		public void SetDirty()
		{
			m_dirty = true;
		}

		/// <summary>
		/// Puts the segment back in its batch after the building moved.
		/// </summary>
		public void Replace()
		{
			m_dirty = false;
		}

		/// <summary>
		/// Removes the segment with the material made for it. The slab stays with the holder
		/// that packed it.
		/// </summary>
		public void Discard()
		{
			if (m_renderer != null && m_renderer.material != null)
			{
				Destroy(m_renderer.material);
			}
			m_slab = null;
			Destroy(gameObject);
		}

		/// <summary>
		/// A copy of the segment drawn on its own, as a child of this one's parent.
		/// </summary>
		public MeshRenderer CreateNonBatched()
		{
			var copy = Create(transform.parent, m_mesh, null, m_slab, false);
			copy.transform.localPosition = transform.localPosition;
			if (m_slab == null && m_renderer.material != null)
			{
				copy.m_renderer.material = new Material(m_renderer.material);
			}
			return copy.m_renderer;
		}
	}
}
