/*
 * Drives the orthographic camera that views the grid: it pans and zooms on request or by tween,
 * keeps panning and zooming with decaying inertia, and shakes the view along a curve. Every move
 * or zoom ends in ClampValues, which limits the zoom according to the GridInput state and then
 * pushes the camera back inside the rectangle and the four boundary segments built by SetArea.
 * Awake leaves the camera disabled and registers with FramerateController, which asks GetRate
 * whether inertia is still running; Acquire turns the camera on. Handlers added to OnRender run
 * before each render, and two methods capture the view to PNG bytes or a texture.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using President;
using President.GeometryUtils;
using President.Models;
using President.Tweening;
using President.Grid;

namespace President.Grid
{
	public class GridCamera : SingletonBehaviour<GridCamera>, IFramerateRequester
	{
		private Transform m_myTransform;
		public GridCameraBlurController blur;
		
		/// <summary>
		/// Sampled in Update over the elapsed fraction 0 to 1 of a shake; its value is added along
		/// the up axis, so the default linear curve lifts the camera from 0 to 1 unit.
		/// </summary>
		[SerializeField] private AnimationCurve m_shakeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		[SerializeField] protected float	m_pinchMax;
		[SerializeField] protected float	m_pinchMin;
		/// <summary>
		/// A shake runs while the current time is below the duration; both start at 0.5 so no shake
		/// runs until Shake resets the current time to zero.
		/// </summary>
		private float			m_shakeDuration = 0.5f;
		private float			m_shakeCurrentTime = 0.5f;
		/// <summary>
		/// Position the camera returns to when a shake ends; captured on the first shake frame or
		/// by ShakeRandom.
		/// </summary>
		private Vector3			m_shakeStartPosition;
		
		/// ズームの上限
		public	float	pinchMaxZooming		= 200f;
		/// ズームの下限
		public	float	pinchMinZooming		= -35f;

		/// 画面効果を受け持つオブジェクト
		[SerializeField]
		protected ScreenEffectController screenEffectController;
		
		[SerializeField]
		protected float m_topMargine = 175;
		[SerializeField]
		protected float m_sideMargine = 300;
		[SerializeField]
		protected float m_bottomMargine = 150;
		/// <summary>
		/// World-space bounds the visible area must stay inside; this default applies until SetArea
		/// replaces it.
		/// </summary>
		private Rect m_region = new Rect(-1700, -900, 3400, 1800);
		/// <summary>
		/// Four segments chained corner to corner by SetArea; while null, ClampValues skips the
		/// segment test.
		/// </summary>
		private LineSegment2[] m_lines = null;
		
		/// <summary>
		/// Handle of the looping zoom tween so StopZoomLoop can stop it; only the looping ZoomTo
		/// overload sets it.
		/// </summary>
		private Tweening.TweeningContext<float> m_playingZoomLoop = null;
		
		/// <summary>
		/// Kept in subscription order; the same handler can be added twice, and Remove drops only
		/// its first occurrence.
		/// </summary>
		private LinkedList<Action> m_onRenderHandlers = new LinkedList<Action>();
		
		public event Action OnRender {
			add		{ m_onRenderHandlers.AddLast(value); }
			remove	{ m_onRenderHandlers.Remove(value); }
		}
		
		//■■■■■■■■■■■■■■■■ FramerateController
		
		FramerateController.State IFramerateRequester.GetRate()
		{
			// Reports ACTIVE while pan or zoom speed exceeds 0.001, so the frame rate stays up
			// until the 0.76 decay in Update brings both below that; a speed of 1 falls below
			// 0.001 after 26 frames.
			if (m_speed.magnitude > 0.001f || Mathf.Abs(m_zoomSpeed) > 0.001f) {
				return FramerateController.State.ACTIVE;
			} else {
				return FramerateController.State.SLEEP;
			}
		}
		
		//■■■■■■■■■■■■■■■■ プロパティ
		
		/// pinch時のズームの最大値
		public float		pinchMax
		{
			// A nonzero pinchMaxExtra can only lower the limit: with m_pinchMax 400, an extra of
			// 300 gives 300, an extra of 500 leaves 400, and 0 means no override.
			get { return	pinchMaxExtra != 0f ? Mathf.Min(m_pinchMax, this.pinchMaxExtra) : m_pinchMax; }
		}
		/// pinch時のズームの最小値
		public float			PinchMin { get { return m_pinchMin; } }

		/// 画面効果を受け持つ ScreenEffectController
		public ScreenEffectController	ScreenEffect { get { return screenEffectController; } set { this.screenEffectController = value;} }
		
		protected float bottomMargine {
			get { return m_bottomMargine; }
		}
		
		/// pinch時のズームの最大値を、特殊条件から拡張るための値
		public float pinchMaxExtra { get; set; }
		
		/// <summary>
		/// Replaced in Awake by the orthographic size the camera has in the scene.
		/// </summary>
		private float m_defaultOrthoSize = 200f;

		/// カメラ初期時縦幅の半分の値
		public	float	DefaultOrthoSize { get { return m_defaultOrthoSize; } }

		//■■■■■■■■■■■■■■■■
		
		/// 表示倍率
		/// @note　値は 画面縦幅/2 なので、視界の大きさを表しているわけではない
		public	float  zoomValue
		{
			get		{ return m_zoomValue; }
			set
			{
				m_zoomValue = value;
				// ConvertZoomValue returns its input, so the zoom value is the orthographic size
				// itself; this setter does not clamp, callers such as Zoom and ZoomTo do that
				// through ClampValues.
				camera.orthographicSize = ConvertZoomValue(m_zoomValue);
			}
		}
		
		//==================================================
		
		/// 寿命延長要求を出す
		/// @deprecated ShowFrameなので、今のところ延長するのに特に作業は必要がない
		public void Acquire()
		{
			// Awake disables the camera, so nothing is drawn until this runs.
			camera.enabled = true;
		}
		
		//==================================================
		
		// Use this for initialization
		protected void Awake()
		{
			m_myTransform		= transform;
			blur				= GetComponent<GridCameraBlurController>();
			// ズーム限界の初期値をセット
			m_defaultOrthoSize	= camera.orthographicSize;
			camera.enabled		= false;
			
			// Registration happens only if a FramerateController instance already exists at Awake.
			if (FramerateController.Instance != null) {
				FramerateController.Instance.Register(this);
			}
		}
		
		public void SetArea(RectArea area)
		{
			// Two extra grid cells are added on every side of the area before converting to world
			// space.
			const int margine = 2;
			
			// World positions of the four expanded corners; the rectangle below takes x from _l to
			// _b and y from _r to _t, so it assumes those corners are the extremes on each axis.
			Vector3 _t = GridFacade.GridToWorld(new Vector3(area.maxX + margine, area.y - margine));
			Vector3 _l = GridFacade.GridToWorld(new Vector3(area.x - margine, area.y - margine));
			Vector3 _b = GridFacade.GridToWorld(new Vector3(area.maxX + margine, area.maxY + margine));
			Vector3 _r = GridFacade.GridToWorld(new Vector3(area.x - margine, area.maxY + margine));
			// Margins pad the rectangle: side margin on left and right, bottom margin below, top
			// margin above; corners spanning x -1000 to 1000 with side margin 300 give xMin -1300
			// and width 2600.
			m_region = new Rect(
				_l.x - m_sideMargine,
				_r.y - this.bottomMargine,
				_b.x - _l.x + m_sideMargine * 2,
				_t.y - _r.y + m_topMargine + this.bottomMargine
				);
			// Segments run _t to _l to _r to _b and back to _t, a closed outline that ClampValues
			// tests the camera centre against.
			m_lines = new LineSegment2[] {
				new LineSegment2(_t, _l),
				new LineSegment2(_l, _r),
				new LineSegment2(_r, _b),
				new LineSegment2(_b, _t),
			};
		}
		
		public bool	enableReverb { get; set; }
		
		public Vector2 GetScreenSize()
		{
			// A camera rendering into a texture reports that texture's size instead of the
			// screen's.
			if (camera != null && camera.targetTexture != null) {
				return new Vector2(camera.targetTexture.width, camera.targetTexture.height);
			} else {
				return new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
			}
		}
		
		public Vector2 centerPos
		{
			get
			{
				// The reference point is at the horizontal middle and three eighths of the way up
				// from the screen bottom, converted to grid coordinates.
				return GridFacade.WorldToGrid(
					ScreenToWorld(
						new Vector2(
							UnityEngine.Screen.width / 2.0f,
							UnityEngine.Screen.height * 3 / 8.0f
						)
					)
				);
			}
		}
		
		public float size
		{
			get
			{
				return camera.orthographicSize;
			}
		} 
		
		public void SetMask(LayerMask mask)
		{
			camera.cullingMask = mask.value;
		}
		
		public void Shake(float time)
		{
			// Update starts the shake on its next frame and captures the start position because
			// the current time is exactly zero.
			this.m_shakeCurrentTime = 0.0f;
			this.m_shakeDuration = time;
		}
		
		public void ShakeRandom(float time, float power)
		{
			// Saves the position before iTween shakes the object; iTween sends the
			// ShakeRandomAfter message by name when it finishes.
			this.m_shakeStartPosition = this.m_myTransform.localPosition;
			iTween.ShakePosition(this.gameObject, iTween.Hash(
			"x", power, "y", power, "time", time, "oncomplete", "ShakeRandomAfter"));
		}
		
		private Vector2	m_speed = Vector2.zero;
		private float	m_zoomSpeed = 0f;
		private float	m_zoomValue = 0f;
		
		public void Move(Vector2 pos)
		{
			transform.localPosition += new Vector3(pos.x, pos.y, 0);
			
			// Half of each delta blends into m_speed, e.g. speed (0,0) and delta (10,0) give
			// (5,0), which Update keeps applying as inertia when enableReverb is on.
			m_speed = Vector2.Lerp(m_speed, pos, 0.5f);
			
			ClampValues();
		}
		
		public void MoveDirection(Vector2 direction)
		{
			// Scales the step by orthographic size over 100, so a direction covers the same share
			// of the screen at any zoom; at size 200, (1,0) moves 2 units.
			Move(direction * camera.orthographicSize / 100.0f);
		}

		public void MoveTo(Vector2 pos, float duration, TweeningContext.Method method)
		{
			// The tween lerps from the current world position to the target and each step goes
			// through MoveTo(Vector2), so every frame is clamped.
			var startPos = (Vector2)m_myTransform.position;
			this.Tween01(duration, (x) => {
				MoveTo(Vector2.Lerp(startPos, pos, x));
			}, method);
		}
		
		public void MoveTo(Vector2 pos, float duration, TweeningContext.Method method, Action<TweeningContext<float>> oncomplete)
		{
			var startPos = (Vector2)m_myTransform.position;
			this.Tween01(duration, (x) => {
				MoveTo(Vector2.Lerp(startPos, pos, x));
			}, method, oncomplete);
		}
		
		public void MoveTo(Vector2 pos)
		{
			// Only x and y are replaced; z keeps the current depth.
			m_myTransform.localPosition = new Vector3(pos.x, pos.y, transform.position.z);
			
			ClampValues();
		}
		
		public void StopZoomLoop()
		{
			// Stops the tween stored by the looping ZoomTo overload.
			m_playingZoomLoop.Stop();
		}
		
		public void MoveToGrid(Vector2 pos, float duration, TweeningContext.Method method)
		{
			MoveTo(
				GridFacade.GridToWorld(pos),
				duration,
				method
				);
		}

		public void MoveToGrid(Vector2 pos)
		{
			MoveTo(
				GridFacade.GridToWorld(pos)
				);
		}
		
		public void MoveTo(Building building,
			float duration, TweeningContext.Method method)
		{
			MoveTo(
				GridFacade.GridToWorld(building.model.pos),
				duration,
				method
				);
		}
		
		public void MoveTo(Building building)
		{
			MoveTo(
				GridFacade.GridToWorld(building.model.pos)
				);
		}
		
		public void MoveAndSelectBuilding(Building building, 
			float duration, TweeningContext.Method method)
		{
			MoveTo(
				GridFacade.GridToWorld(building.model.pos),
				duration,
				method,
				(x) => {
					// Selection happens in the tween's completion callback, after the camera has
					// arrived.
					GridInput.Instance.SelectSafeBuilding(building);
				});
		}
		
		public void MoveTo(Rect viewarea, float duration, TweeningContext.Method method)
		{
			// Screen origin maps to the bottom-left world corner and full screen size to the
			// top-right; downDx takes the top-right y and downDy its x.
			var topLeft = ScreenToWorld(Vector2.zero);           // 左下
			var downRight = ScreenToWorld(new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height)); // 右上
			var downDx = downRight.y;
			var downDy = downRight.x;
			var topDx = topLeft.x;
			var topDy = topLeft.y;
			var diffPos = Vector2.zero;
			// Shifts only as far as needed to bring a view edge onto the area edge, lower and left
			// edges checked first; view bottom at y 50 with yMin 20 gives diffPos.y -30.
			if(topDy > viewarea.yMin){
				diffPos.y = viewarea.yMin - topDy;
			}else if(downDx < viewarea.yMax){
				diffPos.y = viewarea.yMax - downDx;
			}
			
			if(topDx > viewarea.xMin){
				diffPos.x =  viewarea.xMin - topDx;
			}else if(downDy < viewarea.xMax){
				diffPos.x =  viewarea.xMax - downDy;
			}
			
			// The target is the current view centre plus the shift, tweened with the usual
			// clamping.
			var diff = ScreenToWorld(new Vector2(UnityEngine.Screen.width / 2.0f, UnityEngine.Screen.height / 2.0f)) + diffPos;
			var pos = (Vector3)diff;
			MoveTo(pos, duration, method);
		}
		
		float ConvertZoomValue(float value)
		{
			return value;
		}
		
		public void Zoom(float value)
		{
			zoomValue += value;
			// Zoom inertia is blended the same way as pan speed in Move.
			m_zoomSpeed = Mathf.Lerp(m_zoomSpeed, value, 0.5f);
			
			ClampValues();
		}
		
		public void ZoomTo(float value)
		{
			zoomValue = value;
			
			ClampValues();
		}
		
		public void ZoomTo(float value, float duration)
		{
			// Each tween step calls ZoomTo(float), so an out-of-range target is clamped every
			// frame; this overload always eases out with a sine curve.
			var start = zoomValue;
			this.Tween01(duration, (x) => {
				ZoomTo(Mathf.Lerp(start, value, x));
			}, Methods.easeOutSine);
		}
		
		public void ZoomTo(float value, float duration, TweeningContext.Method method)
		{
			var start = zoomValue;
			this.Tween01(duration, (x) => {
				ZoomTo(Mathf.Lerp(start, value, x));
			}, method);
		}
		
		public void ZoomTo(float value, float duration, TweeningContext.Method method, LoopMode loop)
		{
			var start = zoomValue;
			m_playingZoomLoop = this.Tween01(duration, (x) => {
				ZoomTo(Mathf.Lerp(start, value, x));
			}, method, loop);
		}
		
		public Vector2 ScreenToWorld(Vector2 screen)
		{
			// Uses the screen size, not GetScreenSize, to turn pixels into viewport fractions.
			return camera.ViewportToWorldPoint(new Vector2(screen.x / UnityEngine.Screen.width, screen.y / UnityEngine.Screen.height));
		}
		
		public Vector2 WorldToScreen(Vector3 world)
		{
			var viewport = camera.WorldToViewportPoint(world);
			
			return new Vector2(viewport.x * UnityEngine.Screen.width, viewport.y * UnityEngine.Screen.height);
		}
		
		private void ClampValues()
		{
			// While GridInput is pinching or running a zoom coroutine, the range widens by
			// pinchMinZooming and pinchMaxZooming; with the defaults, limits 100 to 400 become 65
			// to 600.
			if( SingletonBehaviour<GridInput>.Instance.state != GridInput.Status.ZOOMING &&
				!SingletonBehaviour<GridInput>.Instance.isZoomCoroutine )
			{
				zoomValue = Mathf.Clamp(zoomValue , m_pinchMin, pinchMax);
			}
			else
			{
				zoomValue = Mathf.Clamp(zoomValue , m_pinchMin + pinchMinZooming, pinchMax + pinchMaxZooming);
			}
			
			var pos = camera.transform.localPosition;
			// Corners are measured after the zoom clamp, so the new orthographic size is already
			// in effect.
			var downLeft = camera.ViewportToWorldPoint(Vector2.zero);           // 左下
			var upRight = camera.ViewportToWorldPoint(Vector2.one); // 右上
			
			// A view at least as wide as the region is centred on it; otherwise an overhanging
			// side is pushed back in, left edge before right.
			if (upRight.x - downLeft.x >= m_region.xMax - m_region.xMin) {
				pos.x = (m_region.xMin + m_region.xMax) / 2;
			} else if (downLeft.x < m_region.xMin) {
				pos.x += m_region.xMin - downLeft.x;
			} else if (upRight.x > m_region.xMax) {
				pos.x += m_region.xMax - upRight.x;
			}
			
			if (upRight.y - downLeft.y >= m_region.yMax - m_region.yMin) {
				pos.y = (m_region.yMin + m_region.yMax) / 2;
			} else if (downLeft.y < m_region.yMin) {
				pos.y += m_region.yMin - downLeft.y;
			} else if (upRight.y > m_region.yMax) {
				pos.y += m_region.yMax - upRight.y;
			}
			
			// The rectangle result is written first; the segment test below works on the camera
			// centre, not on the view corners.
			camera.transform.localPosition = pos;
			
			if (m_lines != null) {
				// Each segment in turn moves the centre to its nearest point on the segment when
				// the centre lies to its right; later segments see the already moved position.
				if (m_lines[0].IsRight(pos)) {
					pos = (Vector3)m_lines[0].Nearest((Vector2)pos);
				}
				if (m_lines[1].IsRight(pos)) {
					pos = (Vector3)m_lines[1].Nearest((Vector2)pos);
				}
				if (m_lines[2].IsRight(pos)) {
					pos = (Vector3)m_lines[2].Nearest((Vector2)pos);
				}
				if (m_lines[3].IsRight(pos)) {
					pos = (Vector3)m_lines[3].Nearest((Vector2)pos);
				}
				// z is restored from the camera so the projection cannot change depth.
				pos.z = camera.transform.localPosition.z;
			}
			camera.transform.localPosition = pos;
		}
		
		public float GetPinchZoomRate()
		{
            // Maps zoom to 0 at the minimum and 1 at pinchMax, e.g. 250 within 100 to 400 gives
            // 0.5; during pinch overshoot it can leave 0 to 1.
            return (zoomValue - m_pinchMin) / (pinchMax - m_pinchMin);
		}
		
		// Update is called once per frame
		protected void Update()
		{
			// With enableReverb the last pan and zoom speeds keep moving the camera each frame,
			// clamped as usual.
			if (enableReverb) {
				camera.transform.localPosition += new Vector3(m_speed.x, m_speed.y, 0.0f);
				
				 zoomValue += m_zoomSpeed;
				
				ClampValues();
			}

			// Speeds decay by 24% each frame whether or not reverb is on, e.g. 10 becomes 7.6,
			// then 5.776.
			m_speed *= 0.76f;
			m_zoomSpeed *= 0.76f;
			
			if (m_shakeDuration > m_shakeCurrentTime) {
				if (m_shakeCurrentTime.Equals(0.0f)) {
					m_shakeStartPosition = m_myTransform.localPosition;
				}
				
				float curvey = m_shakeCurve.Evaluate(m_shakeCurrentTime / m_shakeDuration);
				
				m_myTransform.localPosition = m_shakeStartPosition + (Vector3.up * curvey );
				m_shakeCurrentTime += Time.deltaTime;
				// On the final shake frame the camera returns to the start position, dropping the
				// curve offset.
				if (m_shakeCurrentTime >= m_shakeDuration) {
					m_myTransform.localPosition = m_shakeStartPosition;
				}
			}
		}
		
		protected void OnPreRender()
		{
			// Unity calls this before the camera renders; handlers run in the order they were
			// added.
			for (var node = m_onRenderHandlers.First; node != null; node = node.Next)
			{
				node.Value();
			}
		}

		/// 現在表示しているものをスクリーンショットに撮る
		[System.Obsolete]
		public byte[] TakeScreenShot()
		{
			int width =  UnityEngine.Screen.width;
			int height =  UnityEngine.Screen.height;

			// Renders one frame into a temporary screen-sized target with a 24-bit depth buffer,
			// reads it back into a CPU texture and encodes it, destroying both textures.
			var renderTexture = new RenderTexture( width, height, 24 );
			camera.targetTexture = renderTexture;

			var texture = new Texture2D( width, height, TextureFormat.RGB24, false );

			camera.Render();

			RenderTexture.active = renderTexture;
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);

			// Clearing the target and the active render texture returns the camera to drawing on
			// screen.
			camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(renderTexture);
			byte[] data = texture.EncodeToPNG();
			Destroy(texture);
			return data;
		}
		
		public Texture2D TakeScreensShotTexture2D()
		{
			int width =  UnityEngine.Screen.width;
			int height =  UnityEngine.Screen.height;
			
			var renderTexture = new RenderTexture( width, height, 24 );
			camera.targetTexture = renderTexture;
			
			var texture = new Texture2D( width, height, TextureFormat.RGB24, false );
			
			camera.Render();
			
			RenderTexture.active = renderTexture;
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			// Apply uploads the read pixels so the texture can be drawn.
			texture.Apply();
			
			camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(renderTexture);
			
			// The texture is not destroyed here; the caller owns it.
			return texture;
		}
	}
}
