/*
 * Copies a target's rotation every LateUpdate, after Update movement; Unity's bool conversion
 * skips a destroyed target or a destroyed self.
 */
using UnityEngine;

namespace President
{
    public class Billboard : MonoBehaviour
    {
        protected Transform m_target;

        public void SetTarget(Transform target)
        {
            m_target = target;
        }

        void LateUpdate()
        {
            if (m_target && this)
            {
                transform.rotation = m_target.transform.rotation;
            }
        }
    }
}
