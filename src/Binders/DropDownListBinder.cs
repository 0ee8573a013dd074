/*
 * Rebuilds the DropDownList on this object from a bound collection. The view models come from
 * IHasChildren.GetChildren, or else from casting each element of an IEnumerable. The list is
 * cleared and one element is added per view model from m_elementPrefab, each bound to its view
 * model.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace President.Binders
{
    public class DropDownListBinder : Binder
    {
        [SerializeField]
        string m_targetPath;

        [SerializeField]
        GameObject m_elementPrefab;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        public override void Refresh()
        {
            object value = GetValue(m_targetPath);
            DropDownList dropDownList = GetComponent<DropDownList>();
            
            // If the value is neither kind of collection, or the object has no DropDownList, the
            // current items are left untouched.
            if ((value is ViewModels.IHasChildren || value is IEnumerable) )
            {
                if (dropDownList != null)
                {
                    List<ViewModels.ViewModel> children;
                    // IHasChildren is checked first, so a value that is both kinds is read through
                    // GetChildren.
                    if (value is ViewModels.IHasChildren)
                    {
                        children = (value as ViewModels.IHasChildren).GetChildren().ToList();
                    }
                    else
                    {
                        // Every element must be a ViewModel, or ToList throws
                        // InvalidCastException.
                        children = (value as IEnumerable).Cast<ViewModels.ViewModel>().ToList();
                    }
                    // Clearing before adding means every refresh recreates all elements rather
                    // than reusing them.
                    dropDownList.Clear();
                    foreach (var vm in children)
                    {
                        var inst = dropDownList.Add<BindingContext>(m_elementPrefab);
                        inst.SetViewModel(vm);
                    }
                }
            }
        }
    }
}
