using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The screen effects drawn over the city: the city can be captured (CaptureTexture) and shown
	/// on a plane (RenderingPlane) inside a monitor frame (MonitorFramePlane), with a tilt-shift
	/// blur, TV noise and a plane for skill effects. Its camera draws behind the UI normally
	/// (SetDepthDefault) or in front of it (SetDepthFront). Planes the scene does not give are
	/// made as blank children.
	/// </summary>
	public class ScreenEffectController : MonoBehaviour
	{
		/// <summary>
		/// The blur over the whole picture; MainColor fades it in (alpha).
		/// </summary>
		public class TiltShiftEffect : MonoBehaviour
		{
			public Color MainColor = new Color(1f, 1f, 1f, 0f);
		}

		/// <summary>
		/// The plane skill effects play on; PlayRemove plays it out.
		/// </summary>
		public class EffectPlane : MonoBehaviour
		{
			public bool isPlaying { get; private set; }

			public void Play()
			{
				isPlaying = true;
				gameObject.SetActive(true);
			}

			public void PlayRemove()
			{
				isPlaying = false;
			}
		}

		private const float DEPTH_DEFAULT = 0f;
		private const float DEPTH_FRONT = 10f;

		[SerializeField]
		private GameObject m_renderingPlane;
		[SerializeField]
		private GameObject m_monitorFramePlane;
		[SerializeField]
		private TiltShiftEffect m_tiltShift;
		[SerializeField]
		private EffectPlane m_skillEffectPlane;

		private RenderTexture m_captureTexture;
		private Vector3 m_planeScale = Vector3.one;
		private bool m_planeScaleRead;

		public bool IsStretchDisplay { get; set; }

		public bool isValid { get; private set; }
		public bool useBlur { get; private set; }
		public float noisePower { get; private set; }

		public GameObject RenderingPlane
		{
			get { return m_renderingPlane ?? (m_renderingPlane = CreatePlane("RenderingPlane")); }
		}

		public GameObject MonitorFramePlane
		{
			get { return m_monitorFramePlane ?? (m_monitorFramePlane = CreatePlane("MonitorFramePlane")); }
		}

		public TiltShiftEffect TiltShift
		{
			get { return m_tiltShift ?? (m_tiltShift = CreateChild("TiltShift").AddComponent<TiltShiftEffect>()); }
		}

		public EffectPlane SkillEffectPlane
		{
			get { return m_skillEffectPlane ?? (m_skillEffectPlane = CreateChild("SkillEffectPlane").AddComponent<EffectPlane>()); }
		}

		/// <summary>
		/// What the city's camera draws into while the city is shown on the plane.
		/// </summary>
		public RenderTexture CaptureTexture
		{
			get { return m_captureTexture ?? (m_captureTexture = new RenderTexture(Screen.width, Screen.height, 24)); }
		}

		/// <summary>
		/// The rendering plane's scale when it fills the screen.
		/// </summary>
		public Vector3 GetPlaneScale()
		{
			if (!m_planeScaleRead)
			{
				m_planeScale = RenderingPlane.transform.localScale;
				m_planeScaleRead = true;
			}
			return m_planeScale;
		}

		public void SetValid(bool valid)
		{
			isValid = valid;
			RenderingPlane.SetActive(valid);
		}

		public void SetUseBlur(bool use)
		{
			useBlur = use;
		}

		public void SetNoisePower(float power)
		{
			noisePower = power;
			var material = RenderingPlane.renderer != null ? RenderingPlane.renderer.material : null;
			if (material != null)
			{
				material.SetFloat("_NoisePower", power);
			}
		}

		public void SetDepthDefault()
		{
			SetDepth(DEPTH_DEFAULT);
		}

		public void SetDepthFront()
		{
			SetDepth(DEPTH_FRONT);
		}

		private void SetDepth(float depth)
		{
			var cam = GetComponent<Camera>();
			if (cam != null)
			{
				cam.depth = depth;
			}
		}

		private GameObject CreatePlane(string name)
		{
			var go = CreateChild(name);
			go.AddComponent<MeshFilter>();
			var renderer = go.AddComponent<MeshRenderer>();
			renderer.material = new Material(Shader.Find("Custom/ScreenEffect/CapturedRendering"));
			return go;
		}

		private GameObject CreateChild(string name)
		{
			var go = new GameObject(name);
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			return go;
		}
	}
}
