/*
 * Base class for the title screen's states. Each one owns its set of panels, which Leave hides
 * before the base leave logic runs. The network and panel-lock wrappers forward to the owning
 * TitleState.
 */
using UnityEngine;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates.TitleStates
{
public class Base : State<TitleState>, IHasPanels
{
	private Panels m_panels = new Panels();

	public Panels panels
	{
		get
		{
			return m_panels;
		}
	}

	protected GameUI gameUI
	{
		get
		{
			return GameUI.Instance;
		}
	}

	override public void Leave()
	{
		panels.Hide();
		base.Leave();
	}

	public YieldInstruction WithNetwork(YieldInstruction action , System.Action callback = null)
	{
		return manager.WithNetwork(action , callback);
	}

	public YieldInstruction WithPanelLock(PanelBase panel , YieldInstruction action, System.Action callback = null)
	{
		return manager.WithPanelLock(panel , action, callback);
	}
}
}
