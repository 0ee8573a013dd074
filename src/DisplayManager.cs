using President;
using President.Views;
using UnityEngine;

/// <summary>
/// Gives the camera that UI touch positions are converted with. Without one set in the scene
/// the UICamera's main camera is used.
/// </summary>
public class DisplayManager : SingletonBehaviour<DisplayManager>
{
	[SerializeField]
	private Camera m_uiCamera;

	public Camera UICamera
	{
		get
		{
			if (m_uiCamera == null && SingletonBehaviour<President.Views.UICamera>.Instance != null)
			{
				m_uiCamera = SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera;
			}
			return m_uiCamera;
		}
	}
}
