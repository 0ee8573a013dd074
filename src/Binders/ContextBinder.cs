/*
 * Feeds a view model into the BindingContext on this object. Awake subscribes this binder to a
 * context found from the parent transform upward. Refresh passes the bound ViewModel to the local
 * context and shows the object; for any other value it hides the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
    public class ContextBinder : Binder
    {
        [SerializeField]
        private string m_targetPath;

        BindingContext m_binder;
        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
  
        protected override void Awake()
        {
            // Once the local context is cached, a later Awake does not subscribe a second time.
            if (m_binder != null)
                return;
            m_binder = GetComponent<BindingContext>();
            // The search starts at the parent so the object's own BindingContext is not picked as
            // its source. The object therefore needs a parent transform.
            m_context = m_binder.transform.parent.gameObject.GetComponentInParents < BindingContext > ();
            if (m_context != null)
                m_context.Subscribe(this);
        }

        public override void Refresh()
        {
            ViewModel val = GetValue(m_targetPath) as ViewModel;
            if (val != null)
            {
                m_binder.SetViewModel(val);
                gameObject.SetActive(true);
            }
            else
                gameObject.SetActive(false);
        }
    }
}
