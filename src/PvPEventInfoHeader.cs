/*
 * Feeds the three binding contexts of the PvP event header. Initialize hands each context its part
 * of one PvPEventInfoViewModel, and each setter swaps one panel's view model without touching the
 * others.
 */
using UnityEngine;
using President.ViewModels;

public class PvPEventInfoHeader :  MonoBehaviour
{
	[SerializeField]
	private President.Binders.BindingContext supplyContext;

	[SerializeField]
	private President.Binders.BindingContext eventPanelContext;

	[SerializeField]
	private President.Binders.BindingContext progressPanelContext;


	public void Initialize(PvPEventInfoViewModel vm)
	{
		// Each context is bound separately, so one sub-view-model can later be replaced on its
		// own.
		supplyContext.SetViewModel(vm.pvpSupplyInfo);
		eventPanelContext.SetViewModel(vm.eventPanelInfo);
		progressPanelContext.SetViewModel(vm.pvpProgressInfo);
	}

	public void SetSupplyViewModel(PvPSupplyInfoViewModel vm)
	{
		supplyContext.SetViewModel(vm);
	}

	public void SetEventPanelViewModel(PvPEventPanelInfoViewModel vm)
	{
		eventPanelContext.SetViewModel(vm);
	}

	public void SetProgressPanelViewModel(PvPProgressInfoViewModel vm)
	{
		progressPanelContext.SetViewModel(vm);
	}
}
