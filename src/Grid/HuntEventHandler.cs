/*
 * Plays the on-map animation for hunting events. Setup subscribes to a HuntingModel, loads the
 * character prefab and creates a mob. Each model event then starts a coroutine that pans and zooms
 * the camera, pops the character in, may run it along a path, shrinks it away and returns the grid
 * to normal mode. The isMoving flag makes these sequences play one after another, and APPEAR and
 * DISAPPEAR are passed on to OnEvent listeners.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using President.Models;
using President.Models.Defs;
using President.Tweening;
using President;

namespace President.Grid
{
	public class HuntEventHandler : SingletonBehaviour<HuntEventHandler>
	{
		public enum EventType
		{
			NONE,
			APPEAR,
			DISAPPEAR
		}

		public class Event
		{
			public Event(EventType eventType, object parameter=null)
			{
				type = eventType;
				param = parameter;
			}
			
			public EventType type { get; private set; }
			public object param { get; private set; }
		}
		
		/// <summary>
		/// Raised with APPEAR once the character has scaled in and with DISAPPEAR once it is
		/// hidden; neither event carries a parameter.
		/// </summary>
		public event Action<Event> OnEvent;

		
		HuntingModel hunt = null;
		AssetRequester m_assetRequester = null;
		Mob m_mob;
		GameObject m_character;
		
		/// <summary>
		/// Set for the whole of MoveMob or MoveMobForVisitor. Every sequence, Catch included, waits
		/// until it is clear, so hunt events that overlap play in turn.
		/// </summary>
		bool isMoving = false;
		/// <summary>
		/// Offset from the grid position of the start cell to the mob's world position, captured in
		/// AppearCat. MoveCat uses it to keep the camera at the same relative spot while the mob
		/// runs.
		/// </summary>
		Vector3 m_cameraOffset;
		
		
		Mob mob {
			get { return m_mob; }
		}

		GridCamera gridCamera {
			get { return SingletonBehaviour<GridCamera>.Instance; }
		}
		
		
		/// <summary>
		/// A null model leaves everything untouched. The mob is created only on the first Setup and
		/// reused after that.
		/// </summary>
		public void Setup(HuntingModel hunting)
		{
			hunt = hunting;
			if (hunt != null) {
				hunt.OnEvent += HandleOnEvent;
				LoadAsset();
				
				if (!m_mob) {
					m_mob = MobController.Instance.CreateMobForHunt();
				}
			}
		}
		
		/// <summary>
		/// Releases the model subscription, the asset request and the instantiated character, each
		/// only if present; the mob created in Setup is kept.
		/// </summary>
		public void Discard()
		{
			if (hunt != null) {
				hunt.OnEvent -= HandleOnEvent;
				hunt = null;
			}
			
			if (m_assetRequester != null) {
				m_assetRequester.Dispose();
				m_assetRequester = null;
			}
			
			if (m_character) {
				GameObject.Destroy(m_character);
				m_character = null;
			}
		}
		
		/// <summary>
		/// Compares the session's self and user; when they differ, the visitor sequence is used.
		/// </summary>
		bool isSelfCity {
			get { return Session.current.self.IsSameUser(Session.current.user); }
		}
		
		
		void LoadAsset ()
		{
			var def = Def<MobDef>.Get (53);
			var asset = AssetLocation.PrefabBundle ("MapCharacter", def.fileName);
			// The requester and its load callback are created once; later calls only change the
			// requested asset.
			if (m_assetRequester == null) {
				m_assetRequester = new AssetRequester (0);
				m_assetRequester.OnUpdateHolder += (AssetHolder holder) => {
					if(holder.asset == null) {
						return;
					}
					// Skips instantiation if this component was destroyed before the asset
					// arrived.
					if (!this || !gameObject) {
						return;
					}
					
					var g = (GameObject)GameObject.Instantiate (holder.asset);
					// Kept inactive until AppearCat shows it; every sequence waits for m_character
					// before starting.
					g.SetActive (false);
					m_character = g;
				};
			}
			
			m_assetRequester.asset = asset;
		}
		
		
		void HandleOnEvent (HuntingModel.Event evt)
		{
			if (evt.type == HuntingModel.EventType.ACTIVATE) {
				
				if (isSelfCity) {
					var param = evt.param as HuntingModel.MoveParam;
					StartCoroutine(MoveMob(param));
				}
				
			} else if (evt.type == HuntingModel.EventType.CHANGE_BUILDING) {
				var param = evt.param as HuntingModel.MoveParam;
				// A destination of nullPosition takes the Catch sequence instead of a move.
				if (param.toX == HuntingModel.MoveParam.nullPosition) {
					
					StartCoroutine(Catch(param));
					
				} else {
				
					if (isSelfCity) {
						StartCoroutine(MoveMob(param));
					} else {
						StartCoroutine(MoveMobForVisitor(param));
					}
				}
			} else if (evt.type == HuntingModel.EventType.CAPTURE_TARGET) {
			}
		}
		
		
		IEnumerator Catch(HuntingModel.MoveParam param)
		{
			// Catch also waits for the mob's character, but it never sets isMoving itself.
			while(!m_character || isMoving || !mob.charactor) {
				yield return null;
			}

			SingletonBehaviour<GridFacade>.Instance.StartEventPanelEffect();
			
			float prevZoom = gridCamera.zoomValue;
			// The 0.4 s pan and the zoom to 190 run together; prevZoom is restored after the
			// appearance.
			MoveToStart(param, 0.4f);
			
			gridCamera.ZoomTo(190, 0.4f, Methods.linear);
			
			yield return new WaitForSeconds (0.1f);
			
			yield return StartCoroutine (AppearCat (param));
			
			gridCamera.ZoomTo(prevZoom, 0.2f, Methods.linear);
			
			yield return new WaitForSeconds (1.6f);
			
			SingletonBehaviour<GridFacade>.Instance.StartNormal();
			
			// The shrink starts without being awaited and after StartNormal, so the grid is
			// already in normal mode while the character fades out.
			StartCoroutine( DisappearCat(param, true) );
			
			yield return new WaitForSeconds (0.1f);
		}
		
		
		IEnumerator MoveMob (HuntingModel.MoveParam param)
		{
			while(!m_character || isMoving) {
				yield return null;
			}
			
			isMoving = true;

			SingletonBehaviour<GridFacade>.Instance.StartEventPanelEffect();
			
			// With no origin, a road picked by UnityUtils.Choose becomes the start, falling back
			// to the first head building. That cell is written back into param so that
			// MoveToStart, AppearCat and MoveCat all use it.
			if (param.fromX == HuntingModel.MoveParam.nullPosition
			    && param.fromY == HuntingModel.MoveParam.nullPosition) {
				var start = UnityUtils.Choose(SingletonBehaviour<GridFacade>.Instance.session.buildings.roads.GetAllRoads());
				if (start == null) {
					start = SingletonBehaviour<GridFacade>.Instance.session.buildings.GetHead().FirstOrDefault();
				}
				param.fromX = start.x;
				param.fromY = start.y;
			}
			
			
			SingletonBehaviour<GridFacade>.Instance.StartEventPanelEffect();
			
			float prevZoom = gridCamera.zoomValue;
			MoveToStart(param, 0.4f);
			
			gridCamera.ZoomTo(190, 0.4f, Methods.linear);
			
			yield return new WaitForSeconds (0.1f);

			yield return StartCoroutine (AppearCat (param));

			yield return new WaitForSeconds (0.3f);

			yield return StartCoroutine (MoveCat (param));
			
			yield return StartCoroutine (DisappearCat (param));
			
			gridCamera.ZoomTo(prevZoom, 0.2f, Methods.linear);
			
			yield return new WaitForSeconds (0.2f);
			
			SingletonBehaviour<GridFacade>.Instance.StartNormal();
			
			isMoving = false;
		}
		
		
		/// <summary>
		/// Visitors see only the appearance at the start cell; no path is run, and the
		/// disappearance starts without being awaited.
		/// </summary>
		IEnumerator MoveMobForVisitor(HuntingModel.MoveParam param)
		{
			while(!m_character || isMoving) {
				yield return null;
			}

			isMoving = true;
			
			SingletonBehaviour<GridFacade>.Instance.StartEventPanelEffect();
			
			float prevZoom = gridCamera.zoomValue;
			MoveToStart(param, 0.4f);
			
			gridCamera.ZoomTo(190, 0.4f, Methods.linear);
			
			yield return new WaitForSeconds (0.1f);

			yield return StartCoroutine (AppearCat (param));

			yield return new WaitForSeconds (0.3f);

			StartCoroutine (DisappearCat (param));
			
			yield return new WaitForSeconds (0.2f);
			
			gridCamera.ZoomTo(prevZoom, 0.2f, Methods.linear);
			
			yield return new WaitForSeconds (0.2f);
			
			SingletonBehaviour<GridFacade>.Instance.StartNormal();
			
			isMoving = false;
		}
		
		
		void MoveToStart(HuntingModel.MoveParam param, float duration)
		{	
			Vector2 pos = new Vector2 (param.fromX, param.fromY);
			// Same fallback as in MoveMob. Because MoveMob fills param first, this branch is
			// reached only from Catch and MoveMobForVisitor, and here the chosen cell is not
			// stored in param.
			if (param.fromX == HuntingModel.MoveParam.nullPosition
				&& param.fromY == HuntingModel.MoveParam.nullPosition) {
				var start = UnityUtils.Choose(SingletonBehaviour<GridFacade>.Instance.session.buildings.roads.GetAllRoads());
				if (start == null) {
					start = SingletonBehaviour<GridFacade>.Instance.session.buildings.GetHead().FirstOrDefault();
				}
				pos.x = start.x;
				pos.y = start.y;
			}
			
			SingletonBehaviour<GridCamera>.Instance.MoveToGrid(pos, duration, Methods.easeOutQuad);
		}

		IEnumerator AppearCat (HuntingModel.MoveParam param)
		{
			var def = Def<MobDef>.Get (53);
			m_character.SetActive(true);
			
			Vector2 toPos = new Vector2(param.toX, param.toY);
			// With no destination, the path runs from the start cell back to itself.
			if (param.toX == HuntingModel.MoveParam.nullPosition) {
				toPos.x = param.fromX;
				toPos.y = param.fromY;
			}
			
			mob.InitMobForHunt (m_character, def, new Vector2(param.fromX, param.fromY), toPos);

			Vector3 pos;
			float angle;
			// The position at the start of the path places the mob there, and speed 0 holds it
			// still while it scales in.
			mob.movement.MovePosition(0.0f, true, out pos, out angle);
			mob.transform.localPosition = pos;
			mob.speed = 0;
			mob.Roate (180);
			
			m_cameraOffset = mob.transform.position - GridFacade.GridToWorld(new Vector3(param.fromX, param.fromY, 0));
			
			m_character.transform.localScale = Vector3.zero;
			mob.anime.Play("idle2");
			// Scale overshoots and then settles. With def.scale 100 it grows from 0.1 to 6 in 0.3
			// s, then eases down to 3 in another 0.3 s.
			var tweening = this.Tween(0.1f, def.scale/100f*6, 0.3f, (float x)=>{
				m_character.transform.localScale = Vector3.one * x;
			}, Methods.easeOutQuad);
			
			yield return tweening.instruction;
			
			tweening = this.Tween(def.scale/100f*6, def.scale/100f*3, 0.3f, (float x)=>{
				m_character.transform.localScale = Vector3.one * x;
			}, Methods.easeInQuad);
			
			yield return tweening.instruction;
			
			OnEvent.SafeInvoke(new Event(EventType.APPEAR));
		}

		IEnumerator MoveCat (HuntingModel.MoveParam param)
		{
			Vector3 pos;
			float angle;
			// The angle at the start of the path sets the running mob's facing, and speed 300 sets
			// it moving.
			mob.movement.MovePosition(0.0f, true, out pos, out angle);
			mob.speed = 300;
			mob.Roate (angle);
			mob.anime.Play("run");
			
			SingletonBehaviour<GridCamera>.Instance.MoveTo(mob.transform.position + m_cameraOffset);
			
			int distance = Mathf.Abs (param.toY - param.fromY) + Mathf.Abs (param.toX - param.fromX);
			float t = distance/(mob.speed/50.0f);
			
			
			var pm = mob.movement as PathMovement;
			// The loop moves the camera after the mob every frame until the PathMovement reports
			// finished.
			while (!pm.isFinished) {
				SingletonBehaviour<GridCamera>.Instance.MoveTo(mob.transform.position + m_cameraOffset);
				yield return null;
				t-=Time.deltaTime;
			}
		}
		
		IEnumerator DisappearCat(HuntingModel.MoveParam param, bool finish=false)
		{
			var def = Def<MobDef>.Get (53);
			// Shrinks from the settled size, def.scale × 3 / 100, down to 0.1 over 0.6 s.
			var tweening = this.Tween(def.scale/100f*3, 0.1f, 0.6f, (float x)=>{
				m_character.transform.localScale = Vector3.one * x;
			}, Methods.easeOutQuad);

			// In the player's own city, except at the end of a catch, the mob turns to 315 and
			// slides to the destination cell during the shrink.
			if (isSelfCity && !finish) {
				mob.Roate (315);
				Vector3 pos = mob.transform.localPosition;
				Vector3 to = GridFacade.GridToWorld (new Vector3 (param.toX, param.toY, 0)) ;
				var move = this.Tween01 (0.6f, (float x) => {
					mob.transform.localPosition = Vector3.Lerp (pos, to, x);
				}, Methods.easeOutQuad);
			}
			
			yield return tweening.instruction;
			// The character is hidden only after the shrink completes, and DISAPPEAR is raised
			// after that.
			m_character.SetActive(false);
			OnEvent.SafeInvoke(new Event(EventType.DISAPPEAR));
			yield return null;
		}
	}
	
	
}
