/*
 * Shows as many of m_displayObjects as the bound integer fills in steps of m_stepValue, and hides
 * the rest.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President.Binders
{
    public class DisplayEffectBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        [SerializeField]
        protected GameObject[] m_displayObjects;

        [SerializeField]
        protected int m_stepValue = 5;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
        
        public override void Refresh()
        {
            int val = GetValue<int>(m_targetPath);
            // Any part of a step rounds up; with a step of 5, a value of 12 gives 2.4, so 3
            // objects are shown. Zero or a negative value shows none.
            val = (int)Mathf.Ceil(val / (float)m_stepValue);
            // Capped at the array length, so large values simply show every object.
            val = Mathf.Min(val, m_displayObjects.Length);
            for (int i = 0; i < m_displayObjects.Length; i++)
            {
                m_displayObjects[i].SetActive((i < val) ? true : false);
            }
        }
    }
}
