/*
 * Shows the area selection panel and, when the area definition fetched with key 1 reports
 * IsNewVersion, also lets the player drag, flick and pinch-zoom a map inside it. EnterImpl wires
 * the view model's area-select and close events, then scales and positions the map. Update reads
 * touches every frame: it moves the map while a touch that began on "mapCol" is held, and coasts
 * it with friction after release. AjustMapPos keeps the map inside limits derived from its scale.
 * Picking an area enters ChangeAreaState; closing returns to InGameState.
 */
using UnityEngine;
using President.Models;
using Newtonsoft.Json;
using Game.Scripts;



namespace President.App.MainStates
{
public class AreaSelectState : PlayingState 
{
	protected ViewModels.AreaSelectViewModel m_viewModel;

	// ▼エリア拡張用
	protected GameObject m_mapObj;
	protected Vector2 m_pressedPosition;
	protected Vector2 m_pressedPosition1;
	protected Vector2 m_pressedPosition2;
	protected Vector3 m_mapPositionOrigin;
	protected Vector3 m_mapPosition;
	/// <summary>
	/// Coasting velocity. While dragging, it holds the previous frame's position; on release it
	/// becomes the last frame's movement, which the no-touch branch keeps applying.
	/// </summary>
	protected Vector3 m_mapMove = Vector3.zero;
	protected float m_mapScale;
	/// <summary>
	/// Each coasting frame multiplies the remaining velocity by this, so a 10-unit move decays to
	/// 6.5, then about 4.2, and coasting stops once both axes are at most 0.1.
	/// </summary>
	protected float m_friction = 0.65f;
	/// <summary>
	/// The visible window size and the full map size; GetScrollLimit combines them with the current
	/// scale.
	/// </summary>
	protected Vector2 m_mapDispSize = new Vector2(590, 376);
	protected Vector2 m_mapSize = new Vector2(1160, 1080);
	protected bool m_isCatchMapObject;
	protected GameObject m_mallObj;
	private static LayerMask RaycastMask
	{
		get
		{
			// Raycast mask combining three named layers, used when a touch begins to find whether
			// it landed on the map collider.
			return (1 << LayerMask.NameToLayer("GameUI")) 
				| (1 << LayerMask.NameToLayer("GUI3DOverlay"))
				| (1 << LayerMask.NameToLayer("NewsStudio"));
		}		
	}
	
	
	
	
	public AreaSelectState() : base()
	{
		

	}
	
	
	protected override void EnterImpl()
	{
		m_viewModel = new ViewModels.AreaSelectViewModel(facade.currentUser);
		m_viewModel.OnSelectArea += AreaSelect;
		m_viewModel.OnRequestClose += Close;
		
		m_basePanel = panels.Show<BasicPanel>("AreaSelectPanel", m_viewModel);


		if(!Def<Models.Defs.AreaDef>.Get(1).IsNewVersion)
		{
			// ▼新エリアじゃない場合はそれで処理終了（AreaSelectPanelは表示する）
			// ▼後続はすべて新エリアの場合の処理
			return;
		}

		// ▼拡張エリアマップへのパスを取得
		m_mapObj = m_basePanel.gameObject.transform.Find("Window/Panel/front/map").gameObject;
		m_mapPosition = m_mapObj.transform.localPosition;
		m_mapPositionOrigin = m_mapPosition;
		// The map starts zoomed to 0.7, inside the 0.55 to 1.5 range that pinching enforces.
		m_mapScale = 0.7f;
		m_mapObj.transform.localScale = new Vector3(m_mapScale, m_mapScale, 1);
		// Shifts the map by the current user's area logo position, then clamps it and takes the
		// clamped spot as the drag base.
		m_mapObj.transform.localPosition = new Vector3(m_mapObj.transform.localPosition.x - Models.Session.current.user.area.def.logoPosition.x,
			m_mapObj.transform.localPosition.y - Models.Session.current.user.area.def.logoPosition.y,
			m_mapObj.transform.localPosition.z);
		AjustMapPos();
		m_mapPosition = m_mapObj.transform.localPosition;

		// ▼モールのスクロールビューへのパスを取得
		m_mallObj = m_basePanel.gameObject.transform.Find("Window/Panel/front/mallList/scroll").gameObject;
	}
	
	/// <summary>
	/// Back closes this state only when ViewPanelsHide returns false.
	/// </summary>
	public override void OnBack()
	{
		if( ! ViewPanelsHide())
		{
			Close();
		}
	}
	
	protected override void Update()
	{
		// ▼新エリアじゃない場合はUpdate処理は不要
		if(!Def<Models.Defs.AreaDef>.Get(1).IsNewVersion)
		{
			return;
		}

		// ▼マップ拡張用処理
		TouchPhase touchPhase = TouchPhase.Canceled;
		Vector2 pos = Vector2.zero;
		
		if(InputManager.touchCount > 0)
		{
			touchPhase = InputManager.touches[0].phase;
			pos = InputManager.touches[0].position;
			
			// Pinch zoom applies only with exactly two touches, and only when the first touch
			// began on the map collider.
			if(InputManager.touchCount == 2 && m_isCatchMapObject)
			{
				float dist, dist1, dPower;
				Vector2 vec = InputManager.touches[0].position - InputManager.touches[1].position;
				
				dist = vec.magnitude;
				dist1 = (m_pressedPosition1 - m_pressedPosition2).magnitude;
				// Spreading the fingers 10 pixels further apart since the last frame gives a
				// dPower of -0.05, so the scale grows by 0.05. A change of 20 pixels or more in
				// one frame gives an absolute dPower of at least 0.1 and is ignored.
				dPower = -(dist - dist1) / 200;
				
				if(dPower < 0.1f && dPower > -0.1f)
				{
					m_mapScale -= dPower;
				}
				
				if(m_mapScale < 0.55f)
				{
					m_mapScale = 0.55f;
				}
				
				if(m_mapScale > 1.5f)
				{
					m_mapScale = 1.5f;
				}

				m_mapObj.transform.localScale = new Vector3(m_mapScale, m_mapScale, 1);
				
				// Storing the current pair makes the next frame compare against this frame's
				// finger distance.
				m_pressedPosition1 = InputManager.touches[0].position;
				m_pressedPosition2 = InputManager.touches[1].position;
			}
				
			if(touchPhase == TouchPhase.Began)
			{
				m_pressedPosition = pos;
				Ray ray = SingletonBehaviour<DisplayManager>.Instance.UICamera.ScreenPointToRay(pos);
				RaycastHit[] hits = Physics.RaycastAll(ray,float.MaxValue, (int)RaycastMask);
				// This flag is reset on every new touch. Only a hit on an object named "mapCol"
				// under this state's transform starts a map drag, which also disables the mall
				// list's Scroller until coasting ends.
				m_isCatchMapObject = false;
				
				foreach(var hit in hits)
				{
					if(hit.transform.IsChildOf(transform) && hit.transform.name == "mapCol")
					{
						m_isCatchMapObject = true;
						m_mapMove = m_mapObj.transform.localPosition;
						m_mallObj.GetComponent<Scroller>().enabled = false;
					}
				}
			}
			else if(touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
			{
				if(m_isCatchMapObject)
				{
					m_mapPosition = m_mapObj.transform.localPosition;
					// Turns the saved previous-frame position into the last frame's movement,
					// which becomes the coasting velocity.
					m_mapMove = m_mapObj.transform.localPosition - m_mapMove;
				}
			}
			else if(touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary)
			{
				if(m_isCatchMapObject)
				{
					// The map follows the finger at half speed from its position at the last
					// release, so a 100-pixel drag to the left moves it 50 units left.
					Vector2 delta = m_pressedPosition - pos;
					m_mapMove = m_mapObj.transform.localPosition;
					m_mapObj.transform.localPosition = new Vector3(m_mapPosition.x - delta.x/2,m_mapPosition.y - delta.y/2,0);
					// Passing false clamps the position without overwriting the drag base or
					// zeroing velocity mid-drag.
					AjustMapPos(false);
				}
			}
		}
		else
		{
			if(Mathf.Abs(m_mapMove.x) > 0.1f || Mathf.Abs(m_mapMove.y) > 0.1f)
			{
				m_mapObj.transform.localPosition = new Vector3(m_mapObj.transform.localPosition.x + m_mapMove.x,m_mapObj.transform.localPosition.y + m_mapMove.y, 0);
				m_mapPosition = m_mapObj.transform.localPosition;
				m_mapMove.x *= m_friction;
				m_mapMove.y *= m_friction;
			}
			else{
				// Once coasting has stopped, re-enables the mall Scroller a single time and halts
				// any scroll it had pending.
				if(!m_mallObj.GetComponent<Scroller>().enabled)
				{
					m_mallObj.GetComponent<Scroller>().enabled = true;
					m_mallObj.GetComponent<Scroller>().StopScroll();
				}
			}
			
			// Runs on every frame with no touch, so a zoom or coast past an edge is pulled back
			// and its velocity on that axis is zeroed.
			AjustMapPos();
		} 
	}
	
	
	
	
	private Vector2 GetScrollLimit()
	{
		// Half of how far the scaled map exceeds the window on each axis. At scale 0.7, x gives
		// (1160*0.7-590)/2 = 111 and y gives (1080*0.7-376)/2 = 190.
		return new Vector2((m_mapSize.x * m_mapScale - m_mapDispSize.x)/2,(m_mapSize.y * m_mapScale - m_mapDispSize.y)/2);
	}
	
	
	
	
	/// <summary>
	/// Checks whether the map has passed origin minus the limit when dir is negative, and origin
	/// plus the limit otherwise.
	/// </summary>
	private bool IsOutMapX(Vector2 scrollLimit, int dir)
	{
		if(dir < 0)
		{
			Vector3 mp = m_mapObj.transform.localPosition;
			if(mp.x < m_mapPositionOrigin.x - scrollLimit.x)
			{
				return true;
			}
		}
		else
		{
			if(m_mapObj.transform.localPosition.x > m_mapPositionOrigin.x + scrollLimit.x)
			{
				return true;
			}
		}
		return false;
	}
	
	
	private bool IsOutMapY(Vector2 scrollLimit, int dir)
	{
		if(dir < 0)
		{
			Vector3 mp = m_mapObj.transform.localPosition;
			if(mp.y < m_mapPositionOrigin.y - scrollLimit.y)
			{
				return true;
			}
		}
		else
		{
			if(m_mapObj.transform.localPosition.y > m_mapPositionOrigin.y + scrollLimit.y)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Clamps each axis independently to origin ± limit. With reset true, it also makes the clamped
	/// spot the new drag base and zeroes that axis's coasting velocity.
	/// </summary>
	private void AjustMapPos(bool reset = true)
	{
		Vector2 sc = GetScrollLimit();
		if(IsOutMapX(sc,-1))
		{
			m_mapObj.transform.localPosition = new Vector3(m_mapPositionOrigin.x - sc.x,
			                                               m_mapObj.transform.localPosition.y,
			                                               m_mapObj.transform.localPosition.z);
			if(reset)
			{
				m_mapPosition = m_mapObj.transform.localPosition;
				m_mapMove.x = 0;
			}
		}
		else if(IsOutMapX(sc,1))
		{
			m_mapObj.transform.localPosition = new Vector3(m_mapPositionOrigin.x + sc.x,
			                                               m_mapObj.transform.localPosition.y,
			                                               m_mapObj.transform.localPosition.z);
			if(reset)
			{
				m_mapPosition = m_mapObj.transform.localPosition;
				m_mapMove.x = 0;
			}
		}
		
		if(IsOutMapY(sc,-1))
		{
			m_mapObj.transform.localPosition = new Vector3(m_mapObj.transform.localPosition.x,
			                                               m_mapPositionOrigin.y - sc.y,
			                                               m_mapObj.transform.localPosition.z);
			if(reset)
			{
				m_mapPosition = m_mapObj.transform.localPosition;
				m_mapMove.y = 0;
			}
		}
		else if(IsOutMapY(sc,1))
		{
			m_mapObj.transform.localPosition = new Vector3(m_mapObj.transform.localPosition.x,
			                                               m_mapPositionOrigin.y + sc.y,
			                                               m_mapObj.transform.localPosition.z);
			if(reset)
			{
				m_mapPosition = m_mapObj.transform.localPosition;
				m_mapMove.y = 0;
			}
		}
	}
	
	
	private void Close()
	{
		this.Enter<InGameState>();
	}
	

	public void AreaSelect(AreaModel area)
	{
		this.Enter<ChangeAreaState>(nextState => nextState.Setup(area.def.id,null,true));
	}
}	
}
