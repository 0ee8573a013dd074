using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// The cameras that draw the UI: the main UI camera, the one drawn over it (talk characters)
	/// and the frontmost one (logos over everything). A camera the scene did not give is made as
	/// a child when first asked for.
	/// </summary>
	public class UICamera : SingletonBehaviour<UICamera>
	{
		[SerializeField]
		private Camera m_mainCamera;
		[SerializeField]
		private Camera m_overlayCamera;
		[SerializeField]
		private Camera m_frontMostCamera;

		public Camera mainCamera
		{
			get { return m_mainCamera ?? (m_mainCamera = CreateCamera("MainUICamera")); }
		}

		public Camera OverlayCamera
		{
			get { return m_overlayCamera ?? (m_overlayCamera = CreateCamera("OverlayCamera")); }
		}

		public Camera frontMostCamera
		{
			get { return m_frontMostCamera ?? (m_frontMostCamera = CreateCamera("FrontMostCamera")); }
		}

		private Camera CreateCamera(string name)
		{
			var go = new GameObject(name);
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go.AddComponent<Camera>();
		}
	}
}
