/*
 * Runs BuildingsShow each time the panel is about to show, and hides itself through Close when
 * UseItem runs; Update only defers to the Panel base.
 */
using UnityEngine;

using President.Models.Apis;
using President.Models.Defs;
using President.Models;

using President;
using President.Grid;

public class PanelUseItem : Panel
{
	/// <summary>拡張パス：戻る</summary>
	public GameObject m_BtnBack;
	/// <summary>拡張パス：はい</summary>
	public GameObject m_BtnOK;
	/// <summary>拡張パス：施設リスト</summary>
	public Scroller m_BuildingList;
	public GameObject m_BuildingTab;

	protected override void OnPanelShowing()
	{
		BuildingsShow();//施設表示
	}

	protected override void Update()
	{
		base.Update();
	}     
	
	private void BuildingsShow()
	{
	}

	/// <summary>
	/// 使用する
	/// </summary>
	private void UseItem()
	{
		// Using the item ends with the panel hiding itself.
		this.Close();
	}

	private void Close()
	{
		Hide();
	}
}
