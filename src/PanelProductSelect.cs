/*
 * Product selection panel that hides on close and exposes OnSelect, a delegate field for the
 * chosen item that may be left null.
 */
using System;
using President;
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Views;

/// <summary>
/// PanelProductSelectのクラス定義
/// </summary>
[UnselectGrid]
[IgnoreWhenNotReady]
public class PanelProductSelect : BasicPanel
{
    public Action<ItemModel> OnSelect;

    void OnClose()
    {
        Hide();
    }
}
