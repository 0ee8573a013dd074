/*
 * Copies a bound integer into the Animator integer parameter named m_stateName on every refresh,
 * and Set lets code replace the bound path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    public class AnimatorStateBinder : Binder
    {
        [SerializeField] private string m_targetPath;
        [SerializeField] private string m_stateName;

        private Animator animator;
        
        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        protected override void AwakeImpl()
        {
            animator = base.GetComponent<Animator>();
        }

        public void Set(string path)
        {
            m_targetPath = path;
        }

        public override void Refresh()
        {
            int value = this.GetValue<int>(this.m_targetPath);

            // Skipped when there is no Animator or the object is inactive in the hierarchy, so the
            // value is applied only on a later refresh, such as the one OnEnable triggers.
            if (animator && gameObject.activeInHierarchy)
            {
                animator.SetInteger(m_stateName, value );
            }
        }
    }

}
