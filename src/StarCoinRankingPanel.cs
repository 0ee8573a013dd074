/*
 * Panel with two scrollers and an info popup. While the panel is shown, the start of scrolling in
 * either scroller calls Scroll, which hides the popup and unbinds its view model. The handlers are
 * added in OnPanelShowed and removed in OnPanelHideing; keep them paired so Scroll is not
 * registered twice. SetPlayerInfo moves the popup to a given object, shows it, picks the top or
 * under variant from the popup's local Y, and then binds the view model.
 */
using System;
using President.Binders;
using President.UI;
using UnityEngine;
using President.ViewModels;

public class StarCoinRankingPanel : President.BasicPanel
{
	[SerializeField] protected Scroller m_scroller;
	[SerializeField] protected Scroller m_currentScroller;
	[SerializeField] protected GameObject m_info;
	[SerializeField] protected GameObject m_topInfo;
	[SerializeField] protected GameObject m_underInfo;

	public Action OnScrollStart = ()=> { };

	protected override void OnPanelShowed()
	{
		base.OnPanelShowed();
		m_scroller.OnStartScroll += Scroll;
		m_currentScroller.OnStartScroll += Scroll;
	}

	protected override void OnPanelHideing(bool temporary)
	{
		base.OnPanelHideing(temporary);
		m_scroller.OnStartScroll -= Scroll;
		m_currentScroller.OnStartScroll -= Scroll;
	}

	public void SetPlayerInfo(ViewModel viewModel, object obj)
	{
		// obj must be a GameObject, otherwise the cast yields null. The popup is offset 300 units
		// along negative Z from it.
		m_info.transform.position = (obj as GameObject).transform.position + Vector3.back * 300;
		m_info.SetActive(true);
		SetInfoWithPositon(m_info.transform.localPosition.y);
		m_info.GetComponent<BindingContext>().SetViewModel(viewModel);
	}

	public void Scroll()
	{
		m_info.SetActive(false);
		m_info.GetComponent<BindingContext>().SetViewModel(null);
	}

	public void SetInfoWithPositon(float posY)
	{
		// Example: a local Y of 20 shows m_topInfo, and 80 shows m_underInfo.
		bool isTop = posY < 50;
		m_topInfo.SetActive(isTop);
		m_underInfo.SetActive(!isTop);
	}
}
