/*
 * When selected, passes the stored item from this tab's bound view model to the PanelProductSelect
 * above it.
 */
using UnityEngine;
using President.Binders;
using President.ViewModels;

public class ProductSelectTab : MonoBehaviour
{
	private void OnSelect()
	{
		var storageItemViewModel = GetComponent<BindingContext>().viewModel as StorageItemViewModel;

		var panel = GetComponentInParent<PanelProductSelect>();

		panel.OnSelect( storageItemViewModel.item );
	}
}
