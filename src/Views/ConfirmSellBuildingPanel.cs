using System;
using UnityEngine;
using President.Models;

namespace President.Views
{
	/// <summary>
	/// Asks to confirm selling a building, from the city or from the storage: shows its name and
	/// the coins the sale gives back. Yes and no run the actions given to SetAction once the
	/// panel has closed.
	/// </summary>
	public class ConfirmSellBuildingPanel : PanelGeneralConfirm
	{
		[SerializeField]
		private TextMesh m_name;

		[SerializeField]
		private TextMesh m_coin;

		[SerializeField]
		private GameObject m_storageMessage;

		[SerializeField]
		private GameObject m_gridMessage;

		public void SetModel(BuildingModel model)
		{
			if (model == null)
			{
				return;
			}
			if (m_name != null)
			{
				m_name.SetText(model.name);
			}
			if (m_coin != null)
			{
				m_coin.SetText(model.GetCoin().ToString());
			}
		}

		/// <summary>
		/// Whether the building sold is one in the storage.
		/// </summary>
		public void SetStorage(bool fromStorage)
		{
			if (m_storageMessage != null) m_storageMessage.SetActive(fromStorage);
			if (m_gridMessage != null) m_gridMessage.SetActive(!fromStorage);
		}

		public void SetAction(Action yesAction, Action noAction)
		{
			if (yesAction != null) OnOk += yesAction;
			if (noAction != null) OnCancel += noAction;
		}
	}
}
