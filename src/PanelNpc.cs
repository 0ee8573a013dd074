/*
 * NPC panel carrying the UnselectGrid and IgnoreWhenNotReady attributes and a single view-model
 * field.
 */
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Views;
using President.App.MainStates;

[UnselectGrid]
[IgnoreWhenNotReady]
public class PanelNpc : President.BasicPanel {

	private President.ViewModels.ViewModel npcViewModel;

}
