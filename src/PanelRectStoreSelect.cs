/*
 * Store selection panel with no members, configured only through its four panel attributes.
 */
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Views;

[DontLockGridInput]
[DontUseBlur]
[IgnoreWhenNotReady]
[DontLockGameUI]
public class PanelRectStoreSelect : President.BasicPanel {
}
