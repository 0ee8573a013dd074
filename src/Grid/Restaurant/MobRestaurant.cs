/*
 * Runs one customer character for a restaurant or spa event, from loading its model to removing
 * it. MobRestaurant loads the character bundle under a "mob" container, and each frame its Update
 * passes a wall-clock delta to the current RestaurantMobState. Each state calls Move, which asks
 * RestaurantMobMovement for a position along a two-point path and switches state once the returned
 * progress reaches 1. States share building models (sheets and the register) through their
 * isReserved, isServed, reserved-position and OnEvent members, and they share the message view
 * model bound to the speech prefab. Initialize must run first, because movement and message are
 * created there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using President.Models;
using President.Binders;
using President.Tweening;
using President.ViewModels;

namespace President.Grid.Restaurant {
	/**
	 * レストラン用お客さん
	 */
	public class MobRestaurant : MonoBehaviour {

		/**
		 * 入り口の位置
		 */
		private Vector2 m_entry;

		/**
		 * お客さんのメッセージプレハブ
		 */
		[SerializeField]
		private GameObject m_messagePrefab;

		/**
		 * お客さんのメッセージ
		 */
		public MobRestaurantMessageViewModel message;

		/**
		 * 移動管理クラス
		 */
		public RestaurantMobMovement movement;

		/**
		 * ファイル名をとる
		 */
		public string orgFilename {
			get {
				return m_filename;
			}
		}

		/**
		 * お客さんのオブジェクト
		 */
		private GameObject m_mob;

		/**
		 * お客さんが使ってるassets
		 */
		private List<AssetRequester> m_assets = new List<AssetRequester>();

		/**
		 * 使用しているassetのファイル名
		 */
		private string m_filename;

		/**
		 * お客さんのキャラクターオブジェクト
		 */
		private GameObject m_chara;

		/**
		 * 危害を加えた対象
		 */
		private BattleTargetModel m_served;

		/**
		 * 前回の更新時刻
		 */
		private DateTime m_lastTime;

		/**
		 * 顧客のサイズを取得
		 */
		public int charaScale
		{
			get {
				// The value is a percentage: FadeIn and FadeOut divide it by 100 before using it
				// as a uniform scale.
				return Session.current.self.area.def.mobScale;
			}
		}

		/**
		 * 提供したTargetModelを返す
		 */
		public BattleTargetModel GetServedTargetModel()
		{
			return m_served;
		}

		/**
		 * 料理を提供する
		 */
		public bool CheckIn (BuildingModel sheet) {
			// CheckIn returns false when there is no event or no target has hp left, and
			// WaitingMobState then moves to NoCatMobState.
			var restaurant = Session.current.restaurantEvent;
			if (restaurant == null) {
				return false;
			}

			// HPが残っている対象を取得
			var enemies = restaurant.targets.Where ((t) => t.hp > 0).ToList();
			if (enemies.Count <= 0) {
				return false;
			}
			var target = UnityUtils.Choose(enemies);
			
			// ダメージを与える
			var power = restaurant.power;
			// The clamp keeps hp within 0..maxHp, so hp 5 hit by power 8 becomes 0, not -3.
			target.hp = Mathf.Clamp(target.hp - power, 0, target.maxHp); // ダメージを与える
			m_served = target;

			// Emitted before the coroutine starts, with this customer as the payload; it is
			// skipped when the user has no register building.
			var register = GetRegister();
			if (register != null) {
				register.Emit(BuildingModel.EventType.RESTAURANT_CHECKOUT, this);
			}

			// The damage is already applied to the model above; the coroutine only hands the sheet
			// to the matching battle Mob later.
			StartCoroutine(CheckInProcess(target, sheet, power));
			
			return true;
		}

		public IEnumerator CheckInProcess(BattleTargetModel target, BuildingModel sheet, int damage)
		{
			Mob targetMob = null;
			// Polls once a second until MobController lists a mob whose battle id equals the
			// target id, then queues the sheet as a task on it and marks it dirty. If no such mob
			// ever appears, the loop keeps waiting for as long as this component runs.
			while ((targetMob = MobController.I.mobs.FirstOrDefault((m)=>
			{
				return m.battle != null && m.battle.id == target.id;
			})) == null)
			{
				yield return new WaitForSeconds(1);
			}
			targetMob.battle.tasks.Enqueue(sheet);
			targetMob.battle.SetDirty();
		}
		/***********************************/
		/* アニメーション処理 */
		/***********************************/

		/**
		 * アニメーター
		 */
		private Animator anime { get; set; }

		/**
		 * 再生名をとる
		 */
		private string m_playingAnimationName;

		/**
		 * 再生
		 */
		public void Play(string clipname) {
			// The name is stored even when no Animator exists yet, so that the load callbacks in
			// Initialize and ChangeAsset can replay it on the new model.
			m_playingAnimationName = clipname;
			if (anime != null) {
				anime.Play(clipname);
			}
		}

		/**
		 * フェードイン
		 */
		public void FadeIn() {
			this.Tween01(0.5f, (value) => {
				// Scale is charaScale/100 times the tween value, clamped between 0.01 and
				// charaScale/100, so the model is never set to zero size; with charaScale 80 and
				// value 0.5 the scale is 0.4.
				var scale = charaScale / 100f * value;
				m_chara.transform.localScale = Vector3.one * Mathf.Clamp(scale, 0.01f, charaScale / 100f);
			});
		}

		/**
		 * フェードアウト
		 */
		public void FadeOut(float time, float delay) {
			this.Tween01(time + delay, (value) => {
				// The tween value is rescaled to the seconds elapsed past the delay, floored at 0,
				// and that amount is removed from the full scale. With ExitMobState's call (time
				// 0.5, delay 0), value 1 gives 0.5, so the scale is charaScale/100 × 0.5 below
				// full.
				value = Mathf.Max(0f, value * (time + delay) - delay);
				var scale = charaScale / 100f * value;
				m_chara.transform.localScale = Vector3.one * Mathf.Clamp(charaScale / 100f - scale, 0.0001f, charaScale / 100f);
			});
		}
		
		/**
		 * アセットを変更
		 */
		public void ChangeAsset(string filename) {
			
			// Current requesters are disposed before the new load starts; the callback then swaps
			// the model in place.
			foreach (var asset in m_assets) {
				asset.Dispose();
			}
			m_assets.Clear();
			
			var req = new AssetRequester(0);
			req.OnUpdateHolder += (AssetHolder holder) => {
				if (holder.asset == null) {
					// A bundle without an asset removes the whole customer, not just the model
					// swap.
					Destroy(0f);
					return;
				}
				
				// 既に破棄されてたら諦める
				if (this == false || this.gameObject == false) {
					return;
				}
				
				// The requester is kept only after a successful load, so Destroy and the next
				// ChangeAsset dispose only what is in use.
				m_assets.Add(req);
				var obj = (GameObject)Instantiate(holder.asset);
				obj.transform.parent = m_mob.transform;
				obj.transform.localPosition = Vector3.zero;
				// Scale and rotation are copied from the old model before it is destroyed, so the
				// fade state and facing survive the swap.
				obj.transform.localScale = m_chara.transform.localScale;
				obj.transform.localRotation = m_chara.transform.localRotation;
				if (m_chara != null) {
					GameObject.Destroy(m_chara);
				}
				m_chara = obj;
				// Here the Animator is searched in children; Initialize only looks on the root
				// object.
				anime = obj.GetComponentInChildren<Animator>();
				if (m_playingAnimationName != null) {
					if (anime != null && anime) {
						anime.Play(m_playingAnimationName);
					}
				}
			};
			var loc = AssetLocation.MapCharacterBundle("MapCharacter", filename);
			req.asset = loc;
		}

		/**
		 * 初期化
		 */
		public bool Initialize(string filename, Vector2 entryPoint, Vector3 offset, RestaurantEventModel.RestaurantType type) {

			// The filename is kept so that the spa states can return to the original model after
			// the head-only swap.
			m_filename = filename;
			m_entry = entryPoint;
			message = new MobRestaurantMessageViewModel();
			
			movement = new RestaurantMobMovement();
			// The path starts at the entry and heads one grid cell up; see
			// RestaurantMobMovement.Initialize.
			movement.Initialize(entryPoint, offset);
			var req = new AssetRequester(0);
			req.OnUpdateHolder += (AssetHolder holder) => {
				if (holder.asset == null) {
					Destroy(0f);
					return;
				}
				
				// 既に破棄されてたら諦める
				if (this == false || this.gameObject == false) {
					return;
				}
				
				m_assets.Add(req);
				// The container carries the world position and the message prefab, while the
				// character child carries only the local rotation that Roate sets.
				var mob = new GameObject("mob");
				mob.transform.parent = this.transform;

				var obj = (GameObject)UnityEngine.Object.Instantiate(holder.asset);
				obj.transform.parent = mob.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;

				m_mob = mob;
				m_chara = obj;
				anime = obj.GetComponent<Animator>();

				// 位置にボタンを設定する
				var posbtn = UnityUtils.Instantiate(m_messagePrefab);
				posbtn.transform.parent = mob.transform;
				// Puts the message far along negative local z from the character, at the
				// container's origin.
				posbtn.transform.localPosition = new Vector3(0f, 0f, -8000f);
				posbtn.transform.localScale = Vector3.one;
				posbtn.GetComponent<BindingContext>().SetViewModel(message);

				// 登場風景
				if (type == RestaurantEventModel.RestaurantType.RESTAURANT) {
					this.State().Enter<EntryMobState>();
				}
				else if (type == RestaurantEventModel.RestaurantType.SPA) {
					this.State().Enter<EntrySpaMobState>();
				}
				
				
				// A delta of 0 places the container at the current path position at once, without
				// advancing along it.
				Move(0f);
			};

			var loc = AssetLocation.MapCharacterBundle("MapCharacter", filename);
			req.asset = loc;
			// Returns true before loading finishes; a failed load shows up later as the Destroy
			// call in the callback.
			return true;
		}

		/**
		 * 更新
		 */
		protected void Update() {
			// Frames are ignored until the load callback has entered a RestaurantMobState.
			var state = this.GetCurrentState() as RestaurantMobState;
			if (state == null) {
				return;
			}

			var now = DateTime.Now;
			// On the first frame the delta is 0, because m_lastTime still holds the default
			// DateTime.
			if (m_lastTime.Ticks == 0) {
				m_lastTime = now;
			}
			var delta = (float)(now - m_lastTime).TotalSeconds;
			m_lastTime = now;
			// A negative delta from the system clock moving back is skipped rather than moving the
			// mob backwards.
			if (delta < 0f) {
				return;
			}
			// The step is capped at 3 seconds, so after a 10 second stall the state sees a delta
			// of only 3.
			state.Move((delta < 3f) ? delta : 3f);
		}

		/**
		 * 移動
		 */
		public float Move(float delta) {
			Vector3 position;
			float angle;
			// Progress advances even while m_mob does not exist yet, so a slow load does not hold
			// the path back.
			var progress = movement.MovePosition(delta, out position, out angle);
			if (m_mob == false) {
				return progress;
			}
			Roate(angle);
			m_mob.transform.position = position;
			return progress;
		}

		/**
		 * 回転
		 */
		public void Roate(float angle) {
			// The model is reset first, then tilted -30 degrees on x, then yawed by 45 + angle.
			// Rotate works in local space, so this order fixes the final pose; for example, angle
			// 180 gives a yaw of 225.
			m_chara.transform.localRotation = Quaternion.identity;
			m_chara.transform.Rotate(-30f, 0, 0);
			m_chara.transform.Rotate(0, 45f + angle, 0);
		}

		/**
		 * 破棄
		 */
		public void Destroy(float delay = 0) {
			
			// 既に破棄されてたら諦める
			if (this == false || this.gameObject == false) {
				// ExitMobState calls this every frame once progress reaches 1; after Unity has
				// destroyed the object, these checks end the call early.
				return;
			}
			
			foreach (var asset in m_assets) {
				asset.Dispose();
			}
			GameObject.Destroy(gameObject, delay);
		}

		/**
		 * 入り口をとる
		 */
		public Vector2 GetEntryPoint() {
			return m_entry;
		}

		/**
		 * 空きシートをとる
		 */
		public BuildingModel GetEmptySheet() {
			// Returns a random sheet that is unreserved, available and not dirty, or null when
			// none exists. The caller marks the sheet reserved itself.
			var user = Session.current.user;
			var sheets = Session.current.buildings.passiveSkillTypes[user]
				.Get(PassiveSkillType.RESTAURANT_SHEET).Where((b)=> !b.isReserved && b.available && !b.isDirty).ToList();
			return sheets.Count == 0 ? null : UnityUtils.Choose(sheets);
		}

		/**
		 * レジ係を探す
		 */
		public BuildingModel GetRegister() {
			var user = Session.current.user;
			// Returns the user's first register building, or null when there is none.
			var sheets = Session.current.buildings.passiveSkillTypes[user]
				.Get(PassiveSkillType.RESTAURANT_REGISTER).FirstOrDefault();
			return sheets;
		}
	};

	/**
	 * お客さんのビューモデル
	 */
	public class MobRestaurantMessageViewModel : ViewModel {
		/// <summary>
		/// The bound message prefab reads these flags. Callers set them and then call SetDirty, in
		/// that order, so the binding refreshes.
		/// </summary>
		public bool isNoSheet {
			get;
			set;
		}

		public bool isNoCat {
			get;
			set;
		}

		public bool isNoSpa {
			get;
			set;
		}

		public int gladCount {
			get;
			set;
		}
		
		public int smogCount {
			get;
			set;
		}

		public Command OnTap;
		/// <summary>
		/// True only while WaitingBathMobState has set OnTap; its Leave clears it.
		/// </summary>
		public bool hasTapEvent {
			get {
				return OnTap != null;
			}
		}
	}

	/**
	 * レストラン用移動管理クラス
	 */
	public class RestaurantMobMovement {
		
		/// <summary>
		/// m_currentPath indexes the point being walked to, and m_curpos is the distance covered on
		/// the current segment, in grid units. Offset comes from Initialize and is always applied;
		/// m_offset is replaced by every ResetTarget.
		/// </summary>
		private int m_currentPath;
		private float m_curpos;
		private List<BasePath> m_paths = new List<BasePath>();
		private Vector3 m_offset = Vector3.zero;
		
		private float Length { get; set; }
		private Vector3 FromPos { get; set; }
		private Vector3 ToPos { get; set; }
		private float Angle { get; set; }
		private Vector3 Offset { get; set; }
		
		/**
		 * 初期化
		 */
		public bool Initialize(Vector2 entry, Vector3 offset) {
			Offset = offset;
			// With two points and Length still 0, MoveNext sets up the segment from entry to entry
			// plus (0,1), with m_curpos at 0.
			m_paths.Add(new BasePath(entry));
			m_paths.Add(new BasePath(entry + new Vector2(0f, 1f)));
			MoveNext();
			return true;
		}
		
		/**
		 * 座標の移動
		 */
		public float MovePosition(float value, out Vector3 position, out float angle) {
			// Any overshoot is carried into the next segment by MoveNext. On the last point the
			// position is pinned at Length, so the returned progress stays exactly 1 from then on;
			// for example, Length 2 and m_curpos 1.5 return 0.75.
			m_curpos += value;
			if (m_curpos > Length) {
				MoveNext();
			}
			position = Vector3.Lerp(FromPos, ToPos, m_curpos / Length) + Offset + m_offset;
			angle = Angle;
			return m_curpos / Length;
		}

		/**
		 * 移動先再設定
		 */
		public void ResetTarget(Vector2 target) {
			ResetTarget(target, Vector3.zero);
		}
		
		/**
		 * 移動先再設定
		 */
		public void ResetTarget(Vector2 target, Vector3 offset) {
			// The new path starts where the mob stands now, converted to grid coordinates and
			// without offsets. The one-argument overload clears m_offset, which undoes the -300 z
			// hide used by the bath states.
			var position = Vector3.Lerp(FromPos, ToPos, m_curpos / Length);
			position = GridFacade.WorldToGrid(position);
			m_paths.Clear();
			m_paths.Add(new BasePath((Vector2)position));
			m_paths.Add(new BasePath(target));
			m_curpos = 0f;
			m_currentPath = 0;
			m_offset = offset;
			MoveNext();
		}
		
		// 次へ
		private void MoveNext() {
			// Called after m_currentPath is reset to 0, this yields m_curpos 0 and the first
			// segment of the new path.
			m_curpos = Mathf.Clamp(m_curpos - Length, 0f, Length);
			m_currentPath++;
			if (m_currentPath >= m_paths.Count) {
				m_currentPath = m_paths.Count - 1;
				m_curpos = Length;
			}
			
			var from = m_paths[Mathf.Max(0, m_currentPath - 1)];
			var to = m_paths[m_currentPath];
			Angle = to.GetAngle(from);
			FromPos = from.GetPosition();
			ToPos = to.GetPosition();
			var diff = to.GetGrid() - from.GetGrid();
			// Segment length is the grid distance with a floor of 1, so progress never divides by
			// zero; a (3,4) step gives 5, and a 0.5 step gives 1.
			Length = Mathf.Max(1f, diff.magnitude);
		}
	}

	/**
	 * 顧客ステート
	 */
	[DestroyableStateAttribute]
	public abstract class RestaurantMobState : State<MobRestaurant> {
		/// <summary>
		/// manager is the MobRestaurant that owns this state.
		/// </summary>
		public MobRestaurant mob {
			get {
				return manager;
			}
		}
		/// <summary>
		/// The base state only moves along the path; the subclasses below add the timers and the
		/// state changes.
		/// </summary>
		public virtual void Move(float delta) {
			mob.Move(delta);
		}
	};

	/**
	 * 入店
	 */
	public class EntryMobState : RestaurantMobState {
		public override void Enter() {
			mob.Play("walk");
			mob.FadeIn();
		}
		
		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				// Restaurant flow: entry, then sheet, then waiting, then served, then emote, then
				// standing up, then exit. The no-sheet and no-target branches lead to the exit as
				// well.
				this.Enter<MoveToSheetMobState>();
			}
		}
	}
	
	/**
	 * 空席に移動中
	 */
	public class MoveToSheetMobState : RestaurantMobState {
		private BuildingModel m_sheet;

		public override void Enter() {
			mob.Play("walk");
			m_sheet = mob.GetEmptySheet();
			if (m_sheet == null) {
				this.Enter<NoSheetMobState>();
				return;
			}
			mob.movement.ResetTarget(m_sheet.pos);
			// The sheet is reserved before the mob arrives, so GetEmptySheet does not give it to
			// another customer. Any building event moves the target to the sheet's current
			// position; Leave removes the handler.
			m_sheet.isReserved = true;
			m_sheet.OnEvent += OnEvent;
		}

		public override void Leave() {
			if (m_sheet != null) {
				m_sheet.OnEvent -= OnEvent;
			}
		}

		public void OnEvent(BuildingModel.Event ev) {
			mob.movement.ResetTarget(m_sheet.pos);
		}

		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<WaitingMobState>((s) => {
					s.Initialize(m_sheet);
				});
			}
		}
	}
	
	/**
	 * 空席がない
	 */
	public class NoSheetMobState : RestaurantMobState {
		private float m_current;

		public override void Enter() {
			mob.Play("thinking");
			// isNoSheet stays true until ExitMobState clears it.
			mob.message.isNoSheet = true;
			mob.message.SetDirty();
		}
		
		public override void Move(float delta) {
			mob.Move(delta);
			mob.Roate(180f);
			m_current += delta;
			// The mob faces 180 for just over 3 seconds of accumulated delta, then exits.
			if (m_current > 3) {
				this.Enter<ExitMobState>();
			}
		}
	}
	
	/**
	 * 待ち中
	 */
	public class WaitingMobState : RestaurantMobState {
		private BuildingModel m_sheet;

		public void Initialize(BuildingModel sheet) {
			m_sheet = sheet;
		}
		public override void Enter() {

			// 提供する対象がいなければ席を立つ
			if (mob.CheckIn(m_sheet) == false) {
				this.Enter<NoCatMobState> ((s) => {
					s.Initialize(m_sheet);
				});
			} else {
				// 対象がいれば座り込む
				mob.Play ("sit");
			}
		}

		public override void Move(float delta) {
			
			mob.Move(delta);
			// A rotated sheet is faced at 90 degrees, any other at 180.
			mob.Roate(m_sheet.rotation ? 90 : 180);
			if (m_sheet.isServed) {
				// The flag is reset before the state changes, so one serving leads to one
				// ServedMobState.
				m_sheet.isServed = false;
				this.Enter<ServedMobState>((s)=> {
					s.Initialize(m_sheet);
				});
			}
		}
	}
	
	/**
	 * 提供する対象がいない
	 */
	public class NoCatMobState : RestaurantMobState {
		float m_current;
		BuildingModel m_sheet;

		public void Initialize(BuildingModel sheet) {
			m_sheet = sheet;
		}

		public override void Enter() {
			mob.Play("sit");
			mob.message.isNoCat = true;
			mob.message.SetDirty();
		}

		public override void Leave() {
			mob.message.isNoCat = false;
			mob.message.SetDirty();
			// Releases the reservation that MoveToSheetMobState set.
			m_sheet.isReserved = false;
		}
		
		public override void Move(float delta) {
			mob.Move(delta);
			mob.Roate(m_sheet.rotation ? 90 : 180);
			m_current += delta;
			if (m_current > 3) {
				this.Enter<MoveToExitFromSitMobState>();
			}
		}
	}
	
	/**
	 * 料理が提供された
	 */
	public class ServedMobState : RestaurantMobState {
		private float m_current;
		private BuildingModel m_sheet;
		private float m_duration = 3f;

		public void Initialize(BuildingModel sheet) {
			m_sheet = sheet;
			var rest = Session.current.restaurantEvent;
			// The wait lasts the event's interval, or 3 seconds when there is no event.
			m_duration = (rest != null) ? rest.interval : 3;
		}

		public override void Move(float delta) {
			m_current += delta;
			mob.Move(delta);
			mob.Roate(m_sheet.rotation ? 90 : 180);
			if (m_current >= m_duration) {
				this.Enter<EmoteMobState>((s)=> {
					s.Initialize(m_sheet);
				});
			}
		}
	}
	
	/**
	 * 座ったまま喜ぶ
	 */
	public class EmoteMobState : RestaurantMobState {
		private float m_current;
		private BuildingModel m_sheet;
		private float m_duration = 2.5f;

		public void Initialize(BuildingModel sheet) {
			m_sheet = sheet;
		}
		
		public override void Enter() {
			// Counts one more glad reaction for this customer on each served visit.
			mob.message.gladCount += 1;
			mob.message.SetDirty();
			mob.Play("sit_glad");
		}

		public override void Leave() {
			// The reservation is released as soon as the mob starts to stand up.
			m_sheet.isReserved = false;
		}
		
		public override void Move(float delta) {
			m_current += delta;
			mob.Move(delta);
			mob.Roate(m_sheet.rotation ? 90 : 180);
			if (m_current >= m_duration) {
				this.Enter<MoveToExitFromSitMobState>();
			}
		}
	}
	
	/**
	 * シートから退出する
	 */
	public class MoveToExitFromSitMobState : RestaurantMobState {
		public override void Enter() {
			mob.Play("sit_stand");
			var point = mob.GetEntryPoint();
			// The mob stands up toward the cell above the entry; ExitMobState then walks it onto
			// the entry itself.
			mob.movement.ResetTarget(point + new Vector2(0f, 1f));
		}
		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<ExitMobState>();
			}
		}
	}
	
	/**
	 * 出口に移動中
	 */
	public class MoveToExitMobState : RestaurantMobState {
		public override void Enter() {
			mob.Play("walk");
			var point = mob.GetEntryPoint();
			mob.movement.ResetTarget(point + new Vector2(0f, 1f));
		}

		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<ExitMobState>();
			}
		}
	}
	
	/**
	 * 退場
	 */
	public class ExitMobState : RestaurantMobState {

		public override void Enter() {
			mob.Play("walk");
			var point = mob.GetEntryPoint();
			// The one-argument ResetTarget also clears any offset, and the flags are cleared so
			// that no message stays on screen during the fade.
			mob.movement.ResetTarget(point);
			mob.message.isNoSheet = false;
			mob.message.isNoCat = false;
			mob.message.SetDirty();
			mob.FadeOut(0.5f, 0f);
		}
		
		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				// Once progress is 1, Destroy is called again on every later frame until the
				// object is gone.
				mob.Destroy();
			}
		}
	}

	/**
	 * スパ用のモブ
	 */
	[DestroyableStateAttribute]
	public abstract class SpaMobState : RestaurantMobState {	
	};

	/**
	 * 温浴モブ入場 
	 */
	public class EntrySpaMobState : SpaMobState {
		public override void Enter() {
			mob.Play("walk");
			mob.FadeIn();
		}
		
		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				// Spa flow: entry, then register, then bath edge, then changing, then entering the
				// water, then waiting. A missing register, a missing bath, or any event on the
				// bath leads to MoveToExitSpaMobState.
				this.Enter<MoveToSpaRegisterMobState>();
			}
		}
	}

	/**
	 * 温浴モブレジ移動
	 */
	public class MoveToSpaRegisterMobState : SpaMobState {
		BuildingModel m_register;
		
		public override void Enter() {
			mob.Play("walk");

			m_register = mob.GetRegister();
			if (m_register == null) {
				this.Enter<MoveToExitSpaMobState>();
				return;
			}
			// The mob stands half a cell left of the register and follows it when the building
			// raises an event.
			mob.movement.ResetTarget(m_register.pos + new Vector2(-0.5f, 0f));
			m_register.OnEvent += OnEvent;
		}

		public override void Leave() {
			if (m_register != null) {
				m_register.OnEvent -= OnEvent;
			}
		}

		public void OnEvent(BuildingModel.Event ev) {
			mob.movement.ResetTarget(m_register.pos + new Vector2(-0.5f, 0f));
		}
		
		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<MoveToSpaMobState>();
			}
		}
	}
	
	/**
	 * 空席に移動中
	 */
	public class MoveToSpaMobState : SpaMobState {
		private BuildingModel m_sheet;
		private Vector2 m_sheetPos;

		public override void Enter() {
			mob.Play("walk");
			m_sheet = mob.GetEmptySheet();
			if (m_sheet == null) {
				this.Enter<NoSpaMobState>();
				return;
			}
			var register = mob.GetRegister();
			if (register != null) {
				// Checkout is emitted only once a free bath is found, not when the mob reaches the
				// register.
				register.Emit(BuildingModel.EventType.RESTAURANT_CHECKOUT, mob);
			}
			// The offsets add up to (-1, shape.y): for a bath at (10,4) whose rotated shape has y
			// 3, the mob walks to (9,7).
			var point = m_sheet.pos + new Vector2(0, m_sheet.GetRotatedShape().y - 1) + new Vector2(-1, 1);
			mob.movement.ResetTarget(point);
			// The reserved position inside the bath is passed along until BathingMobState.OnEvent
			// releases it.
			m_sheetPos = m_sheet.ReservePos();
			m_sheet.OnEvent += OnEvent;
		}

		public override void Leave() {
			if (m_sheet != null) {
				m_sheet.OnEvent -= OnEvent;
			}
		}

		public void OnEvent(BuildingModel.Event ev) {
			// On a building event the target becomes the bath's origin, not the edge point chosen
			// in Enter.
			mob.movement.ResetTarget(m_sheet.pos);
		}

		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<ChangeBathMobState>((s)=> {
					s.Initialize(m_sheet, m_sheetPos);
				});
			}
		}
	}
	
	/**
	 * 空席がない
	 */
	public class NoSpaMobState : SpaMobState {
		private float m_current;
		
		public override void Enter() {
			mob.Play("thinking");
			// isNoSpa is not cleared by the states here.
			mob.message.isNoSpa = true;
			mob.message.SetDirty();
		}
		
		public override void Move(float delta) {
			mob.Move(delta);
			mob.Roate(180f);
			m_current += delta;
			if (m_current > 3) {
				this.Enter<MoveToExitSpaMobState>();
			}
		}
	}

	/**
	 * 入浴体勢に変化
	 */
	public class ChangeBathMobState : SpaMobState {
		private bool m_changed;
		private BuildingModel m_sheet;
		private Vector2 m_sheetPos;

		public void Initialize(BuildingModel sheet, Vector2 sheetPos) {
			m_sheet = sheet;
			m_sheetPos = sheetPos;
		}
		
		public override void Enter() {
			mob.Play("walk");
			var point = m_sheet.pos + new Vector2(0, m_sheet.GetRotatedShape().y - 1) + new Vector2(-0.1f, 0.1f);
			// The -300 z offset keeps the model hidden in the water during this walk and the next
			// one.
			mob.movement.ResetTarget(point, new Vector3(0, 0, -300f));	// お湯に浸かるときは隠す
			mob.message.smogCount += 1;
			mob.message.SetDirty();
		}

		/**
		 * 頭部分のファイル名を取得
		 */
		public string GetHeadFilename(string filename) {
			// Inserts "Head" before the last two underscore parts, so "abc_x_123" becomes
			// "abcHead_x_123". When there is no match every group is empty, and the result is
			// "Head__".
			var regex = new Regex("^(.+)_(.{1})_(.{3})$");
			var match = regex.Match(filename);
			return match.Groups[1] + "Head_" + match.Groups[2] + "_" + match.Groups[3];
		}
		
		public override void Move(float delta) {
			// A fifth of the delta makes this step five times slower.
			var progress = mob.Move(delta/5);
			
			if (progress >= 1f) {
				this.Enter<EntryBathMobState>((s)=> {
					s.Initialize(m_sheet, m_sheetPos);
				});
			}
			// The swap to the head-only model happens once, at 80% progress. It is checked after
			// the transition, so a single step past 1 still swaps.
			if (m_changed == false) {
				if (progress >= 0.8f) {
					var filename = GetHeadFilename(mob.orgFilename);
					mob.ChangeAsset(filename);
					m_changed = true;
				}
			}
		}
	}

	/**
	 * 入浴体勢
	 */
	public class BathingMobState : SpaMobState {
		protected BuildingModel m_sheet;
		protected Vector2 m_sheetPos;

		public void Initialize(BuildingModel sheet, Vector2 sheetPos) {
			m_sheet = sheet;
			m_sheetPos = sheetPos;
		}
		
		public override void Enter() {
			// Subclasses must call base.Enter and base.Leave so that this handler is added and
			// removed.
			m_sheet.OnEvent += OnEvent;
		}
		
		public override void Leave() {
			if (m_sheet != null) {
				m_sheet.OnEvent -= OnEvent;
			}
		}

		public void OnEvent(BuildingModel.Event ev) {
			// Any bath event releases the reserved position, restores the original model and sends
			// the mob out.
			m_sheet.ReleasePos(m_sheetPos);
			// 元のアセットに戻す
			mob.ChangeAsset(mob.orgFilename);
			this.Enter<MoveToExitSpaMobState>();
		}
	}
	
	/**
	 * 入浴中に登場
	 */
	public class EntryBathMobState : BathingMobState {
		
		public override void Enter() {
			mob.Play("walk");
			// A rotated bath swaps the reserved x and y, so (1,2) becomes (2,1); the result is
			// added to the bath origin.
			var pos = m_sheet.rotation ? new Vector2(m_sheetPos.y, m_sheetPos.x) : m_sheetPos;
			mob.movement.ResetTarget(m_sheet.pos + pos, new Vector3(0, 0, -300f));		// お湯に浸かるときは隠す
			base.Enter();
		}

		public override void Move(float delta) {
			// Half the delta makes this step twice as slow.
			var progress = mob.Move(delta / 2f);
			if (progress >= 1f) {
				this.Enter <WaitingBathMobState> ((s) => {
					s.Initialize (m_sheet, m_sheetPos);
				});
			}
		}
	}
	
	/**
	 * 入浴中
	 */
	public class WaitingBathMobState : BathingMobState {
		private float m_current;
		private float m_duration = 30f;
		
		public override void Enter() {
			mob.Play ("idle");
			// Exposing OnTap through the message lets the bound prefab react to a tap; Leave sets
			// it back to null.
			mob.message.OnTap = OnTap;
			mob.message.SetDirty();
			base.Enter();
		}

		public override void Leave() {
			mob.message.OnTap = null;
			mob.message.SetDirty();
			base.Leave();
		}

		public void OnTap() {
			this.Enter<EmoteSpaMobState>((s)=> {
				s.Initialize(m_sheet, m_sheetPos);
			});
		}
		
		public override void Move(float delta) {
			mob.Move(delta);
			mob.Roate(135f);
			m_current += delta;
			// Without a tap, the mob bathes for 30 seconds of accumulated delta, then emotes.
			if (m_current >= m_duration) {
				this.Enter<EmoteSpaMobState>((s)=> {
					s.Initialize(m_sheet, m_sheetPos);
				});
			}
		}
	}

}
