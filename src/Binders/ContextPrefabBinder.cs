/*
 * Works like ContextBinder, except that Awake creates a child instance of m_prefab and binds that
 * instead of a context on this object. Refresh passes the bound ViewModel to the instance and
 * shows it, or hides only the instance when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
    public class ContextPrefabBinder : Binder
    {
        [SerializeField]
        BindingContext m_prefab;

        [SerializeField]
        private string m_targetPath = string.Empty;

        BindingContext m_binder;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
  
        protected override void Awake()
        {
            // A cached context means the instance already exists, so a later Awake neither creates
            // another nor subscribes again.
            if (m_binder != null)
                return;

            GameObject gbj = GameObject.Instantiate(m_prefab.gameObject) as GameObject;

            if (gbj == null)
                return;

            // Position and scale are reset after parenting, so the instance sits at this object's
            // origin at unit scale.
            gbj.transform.parent = transform;
            gbj.transform.localPosition = Vector3.zero;
            gbj.transform.localScale = Vector3.one;

            m_binder = gbj.GetComponent<BindingContext>();
            // The instance's parent is this object, so the search starts here and skips the
            // instance's own context.
            m_context = m_binder.transform.parent.gameObject.GetComponentInParents<BindingContext>();
            if (m_context != null)
                m_context.Subscribe(this);
        }

        public override void Refresh()
        {
            ViewModel val = GetValue(m_targetPath) as ViewModel;
            if (val != null)
            {
                m_binder.SetViewModel(val);
                // Only the instance is toggled, and this binder's object stays active;
                // ContextBinder instead hides its own object.
                m_binder.gameObject.SetActive(true);
            }
            else
                m_binder.gameObject.SetActive(false);
        }
    }
}
