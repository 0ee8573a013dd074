/*
 * Spawns clones of m_createObject under this object when the bound count rises. There is one clone
 * per unit of increase, spaced m_interval seconds apart, or a single clone when m_once is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Binders
{
    public class InstantiateBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        [SerializeField]
        protected GameObject m_createObject;

        [SerializeField]
        protected float m_interval;

        [SerializeField]
        protected bool m_once;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        public void Set(string path)
        {
            m_targetPath = path;
        }
        
        /// <summary>
        /// Starting at 0 means a first count of 3 spawns three clones.
        /// </summary>
        private int m_lastCount = 0;
        public override void Refresh()
        {
            int count = GetValue<int>(m_targetPath);
            // Only the increase is emitted: going from 2 to 5 spawns 3. A drop spawns nothing but
            // lowers the baseline, so 5 to 4 to 6 spawns 2.
            if (count > m_lastCount)
            {
                // Each increase starts its own coroutine, so emissions from close refreshes can
                // overlap.
                StartCoroutine(Emit(count - m_lastCount));
                
            }
            m_lastCount = count;
        }

        System.Collections.IEnumerator Emit(int count)
        {
            int i = 0;
            while (i < count)
            {
                GameObject create = GameObject.Instantiate(m_createObject) as GameObject;
                create.transform.parent = transform;
                create.transform.localPosition = Vector3.zero;
                create.transform.localScale = Vector3.one;
                // Activated explicitly, so an inactive template still yields visible clones.
                create.SetActive(true);
                // Each clone takes this object's layer.
                create.SetLayer((LayerMask)gameObject.layer);

                // With m_once set, a single clone is made whatever the increase.
                if(m_once)
                {
                    yield break;
                }
                // The wait also follows the last clone, so the coroutine ends m_interval after it.
                yield return new WaitForSeconds(m_interval);
                ++i;
            }
        }
    }
}
