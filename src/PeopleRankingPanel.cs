/*
 * Shows a popup info box beside a tapped ranking row and hides it when either list starts
 * scrolling. Scroll handlers are attached on show and detached on hide, so scrolling clears the
 * box only while the panel is shown.
 */
using UnityEngine;
using System;

public class PeopleRankingPanel : President.BasicPanel
{
    [SerializeField]
    protected Scroller m_scroller;

    [SerializeField]
    protected Scroller m_currentScroller;

    [SerializeField]
    protected GameObject m_info;

    [SerializeField]
    protected GameObject m_topInfo;

    [SerializeField]
    protected GameObject m_underInfo;

    public Action OnScrollStart = () => { };
	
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

    public void SetPlayerInfo(President.ViewModels.ViewModel viewModel, object obj)
    {
        // obj must be a GameObject, or the cast throws; the box moves 300 units toward the camera
        // along -z.
        m_info.transform.position = ((GameObject)obj).transform.position + Vector3.back * 300f;
        m_info.SetActive(true);
        // Reads the local y after the move, so the choice follows the new position.
        SetInfoWithPositon(m_info.transform.localPosition.y);
        m_info.GetComponent<President.Binders.BindingContext>().SetViewModel(viewModel);
    }
    
    public void Scroll()
    {
        m_info.SetActive(false);
        // Clearing the view model unbinds the last row's data from the hidden box.
        m_info.GetComponent<President.Binders.BindingContext>().SetViewModel(null);
    }

    public void SetInfoWithPositon(float posY)
    {
        // A local y of 20 shows the top variant; 80 shows the under variant.
        bool topInfoIsActive = posY < 50f;
        m_topInfo.SetActive(topInfoIsActive);
        m_underInfo.SetActive(!topInfoIsActive);
    }
}
