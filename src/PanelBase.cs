/*
 * Turns the first touch into control events for the Control and ScrollControl components under a
 * panel. Update reads the touch phase each frame. On Began, it raycasts for the nearest Control.
 * On Ended or Canceled, it sends release, scroll finish and click to every tracked object. While
 * the touch is held, it either moves the pressed controls or, with none tracked, raycasts for
 * scroll controls. m_touchStartObjects carries the touched objects from begin to end, and static
 * frame stamps let other code ask whether UI input was handled or a button was clicked this frame.
 */
using System.Collections.Generic;
using System.Linq;
using President;
using President.Views;
using UnityEngine;

public class PanelBase : MonoBehaviour, ILockable
{
	#region Variables

	public Camera GUICamera;

	#endregion

    /// <summary>
    /// Raycasts hit only colliders on the GameUI, GUI3DOverlay and NewsStudio layers.
    /// </summary>
    static LayerMask RaycastMask { get { return (1 << LayerMask.NameToLayer("GameUI")) | (1 << LayerMask.NameToLayer("GUI3DOverlay")) | (1 << LayerMask.NameToLayer("NewsStudio")); } }

    /// <summary>
    /// Squared pixel distance: 50 * 50 means a drag of more than 50 pixels from the press point
    /// releases the pressed Controls. Zero or less disables the check.
    /// </summary>
    public int HoldRangeSqr = 50 * 50;
	/// <summary>
	/// Number of frames a press may be held before its Controls are released; zero or less disables
	/// the limit.
	/// </summary>
	public int HoldFrame = 1000;

	List<Transform> m_touchStartObjects;
	protected Vector2 m_pressedPosition;
    int m_pressedFrame;
    public President.Locker locker = new President.Locker();

    static public President.Locker GlobalLock { get { return President.SingletonBehaviour<PanelManager>.Instance.GlobalLock; } }


    Locker President.ILockable.locker { get { return locker; } }

	#region Unity event functions
    /// <summary>
    /// Shared by all panels and compared against Time.frameCount, so isUiProcessed and isUiClicked
    /// are true only during the frame that set them.
    /// </summary>
    static int s_lastProcessedFrame = 0;
    static int s_lastClickedFrame = 0;
    static Control m_lastControl = null;

    public PanelBase()
	{
		locker.SetLabel(this.GetType().ToString());
    }
	
	static void Process()
	{
		s_lastProcessedFrame = Time.frameCount;
	}

	public void Click()
	{
		s_lastClickedFrame = Time.frameCount;
	}

	public void ProcessClear()
	{
		s_lastProcessedFrame = 0;
		// m_touchStartObjects is created in Start, so this must not run before Start.
		m_touchStartObjects.Clear();
	}

	static public bool isUiProcessed
	{
		get
		{
            return s_lastProcessedFrame == Time.frameCount;
		}
	}

	static public bool isUiClicked
	{
		get
		{
            return s_lastClickedFrame == Time.frameCount;
		}
	}

	static public bool isMobMessageButton
	{
		get
		{
            return m_lastControl != null && m_lastControl.tag == "MobMessageButton";
		}
	}

	protected virtual void Start()
	{
		// Created here rather than at declaration, so Update and ProcessClear depend on Start
		// having run.
		m_touchStartObjects = new List<Transform>();

		if( GUICamera == null )
		{
            GUICamera = President.SingletonBehaviour<DisplayManager>.Instance.UICamera;
		}

		// カメラがセットされていなかったら自分が乗っているカメラを入れる
		foreach( var tk2dCameraAnchor in GetComponentsInChildren<tk2dCameraAnchor>( true ) )
		{
			if( tk2dCameraAnchor.AnchorCamera == null )
			{
				tk2dCameraAnchor.AnchorCamera = GUICamera;
			}
		}
	}

	protected virtual void Update()
	{
		// A locked panel, for example one in the middle of a show or hide animation, ignores
		// touches entirely and leaves m_touchStartObjects as it was.
		if (GlobalLock.isLocked) return;
		if (this.IsLocked()) return;

        // With no touch, the phase stays Stationary, which matches none of the branches below
        // because the hold branch also requires a touch.
        TouchPhase phase = TouchPhase.Stationary;
        Vector2 position = Vector2.zero;
        if( InputManager.touchCount > 0 )
        {
            phase = InputManager.touches[0].phase;
            position = InputManager.touches[0].position;
        }

        // Marks the frame as UI-processed while any press or scroll from an earlier frame is still
        // tracked.
        if( m_touchStartObjects.Count > 0 )
        {
            Process();
        }

        if (phase == TouchPhase.Began)
		{
			m_touchStartObjects.Clear();
			m_pressedPosition = position;
            m_pressedFrame = Time.frameCount;

            BeginControl (position);

            // Control のコールバックで処理した場合はここで処理をたてる
            if( m_touchStartObjects.Count > 0 )
            {
                Process();
            }
        }
		else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
		{
			EndControl (position);

			m_touchStartObjects.Clear();
		}
		else if (InputManager.touchCount > 0 && (phase == TouchPhase.Moved || phase == TouchPhase.Stationary))
		{
			// 押し続ける時間制限をオーバー
            if( Time.frameCount - m_pressedFrame > HoldFrame && HoldFrame > 0 )
			{
				// A press at frame 200 with HoldFrame 1000 is released at frame 1201.
				// ReleaseControl drops only objects with a Control, so scroll controls stay
				// tracked.
				ReleaseControl( position );
			}

			// 移動制限をオーバー
            if( (m_pressedPosition - position).sqrMagnitude > HoldRangeSqr && HoldRangeSqr > 0 )
			{
				// Both checks can release in the same frame; the second call finds no Controls
				// left and releases nothing.
				ReleaseControl( position );
			}

			// タップに反応させてる場合
	        if (m_touchStartObjects.Count > 0)
			{
		        MoveControl(position);
			}
			// スクロールに反応させてる場合
	        else
			{
				// Runs on every held frame while nothing is tracked, so scroll controls are picked
				// up after a press hit nothing or after its Controls were released. Once something
				// is tracked, the next frame goes to MoveControl instead.
				BeginScrollControl( position );
			}
		}
	}
	#endregion

	#region Control
	void BeginControl( Vector2 position )
	{
        // Only the closest hit carrying a Control under this panel counts. It is tracked even when
        // disabled, but only an enabled one receives OnPressed.
        Ray ray = GUICamera.ScreenPointToRay(position);
        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, RaycastMask);

		float nearest = float.MaxValue;
		Control nearestControl = null;

		foreach( var hit in hits )
		{
			// このパネルのコンポーネントだけ有効
			if( hit.transform.IsChildOf( transform ) )
			{
                var control = hit.transform.GetComponent<Control>();
                if (control != null && hit.distance < nearest)
				{
					nearest = hit.distance;
					nearestControl = control;
				}
			}
		}

		if( nearestControl != null )
		{
			m_touchStartObjects.Add( nearestControl.transform );

			if( nearestControl.IsEnable() )
			{
				nearestControl.OnPressed( position );
			}
		}

		// m_lastControl is static, so isMobMessageButton reflects the last press on any panel, and
		// it is null when that press hit no Control.
		m_lastControl = nearestControl;
	}

	void BeginScrollControl( Vector2 position )
	{
        Ray ray = GUICamera.ScreenPointToRay(position);
        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, RaycastMask);

		foreach( var hit in hits )
		{
			// このパネルのコンポーネントだけ有効
			if( hit.transform.IsChildOf( transform ) )
			{
				// Unlike BeginControl, every scroll control that is hit is tracked, not only the
				// nearest.
				var control = hit.transform.GetComponent<ScrollControl>();
				if( control != null )
				{
					// コールバックを返すため全部を保存しておく
					m_touchStartObjects.Add( hit.transform );

					if( control.IsEnable() )
					{
						control.OnScrollStart( position );
					}
				}
			}
		}
	}

	void EndControl( Vector2 position )
	{
        // One object can receive all three callbacks if it carries Control, ScrollControl and
        // ButtonBase. OnScrollFinish receives the press position, not the frame where scrolling
        // began.
        foreach( var obj in m_touchStartObjects )
		{
			var control = obj.SafeGetComponent<Control>();
            if (control != null && control.IsEnable())
            {
                control.OnRelease(position);
            }

            ScrollControl scrollControl = obj.SafeGetComponent<ScrollControl>();
			if( scrollControl != null && scrollControl.IsEnable() )
			{
				scrollControl.OnScrollFinish( m_pressedPosition, position );
			}

			ButtonBase button = obj.SafeGetComponent<ButtonBase>();
			if( button != null && button.IsEnable())
			{
				button.OnClick( this.gameObject );

				// Buttons with DisablePanelClick still get OnClick but do not stamp the frame for
				// isUiClicked.
				if( button.DisablePanelClick == false )
				{
					Click();
				}
			}
		}

		m_lastControl = null;
	}

	void MoveControl( Vector2 position )
	{
		foreach( var obj in m_touchStartObjects )
		{
			// OnMove is sent to disabled Controls as well; only scroll controls are checked with
			// IsEnable here.
			var control = obj.SafeGetComponent<Control>();
			if( control != null )
			{
				control.OnMove( m_pressedPosition, position );
			}

			ScrollControl scrollControl = obj.SafeGetComponent<ScrollControl>();
            if (scrollControl != null && scrollControl.IsEnable())
            {
                scrollControl.OnScrolling(m_pressedPosition, position);
            }
		}
	}

	// 押しっぱなし状態判定
	void ReleaseControl( Vector2 position )
	{
		// OnRelease の最中に HoldRange の値を書き換えたりすると foreach で削除不可能エラーが発生する

		// コールバックを受けつけないようにしとく
		List<Transform> oldtouchStartObjects = new List<Transform>();

		// Removal happens after the loop, in finally, so objects whose OnRelease already ran are
		// dropped even if a later OnRelease throws.
		try
		{
            foreach (var control in m_touchStartObjects.Select(obj => obj.SafeGetComponent<Control>()).Where(control => control != null))
            {
                if (control.IsEnable()) control.OnRelease(position);

                oldtouchStartObjects.Add(control.transform);
            }
		}
		finally
		{
            foreach (var obj in oldtouchStartObjects)
            {
                m_touchStartObjects.Remove(obj);
            }
		}
	}

	#endregion
}
