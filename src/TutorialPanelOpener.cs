/*
 * Opens a named panel by moving the main app state into SimplePanelState, set up with the
 * serialized panel name.
 */
using UnityEngine;
using President;
using President.App;
using President.App.MainStates;
/// <summary>
/// チュートリアルパネルを開くスクリプト
/// </summary>
public class TutorialPanelOpener : MonoBehaviour
{
	[SerializeField]
	private string m_panelName;

	private void OnOpen()
	{
		Main.Instance.State<President.App.Main>().Enter<SimplePanelState>(state =>
		{
			state.Setup<Panel>(m_panelName, null);
		});
	}
}
