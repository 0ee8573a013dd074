/*
 * Shows a balloon display over a building. Awake gives the holder a callback that passes the
 * building's balloonRoot and offset (0, 50, -300) to transform.Setup on the display. Show
 * activates the holder and forwards the data, Dismiss deactivates it, and release deactivates it
 * through SafeSetActive.
 */
namespace President.Grid {
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using President.Models;
	using President.Models.Defs;

	/// <summary>
	///  ビジュアル的情報をバルーン表示するためのコンポーネント
	/// </summary>
	public class AreaEffectDisplayController : BuildingHandler
	{
		[Serializable]
		public class Params
		{
			[SerializeField] public AreaEffectDisplay areaEffectDisplay;
		}
		PrefabHolder<AreaEffectDisplay> m_areaEffectDisplayInstance;
	
		protected void Awake()
		{
			m_areaEffectDisplayInstance = new PrefabHolder<AreaEffectDisplay>(parameters.areaEffectDisplayController.areaEffectDisplay, (instance) =>
			{
				instance.transform.Setup(building.balloonRoot, new Vector3(0, 50, -300));
			});
		}

		public void Show(List<AreaEffectDisplay.Type> type, List<long> val, List<ItemDef> item)
		{
			// The holder is activated before its instance is read, and the three lists go on to
			// AreaEffectDisplay.Show as they are.
			m_areaEffectDisplayInstance.SetActive(true);
			m_areaEffectDisplayInstance.instance.Show(type, val, item);
		}

		public void Dismiss()
		{
			m_areaEffectDisplayInstance.SetActive(false);
		}

		protected override void OnReleaseImpl()
		{
			m_areaEffectDisplayInstance.SafeSetActive(false);
		}
	}
}
