/*
 * Overlook panel that exposes its bound view model typed as OverlookViewModel.
 */
using UnityEngine;
using President.Views;
using President.Tweening;
using President.ViewModels;
using President.Binders;
using President.App.MainStates;
using President.Models.Defs;
using President.App;

[UnselectGrid]
[DontLockGridInput]
[DontUseBlur]
public class PanelOverlook : Panel {
    /// <summary>
    /// Looked up on every access; as returns null when the binding holds another view model type.
    /// </summary>
    public OverlookViewModel viewModel
    {
        get
        {
            return GetComponent<BindingContext>().viewModel as OverlookViewModel;
        }
    }
}
