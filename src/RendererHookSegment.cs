/*
 * Gives each grid cell a GameObject with a shared renderer, so that Unity's camera visibility
 * callbacks stand in for the visibility of every hook in the cell. A hook added here takes the
 * segment's current state at once and is also queued for a ChangeState notification. When the
 * segment becomes visible or invisible, every hook in it is queued through
 * RendererHookManager.ScheduleEmit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President
{

    public class RendererHookSegment : MonoBehaviour
    {
        private static Mesh s_sharedMesh;
        private static Material s_sharedMaterial;

        private HashSet<RendererHook> m_hooks = new HashSet<RendererHook>();

        public bool visible { get; private set; }

        private Mesh sharedMesh
        {
            get
            {
                if (s_sharedMesh == null)
                {
                    s_sharedMesh = new Mesh();
                    // The mesh gets only bounds, no geometry: a 2400-unit cube around the cell
                    // position, three cells wide, so it overlaps neighbouring cells. The
                    // visibility callbacks follow these bounds.
                    s_sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 2400f);
                }
                return s_sharedMesh;
            }
        }

        private static Material sharedMaterial
        {
            get
            {
                if (s_sharedMaterial == null)
                {
                    s_sharedMaterial = new Material(Shader.Find("President/RendererHook"));
                }
                return s_sharedMaterial;
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 2400f);
        }

        void Awake()
        {
            var filter = gameObject.AddComponent<MeshFilter>();
            filter.sharedMesh = sharedMesh;

            var renderer = gameObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = sharedMaterial;
        }

        public static RendererHookSegment Create(RendererHookManager manager, Vector3 key)
        {
            var obj = new GameObject("HookSegment");
            var seg = obj.AddComponent<RendererHookSegment>();
            obj.transform.parent = manager.transform;
            obj.transform.position = key;
            obj.SetLayer(manager.gameObject.layer);
            return seg;
        }

        public void Add(RendererHook hook)
        {
            hook.segment = this;
            m_hooks.Add(hook);

            // The state is captured now, so the queued action delivers the value seen at Add even
            // if visibility changes before LateUpdate.
            var state = visible;
            hook.visible = state;

            RendererHookManager.Instance.ScheduleEmit(hook, () =>
            {
                hook.visible = state;
                hook.ChangeState();
            });
        }


        public void Remove(RendererHook hook)
        {
            m_hooks.Remove(hook);
            hook.segment = null;
        }

        private void Emit()
        {
           // Unlike Add, Emit leaves each hook's visible value unchanged until its queued action
           // runs.
           var state = visible;
          
           foreach (var hook in m_hooks)
           {
               // Copies the loop variable for the closure.
               var hk = hook;
               RendererHookManager.Instance.ScheduleEmit(hook,() =>
               {
                   hk.visible = state;
                   hk.ChangeState();
               });
           }
        }

        void OnBecameVisible()
        {
            // Visibility callbacks outside play mode are ignored.
            if (Application.isPlaying)
            {
                visible = true;
                Emit();
            }
        }

        void OnBecameInvisible()
        {
            if (Application.isPlaying)
            {
                // While the manager is locked, segments can still turn visible but never
                // invisible.
                if (!RendererHookManager.Instance.IsLocked())
                {
                    visible = false;
                    Emit();
                }
            }
        }
    }
}
