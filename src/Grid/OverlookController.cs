/*
 * Switches between normal and overlook mode by watching the zoom of the overlook camera, which
 * copies the GridCamera every LateUpdate. Listeners on the two events react to a mode change;
 * Enable and Disable swap which camera renders.
 */
using UnityEngine;

namespace President.Grid
{
	public class OverlookController : SingletonBehaviour<OverlookController>
	{
		[SerializeField]
		float m_overLookStart;

		[SerializeField]
		float m_overLookStartOffset;

		/// <summary>
		/// The empty default handlers let the events be raised with no null check.
		/// </summary>
		public event System.Action OnRequestOverlookMode = () => {};
		public event System.Action OnRequestNormalMode = () => {};

		[SerializeField]
		OverlookCamera m_overlookCamera;

		[SerializeField]
		bool isOVerlook;
		
		void Awake()
		{
			m_overlookCamera.camera.enabled = false;
			isOVerlook = false;
		}
		
		void Start()
		{
			// GridCamera gets the trigger size plus the offset as pinchMaxExtra.
			GridCamera.Instance.pinchMaxExtra = m_overLookStart + m_overLookStartOffset;
		}

		public void Enable()
		{
			m_overlookCamera.camera.enabled = true;
			GridCamera.Instance.camera.enabled = false;
		}

		public void Disable()
		{
			m_overlookCamera.camera.enabled = false;
			GridCamera.Instance.camera.enabled = true;
		}
		
		public void StartOverlook()
		{
			isOVerlook = true;
			OnRequestOverlookMode();
		}
		
		public void FinishOverlook()
		{
			isOVerlook = false;
			OnRequestNormalMode();
		}
		
		/// <summary>
		/// Runs in LateUpdate, after Update calls, so it reads the zoom the grid camera has this
		/// frame.
		/// </summary>
		void LateUpdate()
		{
			var beforeSize = m_overlookCamera.camera.orthographicSize;
			m_overlookCamera.FollowGridCamera();
			var afterSize = m_overlookCamera.camera.orthographicSize;
			
			// For overlook mode trigger
			if (!isOVerlook && afterSize >= m_overLookStart && beforeSize < afterSize)
			{
				StartOverlook();
			}
			else if (isOVerlook && afterSize < m_overLookStart && beforeSize > afterSize)
			{
				FinishOverlook();
			}
		}
	}
}
