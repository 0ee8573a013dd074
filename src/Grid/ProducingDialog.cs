using System;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The dialog over a building that tells what it is producing: the building's name, the
	/// item in production and the time left (nothing when no time is given). Its button sends
	/// ProducingButton to the controller's object.
	/// </summary>
	public class ProducingDialog : MonoBehaviour
	{
		[SerializeField]
		private TextMesh m_buildingNameText;

		[SerializeField]
		private TextMesh m_itemNameText;

		[SerializeField]
		private TextMesh m_timeText;

		private ProduceController m_controller;

		public ProduceController controller { get { return m_controller; } }

		public void SetData(ProduceController controller, string buildingName, string itemName, int remainingSeconds)
		{
			m_controller = controller;
			if (m_buildingNameText != null)
			{
				m_buildingNameText.SetText(buildingName);
			}
			if (m_itemNameText != null)
			{
				m_itemNameText.SetText(itemName);
			}
			if (m_timeText != null)
			{
				m_timeText.SetText(remainingSeconds > 0
					? LanguageHelper.FormatTimeSpan(TimeSpan.FromSeconds(remainingSeconds), 3)
					: string.Empty);
			}
		}
	}
}
