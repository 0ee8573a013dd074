/*
 * Once the blur amount reaches 1, points the grid camera at a render texture shown on a plane and
 * then switches the camera off, so the last rendered frame stays on screen without re-rendering
 * the scene. Update starts the Enable or Disable coroutine as the amount crosses 1. m_toggling
 * stops Update from starting another coroutine while Enable waits a frame.
 */
using System.Collections;

using UnityEngine;

namespace President.Grid
{
	public class GridCameraBlurOptimizer : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_plane;
		private Material m_mat;

		private bool m_toggling = false;
		private RenderTexture m_texture;

		private bool m_enabled = false;

		private bool shouldEnable
		{
			get
			{
				return SingletonBehaviour<GridCamera>.Instance.blur.amount >= 1f;
			}
		}

		public int width{ get { return Screen.width; } }
		public int height{ get { return Screen.height; } }

		private void Awake()
		{
			m_mat = new Material (Shader.Find ("Unlit/Texture"));
		}

		private void Update()
		{
			if (m_toggling) {
				return;
			}

			if (!m_enabled && shouldEnable) 
			{
				StartCoroutine (Enable ());
			}
			else if (m_enabled && !shouldEnable)
			{
				StartCoroutine (Disable ());
			}
		}

		private IEnumerator Enable()
		{
			RendererHookManager.Instance.Lock ();

			m_toggling = true;

			// An existing target texture is reused and m_texture stays null, so Disable neither
			// releases it nor clears the camera's target.
			if (SingletonBehaviour <GridCamera>.Instance.camera.targetTexture == null)
			{
				m_texture = RenderTexture.GetTemporary (width, height);
				SingletonBehaviour<GridCamera>.Instance.camera.targetTexture = m_texture;
				m_mat.mainTexture = m_texture;
			} 
			else 
			{
				m_texture = null;
				m_mat.mainTexture = SingletonBehaviour<GridCamera>.Instance.camera.targetTexture;
			}

			m_plane.GetComponent<MeshRenderer> ().sharedMaterial = m_mat;
			m_enabled = true;

			// Waits one frame so the camera renders into the texture at least once before it is
			// switched off.
			yield return 1;

			SingletonBehaviour<GridCamera>.Instance.camera.enabled = false;

			m_toggling = false;
		}

		private IEnumerator Disable()
		{
			RendererHookManager.Instance.Unlock ();

			if (m_texture != null) {
				RenderTexture.ReleaseTemporary (m_texture);
				SingletonBehaviour<GridCamera>.Instance.camera.targetTexture = null;
				m_texture = null;
			}

			SingletonBehaviour<GridCamera>.Instance.camera.enabled = true;
			m_enabled = false;

			yield break;
		}

		void OnPreRender()
		{
			if (m_enabled)
			{
				// Stretches the plane's width by the aspect ratio, e.g. about 1.78 for a 16:9
				// view, to match the screen shape.
				m_plane.transform.localScale = new Vector3 (camera.aspect, 1f, 1);
			}
		}
	}
}
