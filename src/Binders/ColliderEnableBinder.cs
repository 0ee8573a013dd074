/*
 * Switches this object's Collider on or off from a bound boolean, and inverts the value when
 * m_reverse is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    public class ColliderEnableBinder : Binder
    {
        [SerializeField]
        private string m_targetPath;

        [SerializeField]
        private bool m_reverse = false;

        private Collider m_collider;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
  

        protected override void AwakeImpl()
        {
            // Cached once at Awake, so a Collider must already be on the object by then.
            m_collider = GetComponent<Collider>();
        }

        public void Set(string path)
        {
            m_targetPath = path;
        }

        public override void Refresh()
        {
            bool enable = GetValue<bool>(m_targetPath);
            // XOR applies the inversion: true with m_reverse false enables, and true with
            // m_reverse true disables.
            m_collider.enabled = enable ^ m_reverse;
        }
    }
}
