/*
 * Each frame, enables the button and tints it white when the HIDE_PANEL feature is on, or disables
 * it and tints it gray when it is off; setters are called only when the state differs.
 */
using UnityEngine;

using President.Grid;
using President.Models;

namespace President.Tutorial
{
	public class PanelHideButton : MonoBehaviour {
		private Button m_button;

		void Awake()
		{
			m_button = GetComponent<Button>();
		}

		void Update()
		{
			bool isEnableButton = GridFacade.Instance.features[FeatureType.HIDE_PANEL];

			Color color = Color.white;
			if(isEnableButton)
			{
				if(!m_button.IsEnable()) m_button.SetEnable(true);
				color = Color.white;
			}
			else
			{
				if(m_button.IsEnable()) m_button.SetEnable(false);
				color = Color.gray;
			}

			if(m_button.GetColor() != color)
			{
				m_button.SetColor(color);
			}
		}
	}
}
