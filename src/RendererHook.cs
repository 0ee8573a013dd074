/*
 * Registers an object with RendererHookManager, which files it into a grid-cell segment by its
 * position, and raises OnChangeState when that segment's visibility is delivered to it.
 */
using UnityEngine;
using System;

namespace President
{
    public class RendererHook : MonoBehaviour
    {
        private static Logger logger = new Logger("grid");
        public event Action OnChangeState;

        public bool visible { get; set; }
        public RendererHookSegment segment { get; set; }

        void Awake() 
        {
            RendererHookManager.Instance.Add(this);
        }

        public void UpdatePosition(Vector3 pos)
        {
            // Re-adding takes the cell from transform.position, so the transform must already be
            // at its new place.
            RendererHookManager.Instance.Remove(this);
            RendererHookManager.Instance.Add(this);
        }

        public void ChangeState()
        {
            OnChangeState.SafeInvoke();
        }

        private void OnDestroy()
        {
            if (RendererHookManager.Instance)
            {
               RendererHookManager.Instance.Remove(this);
            }
        }
    }
}
