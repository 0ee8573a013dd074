/*
 * Panel whose close and back handlers only forward to RequestClose and RequestBack.
 */
using UnityEngine;
using President.Views;

[UnselectGrid, IgnoreWhenNotReady]
public class PanelBlockList :President.BasicPanel {
	private void OnClose()
	{
		RequestClose();
	}
	private void OnBack()
	{
		RequestBack();
	}
}
