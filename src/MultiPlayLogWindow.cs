/*
 * A log window. Initialize clears the binder, binds the view model, then loads existing logs and
 * marks the model dirty. Close folds the binder's panel first while the window is active.
 */
using UnityEngine;
using President.Models;
using President.ViewModels;
using President.Binders;

public class MultiPlayLogWindow : UIObject
{
	[SerializeField]
	private MultiPlayLogWindowBinder binder;

	public override void Close (bool immediate = false)
	{
		if (gameObject.activeInHierarchy) {
			binder.CloseWindow ();
		}
		base.Close (immediate);
	}

	public void Initialize (ViewModel vm)
	{
		binder.Clear ();
		GetComponent<BindingContext> ().SetViewModel (vm);
		binder.SetInitialLogs ();
		vm.SetDirty ();
	}
}
