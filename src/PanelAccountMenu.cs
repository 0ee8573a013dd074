/*
 * An account menu panel with plain BasicPanel behaviour, marked with UnselectGrid.
 */
using UnityEngine;

[President.Views.UnselectGrid]
public class PanelAccountMenu : President.BasicPanel
{

}
