/*
 * Visitor character states. Each state is a component driven by the visitor's state manager.
 * Entering a state sets isMovable, plays an animation and often starts a coroutine; that coroutine
 * or Update then picks the next state. A flying visitor descends under balloons onto a road near
 * the lower part of the screen or onto a coin surprise, then goes idle or enters the hit state.
 * Walking follows a road path to the target building and falls back to a warp or idle when no path
 * exists. Other states handle waving, tumbling, NPC departure, gift capsules and helping with a
 * building's trouble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using President.Networking;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// ビジター状態基底クラス
	/// </summary>
	[DestroyableState]
	public class VisitorState : State<Visitor>
	{
	}
	
	
	public class VisitorHappy : VisitorState
	{
		/// <summary>
		/// ステートに入ったら呼ばれます
		/// </summary>
		protected override void EnterImpl()
		{
			manager.isMovable = false;
			manager.animator.Play("waveHand");
			base.EnterImpl();
		} 
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			var animtorInfo = manager.animator.GetCurrentAnimatorStateInfo(0);
			// Layer 0 is polled every frame, and the visitor returns to idle only once the
			// animator reaches waveHandEnd.
			if (animtorInfo.IsName("waveHandEnd") == true)
			{
				manager.stateManager.Enter<VisitorIdle>();
			}
		}
	}


	public class VisitorFallDown : VisitorState
	{
		/// <summary>
		/// Seconds since the tumble began, passed each frame to the animator's DownTime float; the
		/// state leaves only when the animator is back in idle.
		/// </summary>
		private float downTimer;

		protected override void EnterImpl()
		{
			manager.isMovable = false;
			manager.animator.Play("tumble");
			downTimer = 0f;
			base.EnterImpl();
		}

		private void Update()
		{
			var animtorInfo = manager.animator.GetCurrentAnimatorStateInfo(0);
			downTimer += Time.deltaTime;
			manager.animator.SetFloat("DownTime", downTimer);
			if (animtorInfo.IsName("idle") == false)
			{
				return;
			}
			manager.stateManager.Enter<VisitorIdle>();
		}
	}

	
	
	public class VisitorHit : VisitorState
	{		
		/// <summary>
		/// ステートに入ったら呼ばれます
		/// </summary>
		protected override void EnterImpl()
		{
			// When the current surprise is a gold mine, the visitor is moved to a slot given by
			// SetSlot and turned toward the mine's center over two seconds.
			if(Session.current.surpriseObject != null
			   && Session.current.surpriseObject is SurpriseGoldMine) {
				var surprise = Session.current.surpriseObject as SurpriseGoldMine;
				Vector3 grid = Vector3.zero;
				surprise.SetSlot (this.manager, out grid);
				this.transform.position = grid;

				var center = surprise.GetCenterPosition ();
				var cen = new Vector2(center.x, center.y);
				var visitorPos = new Vector2(transform.position.x ,transform.position.y);
				// Vector2.Angle gives the unsigned angle between the two positions taken as
				// vectors from the origin, between 0 and 180 degrees, and that value is used as
				// the y rotation.
				var angle = Vector2.Angle (visitorPos, cen);
				iTween.RotateTo (this.manager.modelObject, iTween.Hash ("y", angle, "time", 2.0f));
			}

			manager.isMovable = false;
			manager.animator.Play("hit");
			base.EnterImpl();			
		} 

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// Only NPC visitors leave by themselves once the surprise is gone; the state check
			// stops Enter from being called again every frame after the switch.
			if(manager.model.isNpc &&
			   Session.current.surpriseObject == null &&
			   !(StateExtensions.GetCurrentState<Visitor> (manager) is VisitorNpcLeave)) {
				manager.stateManager.Enter<VisitorNpcLeave>();
			}
		}
	}	

	
	/// <summary>
	/// 飛行状態クラス
	/// </summary>
	public class VisitorFlying : VisitorState
	{
		/// <summary>
		/// Descent speed in units per second. Each tap multiplies it by 1.2, so five taps give 40 ×
		/// 1.2^5 ≈ 99.5.
		/// </summary>
		private const float INITIAL_SPEED = 40f; 

		/// <summary>
		/// Height above the landing point at which the visitor appears before descending.
		/// </summary>
		private const float DEFAULT_Y = 300f; // 高度

		private Vector3 m_targetPos;
		private float   m_speed = INITIAL_SPEED;
		private int     m_releaseBalloonCount;

		protected override void EnterImpl()
		{
			manager.animator.Play("fly");	
			StartCoroutine("Execute");
			base.EnterImpl();
			manager.isMovable = false;
		}

		/// <summary>
		/// However the state is left, the tap handler is removed, the balloons are released and the
		/// visitor is snapped onto m_targetPos and plays land.
		/// </summary>
		protected override void LeaveImpl()
		{
			manager.OnTap -= OnTap;
			StopCoroutine("Execute");
			if(manager.balloon != null) {
				manager.balloon.ReleaseAll();
			}

			manager.transform.position = m_targetPos;
			manager.animator.Play("land");	
			base.LeaveImpl();
			manager.isMovable = true;
		}

		void OnTap()
		{
			// Tapping releases at most five balloons, and the second release also switches to the
			// struggling animation.
			if(m_releaseBalloonCount >= 5) return;
			m_releaseBalloonCount++;
			manager.balloon.Release();

			m_speed *= 1.2f;
			if(m_releaseBalloonCount == 2)
			manager.animator.Play("struggling");	
		}

		private IEnumerator Execute()
		{
			// Waits for a balloon before subscribing to taps, because OnTap uses manager.balloon.
			while (manager.balloon == null)
			{
				yield return null;	
			}

			manager.OnTap += OnTap;
			// The model stays hidden while the landing spot is found and during the model's delay.
			manager.modelObject.SetActive(false);

			// A coin surprise makes the visitor land on it; otherwise a nearby road is searched
			// over several frames.
			var isSurprise = Session.current.surpriseObject != null
							&& Session.current.surprise.type == SurpriseModel.Type.COIN;
			
			if(isSurprise) {
				m_targetPos = GetTargetSurprisePosition ();
			} else {
				yield return StartCoroutine (GetTargetRoadPosition(pos => { m_targetPos = pos; }));
			}

			yield return new WaitForSeconds(manager.model.delay);

			manager.modelObject.SetActive(true);
			manager.SetActiveNameText(true);

			var trans = manager.transform;
			trans.position = m_targetPos + Vector3.up * DEFAULT_Y;
			
			
			// The step is m_speed × deltaTime; at 40 and 0.02 s that is 0.8 units, so a 300-unit
			// drop takes about 375 frames (7.5 s). The loop stops once the remaining gap is no
			// more than one step, and LeaveImpl places the visitor exactly on m_targetPos.
			var speed = m_speed * Time.deltaTime;

			while (speed < Mathf.Abs(trans.position.y - m_targetPos.y))
			{
				trans.position -= Vector3.up * speed;

				yield return null;
				speed = m_speed * Time.deltaTime;
			}

			manager.balloon.ReleaseAll();

			if(isSurprise) {
				manager.stateManager.Enter<VisitorHit> (); // サプライズにあたる
			} else {
				// On a road landing the target becomes the current building, which VisitorWalk
				// uses as its starting point.
				manager.currentBuildingModel = manager.targetBuildingModel;
				manager.stateManager.Enter<VisitorIdle>();
			}
		}


		private IEnumerator GetTargetRoadPosition(System.Action<Vector3> callback) {
			// Sample point is the horizontal center, 20% up from the bottom of the screen; for
			// example, 1080×1920 gives (540, 384).
			var screenCenter = new Vector2(Screen.width * 0.5f, Screen.height * 0.2f);
			var worldPos = GridCamera.Instance.ScreenToWorld(screenCenter);
			var gridPos = GridFacade.WorldToGrid(worldPos);

			// Roads count as candidates when they lie within 5 grid units in x and 2 in y of the
			// sampled grid point.
			List<IBuildingModel> randingPoints = new List<IBuildingModel>(40); // 40 is 拡張限界
			int count = 0;
			foreach(var road in Session.current.buildings.roads.GetAllRoads()) {
				Vector2 pos = road.pos;
				if(Mathf.Abs(pos.x-gridPos.x) < 5f) {
					if(Mathf.Abs(road.pos.y-gridPos.y) < 2f) {
						randingPoints.Add(road);
					}
				}
				count++;
				// Yields after every 100 roads, so a long road list is spread over frames; count
				// is never 0 after the increment.
				if (count != 0 && count % 100 == 0)
					yield return null;
			}

			// 見つからない時は適当に後ろで管理している道から探す
			if (randingPoints.IsNullOrEmpty()) {
				// With no nearby road, a random road from the whole list is used, then the first
				// head building if there are no roads.
				var randingRoad = Session.current.buildings.roads.GetAllRoads().Choose();
				if(randingRoad == null)
					manager.targetBuildingModel = Session.current.buildings.heads.GetAll().FirstOrDefault();
				else
					manager.targetBuildingModel = randingRoad;
			} else {
				manager.targetBuildingModel = randingPoints.Choose() as BuildingModel;
			}


			// The landing position is taken from a road path on the target when one exists,
			// otherwise from the target's grid position, otherwise from the origin.
			var stayMoveMent = CreateRandomMovement.GetRoadPath(manager.targetBuildingModel, true);
			
			var pos0 = new Vector3(0f,0f,0f);
			if (stayMoveMent == null) {
				if(manager.targetBuildingModel != null) {
					pos0 = manager.targetBuildingModel.pos.ToVector3 ();
				}
			} else {
				pos0 = stayMoveMent.GetPosition ();
			}
			callback (pos0);
		}



		private Vector3 GetTargetSurprisePosition() {
			// 金鉱掘りの特別処理
			if(Session.current.surpriseObject is SurpriseGoldMine) {
				var goldMine = Session.current.surpriseObject as SurpriseGoldMine;
				var visitor = this.GetComponent<Visitor> ();
				Vector3 slot = Vector3.zero;
				goldMine.SetSlot (visitor, out slot);
				return slot;
			} else {
				return Session.current.surpriseObject.transform.position;
			}
		}

	}


	public class VisitorWalk : VisitorState
    {
        private PathMovement m_movement;
        /// <summary>
        /// Path distance advanced per second.
        /// </summary>
        private const float RunSpeed = 68f;

        protected override void EnterImpl()
        {
            // Without a current building there is no start for a path, so the visitor warps
            // instead.
            if (manager.currentBuildingModel == null)
            {
                manager.stateManager.Enter<VisitorWarp>();
            }

            else if (manager.currentBuildingModel.buildingId == manager.targetBuildingModel.buildingId)
            {
                manager.stateManager.Enter<VisitorIdle>();
            }

            else
            {
                m_movement = CreateRandomMovement.WaytoTargetBuilding(manager.currentBuildingModel, manager.targetBuildingModel, manager.transform.position, GridLayer.BUILDING.ToVector());

                // When no path is found, the visitor warps if the target touches a road and
                // otherwise just idles.
                if (m_movement == null)
                {
                    //targetが道に接続されている時はタウンジャンプ
                    if (GridFacade.Instance.isConnectedRoad(manager.targetBuildingModel))
                    {
                        manager.stateManager.Enter<VisitorWarp>();
                    }
                    //接続されていない時は何もしない。
                    else
                    {
                        manager.stateManager.Enter<VisitorIdle>();
                    }
                }
                
                else
                {
                    //道が見つかった
                    manager.animator.Play("walk");
                    base.EnterImpl();
                }
            }
        }

        protected virtual void Update()
        {
            if (Move() == false)
            {
                manager.stateManager.Enter<VisitorIdle>();
            }
        }

        /// <summary>
        /// Advances the path by RunSpeed × deltaTime and sets the current building from the grid
        /// under the visitor. Returns false when there is no path, the path is finished, or no
        /// building is found there.
        /// </summary>
        protected bool Move()
        {
            if (m_movement == null || m_movement.isFinished == true)
            {
                return false;
            }

            Vector3 pos;
            float angle;
            m_movement.MovePosition(Time.deltaTime * RunSpeed, true, out pos, out angle);
            transform.position = pos;

            var model = manager.modelObject.transform;
            // Rotation is rebuilt from identity every frame so the tilt and the path angle don't
            // add up over frames.
            model.localRotation = Quaternion.identity;
            model.Rotate(-30f, 0f, 0f);
            model.Rotate(0f, 45f + angle, 0f);

            Vector3 grid = ((RoadWalkPath) m_movement.GetCurrentPath()).GetGrid(); 

            BuildingModel p = Session.current.buildings.GetAt(new Vector2(grid.x,grid.y));

            if (p == null)
            {
                return false;
            }

            manager.currentBuildingModel = p;

            return true;
        }
    }

    public class VisitorIdle : VisitorState
    {
        /// <summary>
        /// Grows in every Update and is not reset in EnterImpl; an NPC visitor is destroyed once it
        /// reaches 5 seconds.
        /// </summary>
        private float m_livingTimer = 0;

        protected override void EnterImpl()
        {
            manager.isMovable = true;
            manager.animator.Play("search");
            base.EnterImpl();
        }

        private void Update()
        {
            m_livingTimer += Time.deltaTime;

            //存在時間が久しいvisitorは削除する
            if (manager.model != null && manager.model.isNpc && 5f <= m_livingTimer)
            {
                FriendSocialManager.Instance.DestroyVisitor(manager.model);
            }
        }
    }

    public class VisitorNpcLeave : VisitorState
    {
        protected override void EnterImpl()
        {
            manager.isMovable = false;
            manager.animator.Play("search");
            base.EnterImpl();
            StartCoroutine(LeavUserTown());
        }

        private IEnumerator LeavUserTown()
        {
            // Departure takes 2 to 4 seconds in all: a 0.5–1.5 s wait before the goodbye message,
            // then 1.5–2.5 s before the visitor is removed.
            float sayGoodbyeTimer = Random.Range(0.5f, 1.5f);
            yield return new WaitForSeconds(sayGoodbyeTimer);

            // The third entry of the visitor's messages is shown as the goodbye only when the list
            // has at least three entries.
            int goodbyeIndex = 2;
            if (goodbyeIndex < manager.model.messages.Count)
            {
                FriendSocialManager.Instance.UpdateMessage(manager.model.id, manager.model.messages[goodbyeIndex], false);
            }

            float waitMessageTimer = Random.Range(1.5f, 2.5f);
            yield return new WaitForSeconds(waitMessageTimer);

            FriendSocialManager.Instance.DestroyVisitor(manager.model);
        }
    }

    public class VisitorWarp : VisitorState
    {
        private Vector3 m_targetPos;

        protected override void EnterImpl()
        {
            manager.isMovable = false;

            // Looks for the first cell next to the target's area that holds a road or bridge in
            // the session's own buildings.
            BuildingModel newTagetModel = manager.targetBuildingModel.GetArea().GetNeighboringPositions()
                .Select(x => Session.current.self.buildings.GetAt(x))
                .FirstOrDefault(x => x != null && (x.isRoad || x.isBridge));

            if (newTagetModel == null)
            {
                manager.stateManager.Enter<VisitorIdle>();
                return;
            }

            manager.targetBuildingModel = newTagetModel;

            IMobPath stayMoveMent = CreateRandomMovement.GetRoadPath(manager.targetBuildingModel, true);
            if (stayMoveMent == null)
            {
                manager.stateManager.Enter<VisitorIdle>();
                return;
            }

            m_targetPos = stayMoveMent.GetPosition();

            StartCoroutine(Warping());
        }

        private IEnumerator Warping()
        {
            Vector3 originalScale = manager.modelObject.transform.localScale;
            // The model is stretched thin and tall over 0.4 s, moved, then restored over 0.4 s.
            // Vector3.Lerp clamps t to 1, so an overshooting timer still ends on the exact scale.
            Vector3 toScale = new Vector3(0.1f, 2f, 0.1f);
            float timer = 0f;
            float timeLimit = 0.4f;

            while (timer < timeLimit)
            {
                timer += Time.deltaTime;
                manager.modelObject.transform.localScale = Vector3.Lerp(originalScale, toScale, timer / timeLimit);
                yield return null;
            }

            // The jump happens at the thinnest point, between the two scale tweens.
            manager.transform.position = m_targetPos;
            manager.currentBuildingModel = manager.targetBuildingModel;

            timer = 0f;
            while (timer < timeLimit)
            {
                timer += Time.deltaTime;
                manager.modelObject.transform.localScale = Vector3.Lerp(toScale, originalScale, timer / timeLimit);
                yield return null;
            }

            manager.isMovable = true;
            manager.stateManager.Enter<VisitorIdle>();
        }

    }

    public class VisitorHoldCapsule : VisitorState
    {
        /// <summary>
        /// Set only after the gift attachment has loaded, so touches before that do nothing.
        /// </summary>
        bool isTouchEnable;

        private void OnTouchCapsule()
        {

            if (!isTouchEnable)
            {
                return;
            }

            // Capsules can't be opened while viewing a friend's town.
            if (Session.current.isFriendView)
            {
                return;
            }
            
            Session.current.user.OpenCapsule(manager.model);
        }

        protected override void EnterImpl()
        {
            manager.animator.Play("gift");
            manager.isMovable = false;

            string pathKey = "MapCharacter";
            // The attachment loads through a callback, and the capsule component is added to the
            // loaded object there.
            manager.AddAttachment(pathKey, "Chara_Mob_P_Present_A_001", Visitor.GiftAttachPath, delegate(GameObject obj)
            {
                manager.capsuleObject = obj.AddComponent<VisitorCapsule>();
                isTouchEnable = true;
            });
        }

        protected override void LeaveImpl()
        {
        }
    }

    public class VisitorOpenCapsule : VisitorState
    {
        /// <summary>
        /// -1 until StartOpen stores the real ids.
        /// </summary>
        private int openerId = -1;    // あける人
        private int visitorId = -1;   // Visitor 送りびと
        private Reward m_reward;

        /// <summary>
        /// The ids and reward are stored before the coroutine starts because OpenEvent reads them.
        /// </summary>
        public void StartOpen(int openerId, int visitorId, Reward reward)
        {
            this.openerId = openerId;
            this.visitorId = visitorId;
            this.m_reward = reward;
            StartCoroutine("OpenEvent");
        }

        protected override void EnterImpl()
        {
            manager.isMovable = false;
        }

        private IEnumerator OpenEvent()
        {
            if (manager.capsuleObject != null)
            {
                // Waits for the capsule's open sequence when a capsule object exists.
                yield return manager.StartCoroutine(manager.capsuleObject.Open(m_reward));
            }

            string message = string.Empty;

            // あけた人
            if (openerId == Session.current.user.id)
            {
                // The current user opened the capsule, so the message names the sending visitor
                // and the reward.
                var vname = FriendSocialManager.Instance.GetVisitor(visitorId).model.name;
                message = string.Format(GameString.GetString(Message.Common_msg.VISITOR_CAPSULE_OPEN_BY_MYSELF), vname, m_reward.GetRewardName());                   
            }

            // 開かれた人
            else if (visitorId == Session.current.user.id)
            {
                // The current user's visitor was opened by someone else, so the message names the
                // town's owner.
                var oname = GridFacade.Instance.currentUser.name;
                message = string.Format(GameString.GetString(Message.Common_msg.VISITOR_CAPSULE_OPEN_BY_OTHER), oname, m_reward.GetRewardName());
            }

            // When the current user is neither party there is no dialog and the capsule is cleared
            // at once; otherwise clearing waits until the dialog closes.
            if (string.IsNullOrEmpty(message))
            {
                manager.ClearCapsule();
                manager.State<Visitor>().Enter<VisitorIdle>();

            }
            else
            {
                GameUI.Instance.ShowAlertDialog(message, () =>
                {
                    manager.ClearCapsule();
                    manager.State<Visitor>().Enter<VisitorIdle>();

                });
            }



        }

        protected override void LeaveImpl()
        {
        }
    }
	
    // お手伝い状態
	public class VisitorHelpPanic : VisitorWalk
	{
		public enum MOVING_STATE {
			MOVING,
			STOP
		}
		
		/// <summary>
		/// Seconds between support requests while the target's happening has hp left.
		/// </summary>
		private float m_interval = 3f;
		private GameObject m_EffectPrefab;
		private readonly string TAP_EFFECT_PATH = "VisitorEffects/Prefab/Building_Cure";

		/// <summary>
		/// MOVING until Move fails, then STOP, where the visitor stands searching while HelpPanic
		/// keeps helping.
		/// </summary>
		MOVING_STATE m_state;
		
		protected void RescurePanicBuilding() {
			// Sends the star reward from the building, spawns the cure effect shifted 1000 units
			// along -z from the building, and plays the help sound.
			if(manager.targetBuildingModel.hasHappening) {
				var building = GridFacade.Instance.Retrieve(manager.targetBuildingModel);

				var happening = manager.targetBuildingModel.happening;

				happening.friendrewards.baseReward.RequestStar(building.transform, Vector3.zero);

				GameObject.Instantiate(this.m_EffectPrefab, building.transform.position - Vector3.forward * 1000f, Quaternion.identity);
				Singleton<SoundManager>.Instance.PlaySE("115_e_friend_help", -1.0f);
			}

		}

		protected override void EnterImpl() {
			manager.isMovable = true;
			m_state = MOVING_STATE.MOVING;
			m_EffectPrefab = Resources.Load (TAP_EFFECT_PATH) as GameObject;
			// The coroutine starts before VisitorWalk.EnterImpl builds the path, and that call can
			// still hand off to warp or idle.
			StartCoroutine("HelpPanic");			
			base.EnterImpl();
		}
		
		private IEnumerator HelpPanic() {
			// Runs until the happening is gone or its hp reaches 0; a locked happening is skipped
			// for that round but the interval still passes.
			while(manager.targetBuildingModel.hasHappening &&
			      manager.targetBuildingModel.happening.hp > 0) {
				// ロックされてない時だけサポートバリに送る
				if(manager.targetBuildingModel.happening.IsLocked() == false) {
					Session.current.user.SupportHappening(manager.targetBuildingModel, 1);			
					this.RescurePanicBuilding();
				}
				yield return new WaitForSeconds(m_interval);
			}
			manager.State<Visitor>().Enter<VisitorIdle>();
		}
		
		/// <summary>
		/// Unlike VisitorWalk, a failed Move doesn't go idle; leaving is left to HelpPanic.
		/// </summary>
		protected override void Update()
		{
			switch (m_state)
			{
				case MOVING_STATE.MOVING:
					if (Move() == false)
					{
						manager.animator.Play("search");	
						m_state = MOVING_STATE.STOP;
					}
					break;

				case MOVING_STATE.STOP:
					break;
			}
		}
	}
}
