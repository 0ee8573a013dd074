/*
 * Draws a coloured footprint mesh under a building while placement is enabled, and can briefly
 * scale the building sprite when placement ends. Enable and Disable set a flag and call Toggle,
 * which creates or destroys a child object carrying a mesh filter and renderer, and
 * OnUpdateBuilding re-runs Toggle so the colour tracks the building's type. Footprint meshes are
 * cached per rotated shape size in a static helper and shared with one material loaded from
 * Resources. Both Enable and Disable return at once when the global placement-sprite constant is
 * off.
 */
using President.Models;
using President.Models.Defs;
using President.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
    public class PlacementSpriteController : BuildingHandler, IColorProvider
    {
        bool m_enabled;

        GameObject m_go;
        bool m_animateX;
        /// <summary>
        /// Frame of the last Enable, used by Disable to skip the animation when the disable comes
        /// too soon.
        /// </summary>
        int m_enabledAt;
        SpriteController m_spriteController;

        public PlacementSpriteController() { }

        ColorContainer m_colorContainer = new ColorContainer();
        ColorContainer IColorProvider.color { get { return m_colorContainer; } }

        void Awake()
        {
            m_spriteController = GetComponent<SpriteController>();
        }

        public void Enable()
        {
            if (!ConstantsDef.Instance.enablePlacementSprite)
                return;

            m_enabledAt = Time.frameCount;
            m_enabled = true;
            Toggle();
        }

        public void Disable(bool animate = false)
        {
            if (!ConstantsDef.Instance.enablePlacementSprite)
                return;

            // Repeated Disable calls return here, so Toggle and the animation run once per Enable.
            if (!m_enabled)
                return;

            // The footprint is removed before the frame check, so a disable on the same or next
            // frame (difference 0 or 1) still removes it and only the animation is skipped.
            m_enabled = false;
            Toggle();

            // protection from too fast disable
            if (Time.frameCount - m_enabledAt < 2)
                return;

            if (ConstantsDef.Instance.enablePlacementSpriteAnimation)
            {
                if (animate)
                    if (building.initialBuilding)
                    {
                        // Roads are also scaled along x; other buildings scale only vertically.
                        m_animateX = building.model.def.type.isRoad;
                        this.Tween01().OnUpdate(Animate).Duration(.15f).Curve(Methods.linear).Invoke();
                    }
            }
        }

        void Animate(float value)
        {
            // Height is clamped to 1..5, so taller buildings get a smaller dip: height 2 gives mul
            // 0.005, and the scale runs from 0.995 at value 0 to 1.0 at value 1; height 9 acts as
            // 5, giving 0.998 at value 0.
            int height = Mathf.Clamp(building.model.buildingParam.height, 1, 5);
            float mul = 0.01f / height;
            float remToScale = value * mul + (1-mul);
            m_spriteController.scale = new Vector3(m_animateX ? remToScale : 1, remToScale, 1f);
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
            Toggle();
        }

        void Toggle()
        {
            // The child object exists only while enabled; it is parented to this transform so it
            // moves with the building.
            if (m_enabled && !m_go)
            {
                m_go = new GameObject("go");

                var mf = m_go.AddComponent<MeshFilter>();
                var mr = m_go.AddComponent<MeshRenderer>();
                
                mr.sharedMaterial = PlacementSpriteMeshes.GetMaterial();

                m_go.transform.parent = transform;
            }
            else if (!m_enabled && m_go)
                Destroy(m_go);
            if (m_enabled)
            {
                var mf = m_go.GetComponent<MeshFilter>();
                
                // The mesh is set once per child object, so a shape change while enabled keeps the
                // old mesh until the next Disable and Enable recreate the child.
                if (!mf.sharedMesh)
                    mf.sharedMesh = PlacementSpriteMeshes.Get(building.model.GetRotatedShape());

                var mr = m_go.GetComponent<MeshRenderer>();
                // Reading material gives this renderer its own material instance, so each
                // building's colour is set independently of the shared material.
                mr.material.color = building.model.def.type.placementColor.color;
            }
        }

        /// <summary>
        /// Resets the multiply colour to white and disables without animation.
        /// </summary>
        protected override void OnReleaseImpl()
        {
            StopAllCoroutines();
            m_colorContainer.mulColor = Color.white;
            Disable(false);
        }
    }

    internal static class PlacementSpriteMeshes
    {
        static Material s_material;
        /// <summary>
        /// Keyed by exact size, never cleared, and shared by all controllers, so equal sizes reuse
        /// one mesh.
        /// </summary>
        static Dictionary<Vector2, Mesh> s_meshes = new Dictionary<Vector2, Mesh>();

        public static Material GetMaterial()
        {
            if (!s_material)
                s_material = Resources.Load("Materials/PlacementSprite", typeof(Material)) as Material;

            return s_material;
        }

        public static Mesh Get(Vector2 size)
        {
            Mesh mesh = null;
            if (!s_meshes.TryGetValue(size, out mesh))
            {
                var newMesh = CreateMesh(size);
                s_meshes[size] = newMesh;
                mesh = newMesh;
            }
            return mesh;
        }

        static Mesh CreateMesh(Vector2 size)
        {
            var remM = new Mesh();

            // Eight vertices: 4 to 7 are the corners of the parallelogram spanned by the grid
            // offsets scaled by size, and 0 to 3 are those corners each shifted by a fixed amount.
            var remP = new Vector3(-50f, 0, 0f);

            remM.vertices = new Vector3[]{
                remP + new Vector3(40f, 0, 0),
				remP + (Vector3)(GridFacade.offsetX * size.x) + new Vector3(0, -20f, 0),
                remP + (Vector3)(GridFacade.offsetY * size.y) + new Vector3(0, 20f, 0),
                remP + (Vector3)(GridFacade.offsetY * size.y + GridFacade.offsetX * size.x) + new Vector3(-40f, 0, 0),
				remP,
                remP + (Vector3)(GridFacade.offsetX * size.x),
                remP + (Vector3)(GridFacade.offsetY * size.y),
                remP + (Vector3)(GridFacade.offsetY * size.y + GridFacade.offsetX * size.x)
            };


            // The shifted vertices sample the texture centre and the corners sample its corners,
            // so the texture's edges stretch across the rim.
            remM.uv = new Vector2[]{
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),
                new Vector2(0.5f, 0.5f),

                new Vector2(0f, 0f),
                new Vector2(1f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 1f),
            };

            // The first two triangles fill the quad of vertices 0 to 3, the next six and last two
            // form a ring joining it to the outer corners 4 to 7.
            remM.triangles = new int[]{
                0, 1, 2, 2, 1, 3, 
                4, 0, 6, 6, 0, 2, 6, 2, 3, 6, 3, 7, 7, 3, 1, 7, 1, 5,
                0, 4, 5, 0, 5, 1
            };
            return remM;
        }
    }
}
