using President;
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Views;

/// <summary>
/// PanelOrderSelectのクラス定義
/// </summary>
[UnselectGrid]
public class PanelOrderSelect : BasicPanel {}
