/*
 * Drives a grid edge effect built from a base mesh renderer, an additive mesh renderer and a
 * sprite. Awake swaps the base mesh for a cached copy and collects the child materials. SetColor
 * and the per-frame Update then write colour and a scrolling texture offset into shared materials,
 * so every effect using those materials changes together. SetRotation and SetReverse work as a
 * pair: each keeps rotationType and isReverse in step, and SetReverse replays the last rotation so
 * flipping needs no new rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace President.Grid
{
    public class AreaEdgeEffect : GridEffect
    {
        [SerializeField]
        GameObject m_sprite;

        [SerializeField]
        MeshRenderer m_baseRenderer;

        [SerializeField]
        MeshRenderer m_addRenderer;

        [SerializeField]
        bool m_reversedMesh;

        /// <summary>
        /// Distinct shared materials of every child renderer except the base one, filled once in
        /// Awake and recoloured by SetColor.
        /// </summary>
        List<Material> childSharedMaterials = new List<Material>();

        private bool isReverse;

        public bool IsReverse
        {
            get { return this.isReverse; }
            set { this.isReverse = value; }
        }

        private GridEffect.Rotation rotationType;

        Vector2 scrollSpeed = new Vector2(0f, -0.5f);
        Vector2 scrollOffset = Vector2.zero;

        static readonly Vector3 offset = new Vector3(0f, 8f, 0f);


        /// <summary>
        /// Maps an original shared mesh to its single copy with zeroed uv2, so every instance built
        /// from the same mesh reuses that copy instead of making its own.
        /// </summary>
        static Dictionary<Mesh, Mesh> s_sharedMeshes = new Dictionary<Mesh, Mesh>();

        void Awake()
        {
            var mf = m_baseRenderer.GetComponent<MeshFilter>();
            var m = mf.sharedMesh;
            
			if (s_sharedMeshes.ContainsKey(m))
			{
				mf.sharedMesh = s_sharedMeshes[m];
			} else { 
				// Reading MeshFilter.mesh makes a per-object copy; the copy gets one zero uv2
				// entry per vertex and is cached under the original mesh.
				var mesh = mf.mesh;
                mesh.uv2 = mesh.vertices.Select(x => new Vector2(0.0f, 0.0f)).ToArray();
                s_sharedMeshes[m] = mesh;
			}

            foreach (var r in gameObject.GetComponentsInChildren<Renderer>())
            {
                if (r == m_baseRenderer) continue;
                foreach (var m_mat in r.sharedMaterials)
                {
                    if (!childSharedMaterials.Contains(m_mat))
                    {
                        childSharedMaterials.Add(m_mat);
                    }
                }
            }
        }

        public override void SetColor(Color col)
        {
            m_baseRenderer.sharedMaterial.SetColor("_Color", col); // for optimization
            childSharedMaterials.ForEach(m => { m.color = col; });
        }

        public void SetTexScroll(Vector2 speed, Vector2 offset)
        {
            this.scrollSpeed = speed;
            this.scrollOffset = offset;
        }

        public void Manage(AreaEdgeEffect other)
        {
            // Renderer.material gives this object's own material instances; handing them to other
            // makes both effects share them, so colour and scroll changes here show on both.
            other.SetMaterials(m_baseRenderer.material, m_addRenderer.material);
        }

        public void SetMaterials(Material baseMat, Material addMat)
        {
            m_baseRenderer.sharedMaterial = baseMat;
            m_addRenderer.sharedMaterial = addMat;
        }

        protected override void SetRotation(Rotation rot)
        {
            rotationType = rot;

            // X axes turn the sprite 180 degrees round Y unless reversed, and Y axes do the
            // opposite.
            if (rot == GridEffect.Rotation.X_PLUS || rot == GridEffect.Rotation.X_MINUS)
            {
                if (!isReverse)
                {
                    m_sprite.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
                }
                else
                {
                    m_sprite.transform.localRotation = Quaternion.identity;
                }
            }
            else
            {
                if (!isReverse)
                {
                    m_sprite.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    m_sprite.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
                }
            }

            // Reverse flips the sprite by forcing a negative Y scale; Abs keeps repeated calls
            // from toggling the sign back and forth.
            if (isReverse)
            {
                m_sprite.transform.localScale = new Vector3(m_sprite.transform.localScale.x, -Mathf.Abs(m_sprite.transform.localScale.y), m_sprite.transform.localScale.z);
            }
            else
            {
                m_sprite.transform.localScale = new Vector3(m_sprite.transform.localScale.x, Mathf.Abs(m_sprite.transform.localScale.y), m_sprite.transform.localScale.z);
            }

            switch (rot)
            {
                case Rotation.X_PLUS: m_sprite.transform.localPosition = new Vector3(25, 25, 5); break;
                case Rotation.Y_PLUS: m_sprite.transform.localPosition = new Vector3(25, 0, -50); break;
                case Rotation.X_MINUS: m_sprite.transform.localPosition = new Vector3(-25, 0, -50); break;
                case Rotation.Y_MINUS: m_sprite.transform.localPosition = new Vector3(-25, 25, 5); break;
            }
            // Lifts the sprite 8 units, e.g. X_PLUS ends at (25, 33, 5).
            m_sprite.transform.localPosition += offset;
        }

        void Update()
        {
            // E.g. the default speed (0, -0.5) at Time.time 4 with zero offset gives (0, -2).
            Vector2 t = scrollSpeed * Time.time + scrollOffset;
            m_baseRenderer.sharedMaterial.mainTextureOffset = t;
            m_addRenderer.sharedMaterial.mainTextureOffset = t;
        }

        public override void SetReverse(bool isReverse)
        {
            this.isReverse = isReverse;
            this.SetRotation(this.rotationType);
        }
    }
}
