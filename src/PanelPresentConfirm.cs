/*
 * Confirmation panel that shows a message and either a set of build buttons or a single centered
 * OK. It fires OnOk or OnBuildImmediately only after the panel has finished hiding.
 */
using System;
using UnityEngine;
using President;
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;

public class PanelPresentConfirm : Panel
{
	[SerializeField] private TextMesh m_message;
	[SerializeField] private GameObject[] m_buildable;
	[SerializeField] private GameObject m_centerOk;
	
	private Action onForequest1 = () => { };
    
	/// <summary>
	/// OKが押された時
	/// </summary>
    public event Action OnOk
    {
        add { this.onForequest1 += value; }
        remove { this.onForequest1 -= value; }
    }
	
	private Action onForequest2 = () => { };
    
	/// <summary>
	/// 設計ショートカットが押された時
	/// </summary>
    public event Action OnBuildImmediately
    {
        add { this.onForequest2 += value; }
        remove { this.onForequest2 -= value; }
    }

	public string message
	{
		set { m_message.SetText(value); }
	}

    GridFacade facade {
        get { return GridFacade.Instance; }
   }

	/// <summary>
	/// Exactly one layout is visible: every object in m_buildable when buildable is true, otherwise
	/// only m_centerOk.
	/// </summary>
	public void SetButton(bool buildable)
    {
        foreach(var o in m_buildable)
        {
            o.SetActive(buildable);
        }
        m_centerOk.SetActive(!buildable);
    }

    void Ok()
    {
        // Queuing the callback on PanelHided delays subscribers until hiding completes; each call
        // adds one more handler.
        PanelHided += () => onForequest1();
        Hide();
    }

    public void BuildingModify(Button btn = null)
    {
        PanelHided += () => onForequest2();
        Hide();
    }
}
