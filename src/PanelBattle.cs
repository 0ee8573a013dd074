/*
 * Panel holding references to list, input, select, preview and several room panel objects; it adds
 * no behaviour of its own.
 */
using UnityEngine;
using President.Views;

[UnselectGrid, IgnoreWhenNotReady]
public class PanelBattle :President.BasicPanel {
	public GameObject listPanel;
	public GameObject inputPanel;
	public GameObject selectPanel;

	public GameObject roomPanel;
	public GameObject roomPanelFor1on1;
	public GameObject roomPanelFor2on2;
	public GameObject roomPanelFor3on3;
	public GameObject roomPanelFor1on3;
	public GameObject previewPanel;
}
