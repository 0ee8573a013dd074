/*
 * Drives one map character: it loads the character model, picks its behaviour state, movement, tap
 * overlay and speech balloon from its MobDef, then advances it each frame. Initialize loads the
 * model (from Resources for tutorial names, otherwise asynchronously from an asset bundle) and
 * hands it to InitMob. InitializeForGacha and InitMobForHunt are lighter set-ups for other
 * screens. Update turns wall-clock time into a capped delta for Move, and Destroy shrinks the
 * character, hides its balloon and lets it walk off before removal. OnTap, Show/Hide, the Flash
 * loop and the matryoshka helpers are called from outside or from the states.
 */
using UnityEngine;
using System;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Binders;
using President.ViewModels;
using President.Tweening;
using Defs = President.Models.Defs;

namespace President.Grid
{
	public class Mob : MobStateHolder, ITapHandler
	{
		// Sprite切り替えのサイズ
		public float scaleUpTime = 0.5f;
		public float curScaleUpTime = 0.5f;

		public float spriteScale = 1.0f;
		/// <summary>
		/// Lower bound for spriteScale on matryoshka mobs; InitMob starts them at tapCount / 6
		/// above this value.
		/// </summary>
		public float spriteScaleMin = 3.5f;
		public float speed = 100f;

		[SerializeField]
		protected MobMessage MessagePrefab;

		[SerializeField]
		public GameObject EventPrefab;

		[SerializeField]
		public AnimationCurve ScaleUpAnimation;

		// マトリョーシカ用
		public int tapCount;
		public int tapCountMax;
		public float spriteScaleRate;
		/// <summary>
		/// Percent chance, taken from def.actionRate in InitMob.
		/// </summary>
		public int rareMatryoshkaRate; // レアマトリョーシカの出現率（100分率）
		public int matryoshkaType;

		private static readonly Logger Logger = new Logger("mob");
		/// <summary>
		/// Models in this list are loaded synchronously with Resources.Load instead of from an
		/// asset bundle.
		/// </summary>
		private static readonly string[] TutorialModelPath =
		{
			"Chara_Mob_Male_A_001",
			"Chara_Mob_Male_A_002",
			"Chara_Mob_Male_A_003",
			"Obj_Mob_Garbage_056_A_002",
		};

		public IMobMovement m_movement;

		private ViewModels.MobMessageViewModel m_messageView;
		private MobMessage m_mobMessage;
		private ViewModels.MobEventViewModel m_effect;
		private GameObject m_mobEffect;

		private AssetRequester m_assetRequester;

		/// <summary>
		/// Time of the last Update; zero ticks means no frame has run yet.
		/// </summary>
		private System.DateTime m_lastTime;

		bool ITapHandler.RespondTo()
		{
			// Taps count only while the collect-input feature is available and the mob-collect
			// feature is switched on.
			return SingletonBehaviour<GridFacade>.Instance.features[Models.FeatureType.COLLECT_INPUT].isAvailable &&
					(bool)SingletonBehaviour<GridFacade>.Instance.features[Models.FeatureType.COLLECT_MOB];
		}

		public Defs.MobDef def { get; private set; }
		public Models.BuildingModel building { get; private set; }
		public GameObject charactor { get; private set; }

		public float charaScale
		{
			// Final on-screen size: def.scale times the matryoshka spriteScale times the area's
			// mobScale percent. For example scale 100, spriteScale 1, mobScale 100 gives 100,
			// which InitMob divides by 100 to give a local scale of 1.
			get { return def.scale * spriteScale * Session.current.self.area.def.mobScale / 100f; }
		}

		public float charaScaleOrg
		{
			get { return def.scale * Session.current.self.area.def.mobScale / 100f; }
		}

		public float eventScale
		{
			get
			{
				// Mobs without a battle balloon get a tap overlay twice as large.
				return battle == null ? charaScaleOrg * 2f : charaScaleOrg;
			}
		}

		public Animator anime
		{
			get
			{
				if (charactor != null)
				{
					return charactor.GetComponent<Animator>();
				}

				return null;
			}
		}

		public float duration { get; set; }

		public IMobPath CurrentPath
		{
			get { return m_movement != null ? m_movement.GetCurrentPath() : null; }
		}

		public IMobMovement movement
		{
			get { return m_movement; }
		}

		public ViewModels.MobMessageViewModel message
		{
			get { return m_messageView; }
		}

		public MobMessage mobMessage
		{
			get { return m_mobMessage; }
		}

		public ViewModels.MobEventViewModel effect
		{
			get { return m_effect; }
		}

		public GameObject mobEffect
		{
			get { return m_mobEffect; }
		}


		public override Mob mob
		{
			get { return this; }
		}

		public ViewModels.MobMissionMessageViewModel mission { get; private set; }
		public ViewModels.MobBattleMessageViewModel battle { get; private set; }

		/// <summary>
		/// Assigning a new requester disposes the previous one first, so repeated initialisation
		/// leaves only one live request.
		/// </summary>
		private AssetRequester assetRequester
		{
			get { return m_assetRequester; }
			set
			{
				if (m_assetRequester != null)
				{
					m_assetRequester.Dispose();
				}

				m_assetRequester = value;
			}
		}

		/// <summary>
		/// Sets up a map mob from its definition. onComplete receives false when the model cannot
		/// be loaded or InitMob fails, and true once the mob is visible.
		/// </summary>
		public void Initialize(MobDef mobdef, Models.BuildingModel start, MissionModel missionModel, int index, Action<bool> onComplete)
		{
			def = mobdef;
			building = start;
			speed = def.speed;

			// Shrinks the root almost to nothing so nothing shows until the model is ready; each
			// success path restores scale one.
			transform.localScale = Vector3.one / 10000f;

			if (missionModel != null)
			{
				var mobMissionModel = new MobMissionMessageModel()
				{
					mission = missionModel
				};
				this.mission = new MobMissionMessageViewModel(mobMissionModel, this);
			}

			// The mob gets a battle balloon only when a current battle event lists this mob's id
			// among its targets.
			var battleModel = Session.current.events.GetCurrentEvents().OfType<Models.BattleEventModel>()
				.FirstOrDefault(t => t.targets.Any(tt => tt.mob.id == def.id));

			if (battleModel != null)
			{
				var battleModel2 = new MobBattleMessageModel()
				{
					target = battleModel.targets.First(t => t.mob.id == def.id),
					items = battleModel.items,
					showBalloon = battleModel.showBalloon,
				};
				this.battle = new MobBattleMessageViewModel(battleModel2, this);
			}

			if (TutorialModelPath.Contains(def.fileName))
			{
				var actor = Instantiate(Resources.Load("MapCharacter/" + def.fileName)) as GameObject;

				if (actor == null)
				{
					Logger.Error("Resource is not found : " + def.fileName);
					if (onComplete != null)
						onComplete(false);
					return;
				}
				if (!InitMob(actor, start, index))
				{
					if (onComplete != null)
						onComplete(false);
					return;
				}
				transform.localScale = Vector3.one;

				if (onComplete != null)
					onComplete(true);
				return;
			}

			var location = AssetLocation.MapCharacterBundle("MapCharacter", def.fileName);
			assetRequester = new AssetRequester();
			// Runs when the bundle load reports back. It checks that this component and its object
			// have not been destroyed in the meantime before instantiating.
			assetRequester.OnUpdateHolder += (holder) =>
			{
				if (holder.asset == null)
				{
					Logger.Error("AssetBundle is not found : " + def.fileName);
					if (onComplete != null)
						onComplete(false);
					return;
				}
				if (!this || !gameObject)
				{
					return;
				}

				var actor = (GameObject)Instantiate(holder.asset);
				if (actor == null)
				{
					return;
				}

				if (!InitMob(actor, start, index))
				{
					if (onComplete != null)
						onComplete(false);
					return;
				}

				FadeIn();
				transform.localScale = Vector3.one;

				if (onComplete != null)
					onComplete(true);
			};

			// The location is assigned only after the handler has been attached to OnUpdateHolder.
			assetRequester.asset = location;
		}

		/// <summary>
		/// Gacha variant: loads the model as a plain prefab bundle and builds no movement, mission
		/// or battle data.
		/// </summary>
		public void InitializeForGacha(MobDef mobdef, Action<bool> onComplete)
		{
			def = mobdef;

			var location = AssetLocation.PrefabBundle("MapCharacter", mobdef.fileName);
			assetRequester = new AssetRequester();
			assetRequester.OnUpdateHolder += (holder) =>
			{
				if (holder.asset == null)
				{
					Logger.Error("AssetBundle is not found : " + def.fileName);
					if (onComplete != null)
						onComplete(false);
					return;
				}
				if (!this || !gameObject)
				{
					return;
				}

				var actor = (GameObject)Instantiate(holder.asset);
				InitMobForGacha(actor, mobdef);
				if (onComplete != null)
					onComplete(true);
			};

			assetRequester.asset = location;
		}

		/// <summary>
		/// Attaches the loaded model, then picks state, movement and balloon from def. It returns
		/// false only when a start building is given but no movement could be created for the type.
		/// In that case the model stays at the hidden offset.
		/// </summary>
		private bool InitMob(GameObject chara, Models.BuildingModel start, int index)
		{
			var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
			bool chk = false;

			charactor = chara;
			charactor.transform.parent = transform;
			// 見えない位置に移動しておく
			charactor.transform.localPosition = new Vector3(-10000, 0f, 0f);
			charactor.transform.localScale = UnityEngine.Vector3.one*charaScale/100;

			// Resizes the root's BoxCollider to the definition's collider box, so the tap area
			// matches the model.
			if (def.colliderParams != null && charactor.transform.parent.GetComponent<BoxCollider>() != null)
			{
				charactor.transform.parent.GetComponent<BoxCollider>().center =
					new Vector3(def.colliderParams.centerX, def.colliderParams.centerY, 0f);
				charactor.transform.parent.GetComponent<BoxCollider>().size =
					new Vector3(def.colliderParams.sizeX, def.colliderParams.sizeY, 1f);
			}

			gameObject.SetActive(true);

			// rendererのMeterialのテクスチャを変更する
			if (def.type != Defs.MobType.GARBAGE)
			{
				// sharedMaterials are changed, so every renderer that uses the same material gets
				// the default texture too.
				var rendererArray = charactor.GetComponentsInChildren<Renderer>();

				foreach (Renderer renderer in rendererArray)
				{
					var materialArray = renderer.sharedMaterials;

					foreach (Material material in materialArray)
					{
						material.mainTexture = MobController.Instance.DefaultTexture;
					}
				}
			}

			switch (def.type)
			{
				case Defs.MobType.CAR:
				case Defs.MobType.SHIP:
					m_effect = new MobEventViewModel();
					m_effect.OnTap += OnTap;

					var eventO = UnityUtils.Instantiate(EventPrefab);
					eventO.transform.parent = transform;
					eventO.transform.localPosition = new Vector3(0f, 0f, -3000f);
					eventO.transform.localScale = Vector3.one;
					eventO.GetComponent<BindingContext>().SetViewModel(m_effect);

					m_mobEffect = eventO;
					m_mobEffect.SetActive(false);

					ChangeState<DriveMobState>();
					break;

				case Defs.MobType.HUMAN:
					charactor.GetComponent<Animator>().runtimeAnimatorController =
						(RuntimeAnimatorController)Resources.Load("MapCharacter/CB_CharaAnim");

					// A hunt-help mob stays put. chk records this so the walk state and the
					// road-walk movement below are skipped.
					if (VersionContext.IsCompatibleWith(App.VersionNumber.helpHunt) && def.isHuntHelpMob)
					{
						chk = true;
						ChangeState<StayMobState>();
					}
					// A mission replaces whatever state was just chosen, including the hunt-help
					// stay.
					if (mission != null)
					{
						if (mission.isClear)
						{
							ChangeState<ClearMissionMobState>();
						}
						else
						{
							ChangeState<RequestMissionMobState>();
						}
					}
					else if (!chk)
					{
						ChangeState<WalkMobState>();
					}
					break;

				case Defs.MobType.CIRCLE:
					charactor.GetComponent<Animator>().runtimeAnimatorController =
						(RuntimeAnimatorController)Resources.Load("MapCharacter/CB_CharaAnim");

					ChangeState<CircleMobState>();
					break;

				case Defs.MobType.GARBAGE: // no break
				case Defs.MobType.ANIMAL:
				case Defs.MobType.FISH:
				case Defs.MobType.UFO:

					// Tap-count parameters come from def.speed. For example, speed 12 gives
					// spriteScale 12/6 + 3.5 = 5.5 and spriteScaleRate (5.5 - 3.5 + 1) / 12 =
					// 0.25. A count of 0 or less leaves spriteScale at the minimum, and the rate
					// is forced to 0.1 instead of the division result.
					if (def.isMatryoshka)
					{
						// マトリョーシカのパラメータ
						tapCount = def.speed;
						tapCountMax = tapCount;
						spriteScale = tapCount / 6f + spriteScaleMin; // 初期のサイズ設定
						if (spriteScale <= spriteScaleMin)
						{
							spriteScale = spriteScaleMin;
						}
						spriteScaleRate = (spriteScale - spriteScaleMin + 1f) / tapCountMax;
						if (spriteScale <= spriteScaleMin)
						{
							spriteScaleRate = 0.1f;
						}
						rareMatryoshkaRate = def.actionRate;
						SetMatryoshkaType();
					}

					m_effect = new MobEventViewModel();
					m_effect.OnTap += OnTap;

					var event2 = UnityUtils.Instantiate(EventPrefab);
					event2.transform.parent = transform;

					if (def.isMatryoshka)
					{
						// The overlay is raised with the doll's size; spriteScale 5.5 puts it at
						// height 33.
						event2.transform.localPosition = new Vector3(0f, spriteScale * 6f, -3000f);
						event2.transform.localScale = Vector3.one * eventScale / 35f;
					}
					else if (def.colliderParams != null)
					{
						event2.transform.localPosition = new Vector3(def.colliderParams.centerX, def.colliderParams.centerY, -3000f);
						event2.transform.localScale = new Vector3(def.colliderParams.sizeX, def.colliderParams.sizeY, 1f) / 40f;
					}
					else
					{
						event2.transform.localPosition = new Vector3(0f, 0f, -3000f);
						event2.transform.localScale = Vector3.one * eventScale / 100f;
					}

					event2.GetComponent<BindingContext>().SetViewModel(m_effect);

					m_mobEffect = event2;

					if (def.type == Defs.MobType.GARBAGE)
					{
						ChangeState<GarbageIdleMobState>();
					}
					else if (def.type == Defs.MobType.ANIMAL || def.type == Defs.MobType.FISH)
					{
						ChangeState<AnimalMobWalkState>();
					}
					else if (def.type == Defs.MobType.UFO)
					{
						ChangeState<global::Assets.President.Grid.Mob.State.MultiTapAnimalMobState>();
					}

					break;
			}

			// Without a start building no movement is created and the mob is not rejected.
			if (start != null)
			{
				if (def.type == Defs.MobType.CAR)
				{
					m_movement = CreateRandomMovement.StartNearRoad<RoadDrivePath>(start);
				}
				else if (def.type == Defs.MobType.SHIP)
				{
					m_movement = CreateRandomMovement.StartNearWater<WaterShipPath>(start);
				}
				else if (def.type == Defs.MobType.HUMAN && (mission != null || chk))
				{
					m_movement = CreateRandomMovement.StayBuildingForHuman(start);
				}
				else if (def.type == Defs.MobType.HUMAN)
				{
					m_movement = CreateRandomMovement.StartNearRoadForHuman(start);
				}
				else if (def.type == Defs.MobType.CIRCLE)
				{
					m_movement = CreateRandomMovement.ComeUpFromFarRoad<RoadWalkPath>(start, index);
				}
				else if (def.type == Defs.MobType.GARBAGE)
				{
					m_movement = CreateRandomMovement.StayRoadForGarbage();
				}
				else if (def.type == Defs.MobType.ANIMAL)
				{
					m_movement = CreateRandomMovement.StartFromRandomPointForAnimal();
				}
				else if (def.type == Defs.MobType.FISH)
				{
					m_movement = CreateRandomMovement.StartFromRandomPointForFish(def.isDriftingThing);
				}
				else if (def.type == Defs.MobType.UFO)
				{
					m_movement = CreateRandomMovement.StartBuildingForFly(start);
				}

				if (m_movement == null)
				{
					return false;
				}
			}

			// Balloon priority is mission, then battle, then one of the definition's own messages.
			if (mission != null)
			{
				m_messageView = mission;
			}
			else if (battle != null)
			{
				m_messageView = battle;
			}
			else if (def.mobMessages != null)
			{
				Models.MobMessageModel message = null;

				if (def.type == Defs.MobType.GARBAGE)
				{
					message = def.mobMessages.Where(model => model.IsValid(user)).Choose();
				}
				else if (def.type == Defs.MobType.ANIMAL || def.type == Defs.MobType.FISH ||
				         def.type == Defs.MobType.UFO)
				{
					message = def.mobMessages.FirstOrDefault();
				}
				else if (!Session.current.isFriendView && MobController.I.GetMobMessageCount() < 2)
				{
					message = def.mobMessages.Where(model => model.IsValid(user)).Choose();
				}

				if (message != null)
				{
					m_messageView = new MobMessageViewModel(message, this);
				}
			}

			if (m_messageView != null)
			{
				var messageO = UnityUtils.Instantiate(MessagePrefab);
				messageO.transform.parent = transform;
				messageO.transform.localPosition = new Vector3(0f, 0f, -8000f);
				messageO.transform.localScale = Vector3.one;
				messageO.GetComponent<BindingContext>().SetViewModel(m_messageView);
				m_mobMessage = messageO;
			}

			// Setup is finished, so the model moves from the hidden offset back to the origin.
			charactor.transform.localPosition = Vector3.zero;

			if (def.type == Defs.MobType.FISH && def.isDriftingThing)
			{
				charactor.SetActive(false);
			}
			return true;
		}

		/// <summary>
		/// Places a gacha model at full size. Only CAR, HUMAN and CIRCLE get a state; other types
		/// are left without one.
		/// </summary>
		public void InitMobForGacha(GameObject chara, MobDef mobdef)
		{
			transform.localScale = Vector3.one;

			charactor = chara;
			charactor.transform.parent = transform;
			charactor.transform.localPosition = Vector3.zero;
			charactor.transform.localScale = Vector3.one * charaScale / 100;

			gameObject.SetActive(true);

			switch (mobdef.type)
			{
				case Defs.MobType.CAR:
					{
						m_effect = new MobEventViewModel();
						m_effect.OnTap += OnTap;

						var eventO = UnityUtils.Instantiate(EventPrefab);
						eventO.transform.parent = transform;
						eventO.transform.localPosition = new Vector3(0f, 0f, -3000f);
						eventO.GetComponent<BindingContext>().SetViewModel(m_effect);

						ChangeState<DriveMobState>();
					}
					break;

				case Defs.MobType.HUMAN:
					charactor.GetComponent<UnityEngine.Animator>().runtimeAnimatorController =
						(RuntimeAnimatorController)UnityEngine.Resources.Load("MapCharacter/CB_CharaAnim");

					ChangeState<IdolMobState>();
					break;

				case Defs.MobType.CIRCLE:
					charactor.GetComponent<UnityEngine.Animator>().runtimeAnimatorController =
						(RuntimeAnimatorController)UnityEngine.Resources.Load("MapCharacter/CB_CharaAnim");

					ChangeState<CircleMobState>();
					break;
			}
		}

		/// <summary>
		/// Sets up a hunt mob that walks in a straight line from fromPos to toPos. A def that is
		/// already set is kept.
		/// </summary>
		public void InitMobForHunt(GameObject chara, MobDef mobdef, Vector2 fromPos, Vector2 toPos)
		{
			if (def == null)
			{
				def = mobdef;
			}

			transform.localScale = Vector3.one;

			charactor = chara;
			charactor.transform.parent = transform;
			charactor.transform.localPosition = Vector3.zero;
			charactor.transform.localScale = Vector3.one * charaScale / 100;

			gameObject.SetActive(true);

			m_movement = CreateRandomMovement.FromToMovement(fromPos, toPos);
			ChangeState<HuntMobWalkState>();
		}

		public void Move(float delta)
		{
			base.Move(delta);
		}

		/// <summary>
		/// If a tappable balloon is showing, the tap goes to the balloon; otherwise a TAP event is
		/// emitted and the mob's own tap handling runs.
		/// </summary>
		public void OnTap()
		{
			if (m_messageView != null && m_messageView.hasBalloon && m_messageView.showBalloon && mobMessage.gameObject.activeInHierarchy)
			{
				m_messageView.OnBalloon();
			}
			else
			{
				MobController.I.Emit(this, MobController.MobEvent.Type.TAP);
				Tap();
			}
		}

		/// <summary>
		/// Resets the model's rotation, tilts it -30 degrees on X, then turns it 45 + angle degrees
		/// on Y; angle 0 gives a 45-degree view.
		/// </summary>
		public void Roate(float angle)
		{
			charactor.transform.localRotation = Quaternion.identity;
			charactor.transform.Rotate(-30f, 0f, 0f);
			charactor.transform.Rotate(0f, 45f + angle, 0f);
			charactor.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Show and Hide switch the renderers and the collider together, so a hidden mob cannot be
		/// tapped.
		/// </summary>
		public void Show()
		{
			var renderers = charactor.GetComponentsInChildren<Renderer>();
			if (renderers != null)
			{
				foreach (var renderer in renderers)
				{
					renderer.enabled = true;
				}
			}
			collider.enabled = true;
		}

		public void Hide()
		{
			var renderers = charactor.GetComponentsInChildren<Renderer>();
			if (renderers != null)
			{
				foreach (var renderer in renderers)
				{
					renderer.enabled = false;
				}
			}
			collider.enabled = false;
		}

		/// <summary>
		/// True only while the mob is in a mission state at this exact building instance.
		/// </summary>
		public bool IsStaying(BuildingModel model)
		{
			return (currentState is ClearMissionMobState || currentState is RequestMissionMobState) && model == building;
		}


		public void Update()
		{
			DateTime current = DateTime.Now;
			if (m_lastTime.Ticks == 0)
			{
				m_lastTime = current;
			}

			// Frame time comes from the wall clock, so the first frame gives 0. Backwards clock
			// jumps are skipped, and long gaps are capped: a 10-second pause moves the mob by only
			// 3 seconds.
			float delta = (float)(current - m_lastTime).TotalSeconds;
			m_lastTime = current;

			if (delta < 0f)
			{
				return;
			}

			Move((delta < 3f) ? delta : 3f);
		}

		/// <summary>
		/// The asset requester is disposed 3 seconds later in both paths.
		/// </summary>
		public void Destroy(bool immediate)
		{
			MobController.Instance.InvokeAfterSeconds(3f, () =>
			{
				if (m_assetRequester != null)
				{
					m_assetRequester.Dispose();
				}
			});

			if (immediate)
			{
				UnityEngine.Object.Destroy(gameObject);
				return;
			}

			// The non-immediate path shrinks the mob over 1.5 seconds, hides its balloon, and
			// destroys the object after 1.5 seconds.
			FadeOut(0.5f, 1f);

			if (mobMessage != null)
			{
				mobMessage.gameObject.SetActive(false);
			}

			// 退場時に錯乱を抑えるため
			var roadPath = m_movement.GetCurrentPath() as RoadWalkPath;
			if (roadPath != null)
			{
				Vector3 position;
				float parentRotateY;
				m_movement.MovePosition(0f, true, out position, out parentRotateY);

				var leveResult = CreateRandomMovement.LeaveRoadMovement(roadPath, position, parentRotateY);
				if (leveResult != null)
				{
					m_movement = leveResult;
				}
			}

			UnityEngine.Object.Destroy(gameObject, 1.5f);
		}


		public void FadeIn()
		{
			this.Tween01(0.5f, value =>
			{
				// Grows from 0.01 up to the full charaScale / 100 as the tween value rises.
				float scale = charaScale / 100f * value;
				charactor.transform.localScale = Vector3.one * Mathf.Clamp(scale, 0.01f, charaScale / 100f);
			});
		}

		public void FadeOut(float time, float delay)
		{
			this.Tween01(time + delay, value =>
			{
				// If value is the tween's 0 to 1 fraction, value * (time + delay) is the elapsed
				// seconds. The shrink therefore stays 0 for the first delay seconds and then rises
				// one unit per second; the size never goes below 0.0001.
				value = Mathf.Max(0, (value * (time + delay) - delay));
				float scale = charaScale / 100f * value;
				charactor.transform.localScale = Vector3.one * Mathf.Clamp(charaScale / 100f - scale, 0.0001f, charaScale / 100f);
			});
		}

		private MeshRenderer SearchGarbageRenderer()
		{
			// The garbage graphic is the first child MeshRenderer whose object is named "Sprite".
			var mrs = GetComponentsInChildren<MeshRenderer>();
			var targetRenderer = mrs.FirstOrDefault(r => r.gameObject.name == "Sprite");
			return targetRenderer;
		}

		/// <summary>
		/// Starts a repeating flash: after 2.5 seconds the sprite fades to grey over 0.25 seconds.
		/// OnCompleteFlash then returns it to black and calls Flash again, so the cycle repeats
		/// until StopFlash.
		/// </summary>
		public void Flash()
		{
			var mr = SearchGarbageRenderer();
			if (mr == null)
			{
				return;
			}

			// Both named tweens are stopped first so two flash cycles never run at once.
			iTween.StopByName(mr.gameObject, "Flash");
			iTween.StopByName(mr.gameObject, "FlashEnd");

			iTween.ColorTo(mr.gameObject, iTween.Hash(
				"name", "Flash",
                "color", new Color(0.75f, 0.75f, 0.75f, 0f),
				"time", 0.25f,
				"delay", 2.5f,
				"easetype", iTween.EaseType.easeInQuad,
				"oncomplete", "OnCompleteFlash",
				"oncompletetarget", gameObject));
		}

		public void OnCompleteFlash()
		{
			var mr = SearchGarbageRenderer();
			if (mr == null)
			{
				return;
			}
			iTween.StopByName(mr.gameObject, "Flash");
			iTween.StopByName(mr.gameObject, "FlashEnd");

			iTween.ColorTo(mr.gameObject, iTween.Hash(
				"name", "FlashEnd",
                "color", new Color(0f, 0f, 0f, 0f),
				"time", 0.25f,
				"easetype", iTween.EaseType.easeOutQuad,
				"oncomplete", "Flash",
				"oncompletetarget", gameObject));

		}

		public void StopFlash()
		{
			var mr = SearchGarbageRenderer();
			if (mr == null)
			{
				return;
			}
			iTween.StopByName(mr.gameObject, "Flash");
			iTween.StopByName(mr.gameObject, "FlashEnd");
		}

		/// <summary>
		/// Re-applies charaScale after spriteScale has been changed.
		/// </summary>
		public void UpdateSpriteScale()
		{
			charactor.transform.localScale = Vector3.one * charaScale / 100;
		}

		/// <summary>
		/// Values above 3 become 3. Only renderers named "Sprite" or "Box" plus that number stay
		/// visible; for example type 5 shows Sprite3 and Box3.
		/// </summary>
		public void SetMatryoshkaType(int type = 0)
		{
			matryoshkaType = type;
			if (matryoshkaType > 3)
			{
				matryoshkaType = 3;
			}

			var rendererArray = charactor.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer renderer in rendererArray)
			{
				if ((renderer.gameObject.name == ("Sprite" + matryoshkaType.ToString())) || (renderer.gameObject.name == ("Box" + matryoshkaType.ToString())))
				{
					renderer.enabled = true;
				}
				else
				{
					renderer.enabled = false;
				}
			}
		}

	}
}
