using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills;
using President.Models.Skills.Passive;

namespace President.Models
{
	/// <summary>
	/// The stored state of one placed building: its definition and level, owner, cell and
	/// rotation, the build, completion, collection and skill times, its product, promotion and
	/// abilities, and what follows directly from them. The fields carry the same keys that
	/// BlankBuildingModel reads. BuildingModel.cs holds the event types and the influence
	/// queries.
	/// </summary>
	[StaticSerializable, SubClass(BuildingType.USER)]
	public partial class BuildingModel : BaseBuildingModel, IStaticSerializable, IBuildingModel, IOwnedByUser, ISessionCreationHandler
	{
		#region 保存される値
		[SerializableField("promotion"), Optional]
		protected BuildingPromotionModel m_promotion;

		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_def;

		[SerializableField("level")]
		protected XorInt m_level;

		[SerializableField("userId"), Optional]
		protected Users.Ref m_user;

		[SerializableField("x")]
		protected XorInt m_x;

		[SerializableField("y")]
		protected XorInt m_y;

		[SerializableField("rotation")]
		protected bool m_rotation;

		[SerializableField("productItem"), Optional]
		protected ProductItemModel m_productItem;

		[SerializableField("buildStartedAt"), Optional]
		protected DateTime m_buildStartedAt;

		[SerializableField("completedAt"), Optional]
		protected DateTime m_completedAt;

		[SerializableField("collectedAt"), Optional]
		protected DateTime m_collectedAt;

		[SerializableField("activeSkillInvokeAt"), Optional]
		protected DateTime m_activeSkillInvokeAt;

		[SerializableField("abilities"), Optional]
		protected BuildingAbilities m_abilities;
		#endregion

		#region 保存されない値
		private Shippings m_shippings;
		// Filled by GetInfluencedBuildings (BuildingModel.cs) on every call.
		private HashSet<BuildingModel> changedResourceBuildings;
		// Buildings whose effect area covers this one, and the buildings this one covers.
		private readonly HashSet<BuildingModel> m_supporters = new HashSet<BuildingModel>();
		private readonly HashSet<BuildingModel> m_supportings = new HashSet<BuildingModel>();
		private List<BuildingPassiveSkill> m_availablePassiveSkills = new List<BuildingPassiveSkill>();
		private Locker m_visibilityLock;
		#endregion

		#region 全建物で共有する設定
		/// <summary>
		/// Low-quality assets are chosen while this is set.
		/// </summary>
		public static bool isLower;

		/// <summary>
		/// Set around edits that recalculate every building at once.
		/// </summary>
		public static bool isCalcAll;

		/// <summary>
		/// While locked, Buildings holds back its building events.
		/// </summary>
		public static readonly Locker eventLock = new Locker().SetLabel("building.event");
		#endregion

		#region コンストラクタ
		public BuildingModel()
		{
			m_abilities = new BuildingAbilities();
		}

		/// <summary>
		/// A new building of the given parameter row at (x, y), owned by user. It is not completed
		/// and its build starts now.
		/// </summary>
		public BuildingModel(BuildingParameterDef param, int x, int y, bool rotation, string hash, Users.Ref user, int version = 0)
			: base(hash)
		{
			m_def = param.building.Reference;
			m_level = param.level;
			m_x = x;
			m_y = y;
			m_rotation = rotation;
			m_user = user;
			m_version = version;
			m_abilities = new BuildingAbilities();
			m_buildStartedAt = TimeProvider.time;
			m_completedAt = DateTimeUtil.NotStarted;
			m_collectedAt = TimeProvider.time;
			m_activeSkillInvokeAt = TimeProvider.time;
		}

		/// <summary>
		/// A stand-in with the parameter row, cell, rotation and owner of another building model,
		/// used to test a placement without moving the building itself.
		/// </summary>
		public BuildingModel(IBuildingModel source)
			: this(source.buildingParam, (int)source.pos.x, (int)source.pos.y, source.rotation, null, source.user)
		{
			m_completedAt = TimeProvider.time;
		}
		#endregion

		#region 定義
		public BuildingDef def { get { return m_def == null ? null : m_def.Value; } }

		public int defId { get { return m_def == null ? 0 : m_def.id; } }

		public int buildingId { get { return defId; } }

		public int level { get { return m_level; } }

		/// <summary>
		/// The parameter row of the building's definition at its level.
		/// </summary>
		public BuildingParameterDef buildingParam { get { return def == null ? null : BuildingParameterDef.Get(def, level); } }

		public string name { get { return def == null ? string.Empty : def.name; } }

		public bool isRoad { get { return def != null && def.isRoad; } }

		public bool isRail { get { return def != null && def.isRail; } }

		public bool isBridge { get { return def != null && def.isBridge; } }

		public bool isWaterway { get { return def != null && def.isWaterway; } }

		public bool isMining { get { return def != null && def.isMining; } }

		public bool isStoppableStation { get { return def != null && def.isStoppableStation; } }

		/// <summary>
		/// A road that a rail also runs over.
		/// </summary>
		public bool isRailCrossing { get { return def != null && def.isRail && def.type.isRoad; } }

		/// <summary>
		/// Rails, stations and depots; Rails tracks exactly these.
		/// </summary>
		public bool hasRail { get { return def != null && (def.isRail || def.isStation || def.isRailwayDepot); } }
		#endregion

		#region 位置
		/// <summary>
		/// The cell may be set directly while the building is out of the indexes (see
		/// TemporaryMover).
		/// </summary>
		public int x
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public int y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public Vector2 pos { get { return new Vector2(m_x, m_y); } }

		public bool rotation
		{
			get { return m_rotation; }
			set { m_rotation = value; }
		}

		/// <summary>
		/// Footprint before rotation.
		/// </summary>
		public Vector2 shape { get { return this.GetRawShape(); } }

		/// <summary>
		/// The building collection that manages this building, or null while it is not placed.
		/// </summary>
		public Buildings parent { get; set; }

		/// <summary>
		/// The modification in progress, set by Buildings.Modify for the duration of the using block.
		/// </summary>
		public Buildings.BuildingModification modification { get; set; }

		/// <summary>
		/// Id of the connected group of roads, rails or waterways this building belongs to.
		/// </summary>
		public int roadGroup { get; set; }

		/// <summary>
		/// Number of neighbouring roads, counted by ConnectedToRoadCalculator.
		/// </summary>
		public int roadsConnected { get; set; }

		public bool isConnectedToRoad { get { return roadsConnected > 0; } }

		/// <summary>
		/// Number of blocked road ends, counted by OpenRoadCalculator.
		/// </summary>
		public int blocksClosed { get; set; }

		/// <summary>
		/// Set by Waterways while this waterway reaches a river.
		/// </summary>
		public bool connectedToRiver { get; set; }

		/// <summary>
		/// Taken by a restaurant guest on its way to this seat.
		/// </summary>
		public bool isReserved { get; set; }


		/// <summary>
		/// Stations joined to this building by rail; none while it is not placed.
		/// </summary>
		public IEnumerable<BuildingModel> connectedStations
		{
			get { return parent == null ? Enumerable.Empty<BuildingModel>() : parent.rails.GetConnectedStations(this); }
		}
		#endregion

		#region 所有者
		/// <summary>
		/// Set directly when a buyout hands a promotion's materials over with their building.
		/// </summary>
		public virtual Users.Ref user
		{
			get { return m_user; }
			set { m_user = value; }
		}
		#endregion

		#region 時刻
		/// <summary>
		/// A building is completed once it has a completion time. Setting it stamps now, or
		/// clears the time.
		/// </summary>
		public virtual bool completed
		{
			get { return DateTimeUtil.IsValid(completedAt); }
			set { m_completedAt = value ? TimeProvider.time : DateTimeUtil.NotStarted; }
		}

		public virtual DateTime completedAt { get { return m_completedAt; } }

		public virtual DateTime buildStartedAt
		{
			get { return m_buildStartedAt; }
			set { m_buildStartedAt = value; }
		}

		public virtual DateTime collectedAt
		{
			get { return m_collectedAt; }
			set { m_collectedAt = value; }
		}

		public DateTime activeSkillInvokeAt
		{
			get { return m_activeSkillInvokeAt; }
			set { m_activeSkillInvokeAt = value; }
		}

		/// <summary>
		/// Build time of the building's parameter row.
		/// </summary>
		public TimeSpan needTime { get { return this.GetNeedTime(); } }

		/// <summary>
		/// The moment the build time has run out.
		/// </summary>
		public DateTime completableAt { get { return buildStartedAt + needTime; } }

		/// <summary>
		/// Built long enough but not yet completed.
		/// </summary>
		public bool isCompletable { get { return !completed && TimeProvider.time >= completableAt; } }

		public TimeSpan timeElapsedForCompletion { get { return TimeProvider.time - buildStartedAt; } }

		public TimeSpan buildingTimeRemainings { get { return completableAt - TimeProvider.time; } }
		#endregion

		#region 所有物
		public ProductItemModel productItem { get { return m_productItem; } }

		public BuildingPromotionModel promotion { get { return m_promotion; } }

		public BuildingAbilities abilities { get { return m_abilities; } }
		#endregion

		#region 影響関係
		public IEnumerable<BuildingModel> supporters { get { return m_supporters; } }

		public IEnumerable<BuildingModel> supportings { get { return m_supportings; } }

		/// <summary>
		/// sender's effect area covers this building. Repeated calls for the same pair change
		/// nothing.
		/// </summary>
		public void SupportedBy(BuildingModel sender)
		{
			m_supporters.Add(sender);
			sender.m_supportings.Add(this);
		}

		public void UnsupportedBy(BuildingModel sender)
		{
			m_supporters.Remove(sender);
			sender.m_supportings.Remove(this);
		}

		/// <summary>
		/// Forgets every building that covers this one, on both sides.
		/// </summary>
		public void ClearSupporters()
		{
			foreach (var supporter in m_supporters)
			{
				supporter.m_supportings.Remove(this);
			}
			m_supporters.Clear();
		}
		#endregion

		#region パッシブスキル
		/// <summary>
		/// The definition's passive skills that hold for this building and its owner, as of the
		/// last UpdateAvailablePassiveSkill.
		/// </summary>
		public IEnumerable<BuildingPassiveSkill> availablePassiveSkills { get { return m_availablePassiveSkills; } }

		/// <summary>
		/// Re-filters the definition's passive skills for user. True when the set changed.
		/// </summary>
		public bool UpdateAvailablePassiveSkill(UserModel user)
		{
			var skills = def == null
				? new List<BuildingPassiveSkill>()
				: def.passiveSkills.GetAvailableSkills(user, this).ToList();
			bool changed = !skills.SequenceEqual(m_availablePassiveSkills);
			m_availablePassiveSkills = skills;
			return changed;
		}
		#endregion

		#region 効果
		/// <summary>
		/// Size of the effect area: the parameter row's range, widened by the building's own
		/// available range-extending skills.
		/// </summary>
		public Vector2 effectRange
		{
			get
			{
				var range = buildingParam.GetEffectRange();
				int distance = 0;
				foreach (var passiveSkill in availablePassiveSkills)
				{
					if (!(passiveSkill is ExtendPassiveSkill)) continue;
					if (!passiveSkill.IsSelf()) continue;

					// distance is shared across skills, so each addition uses the value built up
					// so far, as TemporaryBuildingModel does.
					passiveSkill.ManipulateEffectRange(ref distance);
					range += new Vector2(distance, distance);
				}
				return range;
			}
		}

		/// <summary>
		/// Coins one full cycle holds, skills included (see GetIncreaseCoin).
		/// </summary>
		public double increaseCoin { get { return GetIncreaseCoin(); } }

		/// <summary>
		/// Length of one coin cycle, shortened while a high-speed collect runs.
		/// </summary>
		public TimeSpan increaseTime
		{
			get
			{
				TimeSpan cycle = this.GetIncreaseTime();
				float coefficient = this.CollectCoinSpeed();
				return coefficient > 0f ? TimeSpan.FromTicks((long)(cycle.Ticks / coefficient)) : cycle;
			}
		}
		#endregion

		#region コイン回収
		/// <summary>
		/// How far the current coin cycle has run since collectedAt: NONE below half, then
		/// OVER_50, OVER_75 and COMPLETE once the whole cycle has passed. A building that is not
		/// completed or produces no coins stays at NONE.
		/// </summary>
		public virtual CollectStatus GetCollectStatus()
		{
			if (!completed || !this.CanProduceCoin())
			{
				return CollectStatus.NONE;
			}
			var rate = GetCollectRate();
			if (rate >= 1.0) return CollectStatus.COMPLETE;
			if (rate >= 0.75) return CollectStatus.OVER_75;
			if (rate >= 0.5) return CollectStatus.OVER_50;
			return CollectStatus.NONE;
		}

		/// <summary>
		/// Something can be collected: a finished product, generated items, or coins past half a
		/// cycle.
		/// </summary>
		public virtual bool isCollectable
		{
			get
			{
				if (this.HasProductItem())
				{
					return isCollectableProductItem;
				}
				if (this.HasGenerateItem())
				{
					return completed && this.GetNumOfCollectableGenerateItem() > 0;
				}
				return GetCollectStatus() != CollectStatus.NONE;
			}
		}

		/// <summary>
		/// Coins the current cycle holds: increaseCoin times the share of the cycle that has
		/// passed (at most one whole cycle), times sourceRate when one is given.
		/// </summary>
		public virtual int GetCollectableCoins(UserModel puser, float? sourceRate = default(float?))
		{
			if (!completed || !this.CanProduceCoin())
			{
				return 0;
			}
			double coins = increaseCoin * Math.Min(1.0, GetCollectRate());
			if (sourceRate.HasValue)
			{
				coins *= sourceRate.Value;
			}
			return (int)Math.Floor(coins);
		}

		/// <summary>
		/// Share of the coin cycle passed since collectedAt; 1 or more when a whole cycle has run.
		/// </summary>
		private double GetCollectRate()
		{
			var cycle = increaseTime;
			if (cycle <= TimeSpan.Zero)
			{
				return 1.0;
			}
			return (double)(TimeProvider.time - collectedAt).Ticks / cycle.Ticks;
		}
		#endregion

		#region 表示
		/// <summary>
		/// Visible while nothing holds visibilityLock; locking or unlocking raises
		/// VISIBILITY_CHANGED.
		/// </summary>
		public Locker visibilityLock
		{
			get { return m_visibilityLock ?? (m_visibilityLock = new Locker(() => Emit(EventType.VISIBILITY_CHANGED))); }
		}

		public bool visible { get { return !visibilityLock.isLocked; } }

		public AssetLocation baseAsset
		{
			get { return def.GetBaseAsset(completed, rotation, 0, isLower, GetConnectivity(b => b.isRoad || b.isBridge), GetConnectivity(b => b.hasRail), GetConnectivity(b => b.isWaterway)); }
		}

		public AssetLocation materialAsset
		{
			get { return def.GetMaterialAsset(completed, rotation, 0, isLower, isRail && GetConnectivity(b => b.isRoad) > 0); }
		}

		/// <summary>
		/// One bit per Direction (1 << direction) whose neighbouring cell holds a building that
		/// matches; 0 while the building is not placed.
		/// </summary>
		private int GetConnectivity(Func<BuildingModel, bool> match)
		{
			if (parent == null)
			{
				return 0;
			}
			int connectivity = 0;
			foreach (Direction direction in Enum.GetValues(typeof(Direction)))
			{
				var other = parent.GetAt(pos + direction.GetVector());
				if (other != null && other != this && match(other))
				{
					connectivity |= 1 << (int)direction;
				}
			}
			return connectivity;
		}
		#endregion

		#region アクティブスキル
		/// <summary>
		/// A definition whose active skill stands in for this building's own for a while (the
		/// login slot shows its skill on the head building); null otherwise.
		/// </summary>
		internal BuildingDef m_temporaryActiveSkill;

		public void SetTemporaryActiveSkill(BuildingDef skill)
		{
			m_temporaryActiveSkill = skill;
		}

		public void ResetTemporaryActiveSkill()
		{
			m_temporaryActiveSkill = null;
		}

		/// <summary>
		/// The stand-in definition's skill while one is set; otherwise the skill of the
		/// building's definition at its level, or the definition's default skill.
		/// </summary>
		public BuildingActiveSkill activeSkill
		{
			get
			{
				if (m_temporaryActiveSkill != null)
				{
					return m_temporaryActiveSkill.activeSkill;
				}
				if (def == null)
				{
					return null;
				}
				var param = def.GetActiveSkillParam(level);
				return param != null ? param.activeSkill : def.activeSkill;
			}
		}

		public bool HasActiveSkill()
		{
			return activeSkill != null && !(activeSkill is NoneBuildingActiveSkill);
		}

		/// <summary>
		/// Set while the skill balloon is up, so the skill is not offered again.
		/// </summary>
		public bool IsDisplayingActiveSkillBalloon { get; set; }

		/// <summary>
		/// Offers the active skill again (the view puts its balloon back up).
		/// </summary>
		public void PrepareActiveSkill()
		{
			Emit(EventType.PREPARE_ACTIVE_SKILL);
		}

		/// <summary>
		/// The skill's cool time runs from time: the skill has been used, its balloon is down
		/// and it is offered again once the cool time has run.
		/// </summary>
		public void SetActiveSkillCoolTimeStart(DateTime time)
		{
			activeSkillInvokeAt = time;
			IsDisplayingActiveSkillBalloon = false;
		}

		/// <summary>
		/// When the cool time since the last use runs out.
		/// </summary>
		public DateTime GetActiveSkillAvailableTime()
		{
			var skill = activeSkill;
			return skill == null || skill.coolTime == null ? activeSkillInvokeAt : activeSkillInvokeAt + skill.coolTime;
		}

		public TimeSpan activeSkillRemainings { get { return GetActiveSkillAvailableTime() - TimeProvider.time; } }
		#endregion

		#region 昇格
		/// <summary>
		/// The building is being promoted (or levelled up) while it holds a promotion; the
		/// promotion is dropped when it completes.
		/// </summary>
		public bool toBePromoted { get { return m_promotion != null; } }

		public bool isPromoting { get { return toBePromoted; } }

		/// <summary>
		/// Promoting and its time has run out.
		/// </summary>
		public bool isPromotionCompletable { get { return isPromoting && m_promotion.GetRemainingTime(this) <= TimeSpan.Zero; } }
		#endregion

		#region 資源
		/// <summary>
		/// Set by ElectricityDispatcher and WaterDispatcher.
		/// </summary>
		public bool powerSupplied
		{
			get { return m_powerSupplied; }
			set
			{
				m_powerSupplied = value;
				UpdateInsufficient();
			}
		}

		public bool waterSupplied
		{
			get { return m_waterSupplied; }
			set
			{
				m_waterSupplied = value;
				UpdateInsufficient();
			}
		}

		private bool m_powerSupplied;
		private bool m_waterSupplied;

		public bool hasPower { get { return this.IsElectricitySupplier(); } }

		public bool hasWater { get { return this.IsWaterSupplier(); } }

		/// <summary>
		/// Every resource the building needs reaches it.
		/// </summary>
		public bool hasEnoughResource
		{
			get { return (!this.RequireElectricity() || powerSupplied) && (!this.RequireWater() || waterSupplied); }
		}

		/// <summary>
		/// Completed and supplied with what it needs, so its skills and production work.
		/// </summary>
		public bool available { get { return completed && hasEnoughResource; } }
		#endregion

		#region イベント
		public event Action<Event> OnEvent;

		public void Emit(EventType type = EventType.NONE, object param = null)
		{
			if (OnEvent != null)
			{
				OnEvent(new Event(this, type, param));
			}
		}
		#endregion


		#region 保存される値 (追加分)
		[SerializableField("damage"), Optional]
		protected XorInt m_damage;

		[SerializableField("damagedAt"), Optional]
		protected DateTime m_damagedAt;

		[SerializableField("lastAttackerExt"), Optional]
		protected string m_lastAttackerExt;
		#endregion

		#region 保存されない値 (追加分)
		private StationModel m_station;
		private HuntingModel m_hunting;
		private PromotionContext m_promotionContext;
		private bool m_isDirty;
		private DateTime m_cleanedAt = DateTimeUtil.NotStarted;
		private readonly HashSet<Vector2> m_reservedSheetPositions = new HashSet<Vector2>();
		private float m_speed = 1f;
		private float m_speedForProduce = 1f;
		#endregion

		#region 所有者 (追加分)
		/// <summary>
		/// A building whose owner left the room keeps standing with no owner (user id 0).
		/// </summary>
		public bool isEmpty { get { return user == null || user.id == 0; } }

		/// <summary>
		/// The building moves to user; listeners are told with CHANGE_OWNER. Buildings.ChangeOwner
		/// takes it out of the indexes around this call.
		/// </summary>
		public void ChangeOwner(Users.Ref user)
		{
			m_user = user;
			Emit(EventType.CHANGE_OWNER);
		}

		/// <summary>
		/// The owner left the room: the building stays behind without an owner.
		/// </summary>
		public void Left()
		{
			m_user = new Users.Ref(0);
			Emit(EventType.LEFT);
		}

		/// <summary>
		/// Kept away from npc strategies (set by the tutorial's npc instructions).
		/// </summary>
		public bool protectFromNpc { get; set; }

		/// <summary>
		/// Set while the tutorial has forced this building collectable; its next item collect goes
		/// out as a tutorial collect.
		/// </summary>
		public bool modifiedForTutorial { get; set; }

		public Position position { get { return new Position(m_x, m_y); } }
		#endregion

		#region 位置の変更
		/// <summary>
		/// Moves the building to pos with the given rotation. Callers take it out of the indexes
		/// around the call. A temporary move (a preview of a layout) leaves the stored shortage
		/// record where it was.
		/// </summary>
		public void Modify(Vector2 pos, bool rotation, bool temporary)
		{
			m_x = (int)pos.x;
			m_y = (int)pos.y;
			m_rotation = rotation;
			if (!temporary)
			{
				UpdateInsufficientByChangePosition();
			}
		}

		/// <summary>
		/// The state before a change, kept by Store so an update can compare against it.
		/// </summary>
		public StoredData last { get; private set; }

		/// <summary>
		/// Keeps the building's current figures in last.
		/// </summary>
		public void Store()
		{
			last = new StoredData
			{
				currentPeople = GetCurrentPeople(),
				peopleSupply = GetPeopleSupply(),
				water = water,
				waterPersent = waterRate,
				electricity = electricity,
				electricityPercent = electricityRate,
				increaseCoin = GetIncreaseCoin(),
				increaseCoinPersent = GetBaseIncreaseCoin() > 0 ? GetIncreaseCoin() / GetBaseIncreaseCoin() : 0,
				area = this.GetArea(),
				totalItem = this.HasProductItem() ? GetCollectableProductCount() : this.GetNumOfCollectableGenerateItem(),
				range = effectRange,
			};
		}

		/// <summary>
		/// The building leaves the field (sold, stored or replaced); views drop it.
		/// </summary>
		public void Delete()
		{
			Emit(EventType.DELETE);
		}

		/// <summary>
		/// Grants the rewards the definition gives for clearing this building away.
		/// </summary>
		public void Apply(UserModel user)
		{
			BuildingDeleteRewardDefExtension.Apply(this, user);
		}

		/// <summary>
		/// Cells the building occupies.
		/// </summary>
		public IEnumerable<Vector2> GetAreaPositions()
		{
			return this.GetArea();
		}

		/// <summary>
		/// Cells touching the building's sides.
		/// </summary>
		public IEnumerable<Vector2> GetNeighboringPositions()
		{
			return this.GetArea().GetNeighboringPositions();
		}

		/// <summary>
		/// Buildings touching this one's sides, each once; none while it is not placed.
		/// </summary>
		public IEnumerable<BuildingModel> neighborings
		{
			get
			{
				if (parent == null)
				{
					return Enumerable.Empty<BuildingModel>();
				}
				var result = new List<BuildingModel>();
				foreach (var position in GetNeighboringPositions())
				{
					var other = parent.GetAt(position);
					if (other != null && other != this && !result.Contains(other))
					{
						result.Add(other);
					}
				}
				return result;
			}
		}

		public IEnumerable<BuildingModel> neighboringRoads
		{
			get { return neighborings.Where(x => x.isRoad); }
		}

		/// <summary>
		/// Free cells around the building: its neighbouring cells less the blocked ones.
		/// </summary>
		public int blocksOpened
		{
			get { return Math.Max(0, GetNeighboringPositions().Count() - blocksClosed); }
		}

		/// <summary>
		/// Set by Roads while a bridge links this road to the road network.
		/// </summary>
		public bool isConnectedToRoadViaBridge { get; set; }

		/// <summary>
		/// Low-quality assets are chosen from now on when isLower is set; cached asset names are
		/// dropped so they are looked up again.
		/// </summary>
		public static void UpdateLowerSetting(bool lower)
		{
			if (isLower == lower)
			{
				return;
			}
			isLower = lower;
			foreach (var building in Def<BuildingDef>.GetAll())
			{
				building.PurgeLocationCache();
			}
		}
		#endregion

		#region パッシブスキルの効果
		/// <summary>
		/// Sums the percent rate and flat value of the parameter-changing skills of kind T that the
		/// buildings covering this one (itself included) hold and that reach this building.
		/// </summary>
		private void SumChangeParam<T>(out int rate, out int value)
		{
			rate = 0;
			value = 0;
			foreach (var supporter in supporters)
			{
				foreach (var skill in supporter.availablePassiveSkills)
				{
					var param = skill as IChangeParamPassiveSkill;
					if (param == null || !(skill is T))
					{
						continue;
					}
					if (!param.IsEffected(supporter, this))
					{
						continue;
					}
					rate += param.GetRate(supporter);
					value += param.GetValue(supporter);
				}
			}
		}

		/// <summary>
		/// Available buildings holding area skills of kind T (from the given index) whose skill
		/// reaches this building.
		/// </summary>
		private IEnumerable<STuple<BuildingModel, T>> GetAreaSkills<T>(UserBuildingIndexer holders) where T : class, IBuildingPassiveSkill
		{
			if (holders == null)
			{
				yield break;
			}
			foreach (var holder in holders.GetAll().Available().ToList())
			{
				foreach (var skill in holder.availablePassiveSkills.OfType<T>())
				{
					if (skill.IsEffected(holder, this))
					{
						yield return STuple.Create(holder, skill);
					}
				}
			}
		}

		private Buildings skillBuildings
		{
			get
			{
				if (parent != null)
				{
					return parent;
				}
				return Session.current != null ? Session.current.buildings : null;
			}
		}

		/// <summary>
		/// base raised by rate percent and then by value, never below zero.
		/// </summary>
		private static double Apply(double baseValue, int rate, int value)
		{
			return Math.Max(0.0, baseValue * (100 + rate) / 100.0 + value);
		}
		#endregion

		#region 人口
		/// <summary>
		/// How many people this building can house now: the parameter's capacity (the combined
		/// buildings' while a promotion is under way), changed by capacity skills of the covering
		/// buildings and by area capacity skills. A building that houses nobody stays at 0.
		/// </summary>
		public int GetCurrentPeopleCapacity()
		{
			int capacity = m_promotion is NormalBuildingPromotionModel ? m_promotion.PromoteBuildingsPeopleSum(this) : this.GetPeopleCapacity();
			if (capacity <= 0)
			{
				return 0;
			}
			int rate, value;
			SumChangeParam<IPeopleCapacityPassiveSkill>(out rate, out value);
			var buildings = skillBuildings;
			if (buildings != null)
			{
				foreach (var pair in GetAreaSkills<IAreaPeoplePassiveSkill>(buildings.areaPeopleCapacityPassiveSkill))
				{
					rate += pair.second.GetPeopleRate();
					value += pair.second.GetPeopleValue();
				}
			}
			return (int)Apply(capacity, rate, value);
		}

		/// <summary>
		/// People this building sends to the buildings it covers: the parameter's figure (the
		/// combined buildings' while a promotion is under way), changed by its own send-people
		/// skills and impact-area skills. It may be negative.
		/// </summary>
		public int GetPeopleSupply()
		{
			long supply = m_promotion is NormalBuildingPromotionModel ? m_promotion.GetPeopleSupply(this) : this.GetPeople();
			long changedValue = 0;
			float changedValueRate = 0f;
			// Send-people skills change the figure through ManipulatePeopleSupply; impact-area
			// skills add or take their value.
			foreach (var skill in availablePassiveSkills)
			{
				skill.ManipulatePeopleSupply(ref changedValue, ref changedValueRate);
				if (skill is ImpactareaPeopleCountUpPassiveSkill)
				{
					changedValue += Mathf.RoundToInt(skill.skillParam.value);
				}
				else if (skill is ImpactareaPeopleCountDownPassiveSkill)
				{
					changedValue -= Mathf.RoundToInt(skill.skillParam.value);
				}
			}
			return (int)(supply * (100f + changedValueRate) / 100f + changedValue);
		}

		/// <summary>
		/// People living here now: what the available buildings covering it send, up to the
		/// current capacity. A building that is not completed or lacks resources houses nobody.
		/// </summary>
		public long GetCurrentPeople()
		{
			if (!available)
			{
				return 0;
			}
			long capacity = GetCurrentPeopleCapacity();
			if (capacity <= 0)
			{
				return 0;
			}
			long supply = 0;
			foreach (var supporter in supporters)
			{
				if (supporter.available)
				{
					supply += supporter.GetPeopleSupply();
				}
			}
			return Math.Max(0, Math.Min(capacity, supply));
		}

		public int GetPeopleNow()
		{
			return (int)GetCurrentPeople();
		}

		/// <summary>
		/// Share of the current capacity that is filled, 0 for a building that houses nobody.
		/// </summary>
		public float peopleRate
		{
			get
			{
				var capacity = GetCurrentPeopleCapacity();
				return capacity > 0 ? (float)GetCurrentPeople() / capacity : 0f;
			}
		}
		#endregion

		#region 電力・水
		/// <summary>
		/// Electricity this building supplies: its parameter's output changed by its own energy
		/// skills and by area electricity skills.
		/// </summary>
		public int electricity
		{
			get
			{
				int basePower = this.GetElectricity();
				if (basePower <= 0)
				{
					return 0;
				}
				int power = basePower;
				foreach (var skill in availablePassiveSkills.OfType<EnergyElectricPassiveSkill>())
				{
					if (skill.IsEffected(this, this))
					{
						power += skill.GetEffectElectricValue(basePower);
					}
				}
				int rate = 0, value = 0;
				var buildings = skillBuildings;
				if (buildings != null)
				{
					foreach (var pair in GetAreaSkills<IAreaElectricityPassiveSkill>(buildings.areaElectricityEffectivePassiveSkills))
					{
						rate += pair.second.GetElectricityRate();
						value += pair.second.GetElectricityValue();
					}
				}
				return (int)Apply(power, rate, value);
			}
		}

		/// <summary>
		/// Water this building supplies: its parameter's output changed by its own energy skills
		/// and by area water skills, raised by the river rate while it is linked to a river.
		/// </summary>
		public int water
		{
			get
			{
				int baseWater = this.GetWater();
				if (baseWater <= 0)
				{
					return 0;
				}
				int supply = baseWater;
				foreach (var skill in availablePassiveSkills.OfType<EnergyWaterPassiveSkill>())
				{
					if (skill.IsEffected(this, this))
					{
						supply += skill.GetEffectWaterValue(baseWater);
					}
				}
				int rate = 0, value = 0;
				var buildings = skillBuildings;
				if (buildings != null)
				{
					foreach (var pair in GetAreaSkills<IAreaWaterPassiveSkill>(buildings.areaWaterEffectivePassiveSkills))
					{
						rate += pair.second.GetWaterRate();
						value += pair.second.GetWaterValue();
					}
				}
				double result = Apply(supply, rate, value);
				if (isConnectedToWaterEnhancer)
				{
					result *= ConstantsDef.Instance.riverMultiplier;
				}
				return (int)result;
			}
		}

		/// <summary>
		/// Electricity this building needs: the parameter's need (the combined buildings' while a
		/// promotion is under way), changed by need-electricity skills of the covering buildings.
		/// </summary>
		public int usedElectricity
		{
			get
			{
				int need = m_promotion is NormalBuildingPromotionModel ? m_promotion.GetNeedElectricity(this) : this.GetNeedElectricity();
				if (need <= 0)
				{
					return 0;
				}
				int rate, value;
				SumChangeParam<INeedElectricPassiveSkill>(out rate, out value);
				return (int)Apply(need, rate, value);
			}
		}

		public int usedWater
		{
			get
			{
				int need = m_promotion is NormalBuildingPromotionModel ? m_promotion.GetNeedWater(this) : this.GetNeedWater();
				if (need <= 0)
				{
					return 0;
				}
				int rate, value;
				SumChangeParam<INeedWaterPassiveSkill>(out rate, out value);
				return (int)Apply(need, rate, value);
			}
		}

		/// <summary>
		/// A water supplier whose neighbouring waterway reaches a river.
		/// </summary>
		public bool isConnectedToWaterEnhancer
		{
			get { return hasWater && neighborings.Any(x => x.isWaterway && x.connectedToRiver); }
		}

		/// <summary>
		/// Share of the supplier's output still unused after the last dispatch.
		/// </summary>
		public float electricityRate { get; set; }

		public float waterRate { get; set; }

		/// <summary>
		/// Amount a demander has received so far in the running dispatch.
		/// </summary>
		public int partialDemandingValue { get; set; }

		/// <summary>
		/// The supplier entry this supplier shares its output through in the running dispatch.
		/// </summary>
		public SupplierEntry supplierEntry { get; set; }

		/// <summary>
		/// How many road cells this supplier's resources travel.
		/// </summary>
		public int supplyingDistance
		{
			get { return (int)Math.Ceiling(def.supplierRange * ConstantsDef.Instance.resourceDistanceCoefficient); }
		}

		/// <summary>
		/// Completed roads and bridges carry electricity and water.
		/// </summary>
		public bool isResourceLine
		{
			get { return completed && (isRoad || isBridge || isRailCrossing); }
		}

		/// <summary>
		/// The resource state a layout preview works with, copied from the real state.
		/// </summary>
		public bool temporaryPowerSupplied { get; set; }

		public bool temporaryWaterSupplied { get; set; }

		public TransmittingRepresentation temporaryTransmitElectricity { get; set; }

		public TransmittingRepresentation temporaryTransmitWater { get; set; }

		public bool hasEnoughTemporaryResource
		{
			get { return (!this.RequireElectricity() || temporaryPowerSupplied) && (!this.RequireWater() || temporaryWaterSupplied); }
		}

		public void SetCurrentAsTemporary()
		{
			temporaryPowerSupplied = powerSupplied;
			temporaryWaterSupplied = waterSupplied;
		}
		#endregion

		#region 資源不足の記録
		/// <summary>
		/// The session's shortage records; a building taken out of the indexes for a change still
		/// finds them through the session.
		/// </summary>
		private InsufficientResources insufficients
		{
			get
			{
				var buildings = skillBuildings;
				return buildings != null ? buildings.insufficients : null;
			}
		}

		/// <summary>
		/// Keeps the shortage record in step with the resource state: a shortage starts a record,
		/// and the end of a shortage adds its length to the record's offset.
		/// </summary>
		private void UpdateInsufficient()
		{
			// Only placed buildings keep records; layout previews and stand-ins do not.
			var records = parent != null ? parent.insufficients : null;
			if (records == null || records.IsLocked() || !completed)
			{
				return;
			}
			var entry = records.Get(this);
			if (!hasEnoughResource)
			{
				if (entry == null)
				{
					entry = records.Add(this);
				}
				if (!entry.insufficientAt.HasValue)
				{
					entry.Insufficient(TimeProvider.time);
				}
			}
			else if (entry != null && entry.insufficientAt.HasValue)
			{
				entry.AddOffset(TimeProvider.time - entry.insufficientAt.Value);
			}
		}

		/// <summary>
		/// How long production has stood still for lack of resources: the recorded shortages plus
		/// the one still running.
		/// </summary>
		public TimeSpan GetCollectedAtOffset()
		{
			var records = insufficients;
			var entry = records != null ? records.Get(this) : null;
			if (entry == null)
			{
				return TimeSpan.Zero;
			}
			var offset = entry.collectedAtOffset ?? TimeSpan.Zero;
			if (entry.insufficientAt.HasValue && TimeProvider.time > entry.insufficientAt.Value)
			{
				offset += TimeProvider.time - entry.insufficientAt.Value;
			}
			return offset;
		}

		/// <summary>
		/// Starts the shortage offset again from zero, keeping a shortage that is still running.
		/// </summary>
		private void ResetCollectedAtOffset()
		{
			var records = insufficients;
			if (records == null || records.IsLocked())
			{
				return;
			}
			var entry = records.Get(this);
			if (entry == null)
			{
				return;
			}
			bool running = entry.insufficientAt.HasValue;
			records.Remove(this);
			if (running)
			{
				records.Add(this).Insufficient(TimeProvider.time);
			}
			records.isDirty = true;
		}

		/// <summary>
		/// Drops the building's shortage record (the building leaves the field).
		/// </summary>
		public void PurgeInsufficients()
		{
			var records = insufficients;
			if (records == null)
			{
				return;
			}
			if (records.Get(this) != null)
			{
				records.Remove(this);
				records.isDirty = true;
			}
		}

		/// <summary>
		/// The shortage record follows the building to its new cell.
		/// </summary>
		public void UpdateInsufficientByChangePosition()
		{
			var records = insufficients;
			var entry = records != null ? records.Get(this) : null;
			if (entry != null)
			{
				entry.pos = pos;
				records.isDirty = true;
			}
		}
		#endregion

		#region コイン
		/// <summary>
		/// Coins one full cycle holds by the parameter alone.
		/// </summary>
		public double GetBaseIncreaseCoin()
		{
			return buildingParam == null ? 0.0 : buildingParam.GetIncreaseCoin();
		}

		/// <summary>
		/// Coins one full cycle holds: the parameter's figure changed by the coin-capacity skills
		/// of the covering buildings and by area coin skills.
		/// </summary>
		public double GetIncreaseCoin()
		{
			double baseCoin = GetBaseIncreaseCoin();
			if (baseCoin <= 0)
			{
				return baseCoin;
			}
			int rate, value;
			SumChangeParam<ICoinCapacityPassiveSkill>(out rate, out value);
			var buildings = skillBuildings;
			if (buildings != null)
			{
				foreach (var pair in GetAreaSkills<IAreaCoinPassiveSkill>(buildings.areaCoinEffectivePassiveSkills))
				{
					rate += pair.second.GetCoinRate();
					value += pair.second.GetCoinValue();
				}
			}
			return Apply(baseCoin, rate, value);
		}

		/// <summary>
		/// The coin cycle restarts from time (a skill emptied it).
		/// </summary>
		public void ResetCoin(DateTime time)
		{
			collectedAt = time;
			Emit(EventType.RESET_COLLECT_COIN);
		}

		/// <summary>
		/// The coin cycle is moved to collectedAt so that it is full now.
		/// </summary>
		public void BoostCoin(DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
			Emit(EventType.BOOST_COIN);
		}

		/// <summary>
		/// Tickets moved the coin cycle back to collectedAt.
		/// </summary>
		public void FasterCoin(DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
			Emit(EventType.BOOST_COIN);
		}

		/// <summary>
		/// A train stop moved the cycle (coins or generated items) back to collectedAt.
		/// </summary>
		public void FasterFromTrain(DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
		}

		/// <summary>
		/// A train stop can speed this building up while it is running and not yet full.
		/// </summary>
		public bool IsBoostableFromTrain()
		{
			if (!available || this.IsLocked())
			{
				return false;
			}
			if (this.HasGenerateItem())
			{
				return this.GetRateOfGenerateItem() < 1f;
			}
			return this.CanProduceCoin() && GetCollectStatus() != CollectStatus.COMPLETE;
		}

		/// <summary>
		/// The coins were collected (the action already set collectedAt and credited them).
		/// </summary>
		public void Collect(UserModel user, int coin)
		{
			Emit(EventType.COLLECTED, new RewardEventArgs { coin = coin });
		}

		/// <summary>
		/// Coins piled up over time while the player was away: whole and partial cycles count.
		/// </summary>
		public int GetOfflineCollectableCoin(TimeSpan time)
		{
			var cycle = increaseTime;
			if (!completed || !this.CanProduceCoin() || cycle <= TimeSpan.Zero || time <= TimeSpan.Zero)
			{
				return 0;
			}
			return Round.ToInt(increaseCoin * time.Ticks / cycle.Ticks);
		}

		public void OfflineCollect(int coin, DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
			Emit(EventType.COLLECTED, new RewardEventArgs { coin = coin });
		}

		/// <summary>
		/// Whole coin cycles run from collectedAt up to until.
		/// </summary>
		public int GetCollectTimes(DateTime until)
		{
			var cycle = increaseTime;
			if (cycle <= TimeSpan.Zero || until <= collectedAt)
			{
				return 0;
			}
			return (int)((until - collectedAt).Ticks / cycle.Ticks);
		}

		/// <summary>
		/// The collection time after taking the whole cycles run up to until.
		/// </summary>
		public DateTime GetLogoutCollectTime(DateTime until)
		{
			return collectedAt + TimeSpan.FromTicks(increaseTime.Ticks * GetCollectTimes(until));
		}

		public void SetCollectedAt(DateTime time)
		{
			collectedAt = time;
			Emit(EventType.COLLECTED);
		}

		/// <summary>
		/// A skill speeds coin collection up by coefficient from start to complete.
		/// </summary>
		public void HighSpeedCollect(DateTime start, DateTime complete, string abilityHash, float coefficient)
		{
			foreach (var old in abilities.OfType<HighSpeedCollectAbilityModel>().ToList())
			{
				abilities.Remove(old);
			}
			abilities.Add(new HighSpeedCollectAbilityModel(start, complete, abilityHash, coefficient));
			Emit(EventType.HIGH_SPEED_COLLECT);
		}

		/// <summary>
		/// How full the building is, in percent of one cycle: its product, generated items or
		/// coins.
		/// </summary>
		public int CollectSavingRate()
		{
			if (this.HasProductItem())
			{
				var item = productItem.GetItem(0);
				if (productItem.isCompletedItem(this, 0) || item == null || item.time.TotalSeconds <= 0)
				{
					return 100;
				}
				var elapsed = (TimeProvider.time - productItem.GetStartedAt(this)).Mul(speedForProduce);
				return (int)(100 * Math.Max(0.0, elapsed.TotalSeconds) / item.time.TotalSeconds);
			}
			if (this.HasGenerateItem())
			{
				return (int)(100 * this.GetRateOfGenerateItem());
			}
			if (this.CanProduceCoin())
			{
				return (int)(100 * Math.Min(1.0, GetCollectRate()));
			}
			return 0;
		}

		/// <summary>
		/// When the running cycle is full: coins by increaseTime, generated items by the item's
		/// time at the production speed, shortages added.
		/// </summary>
		public DateTime collectableTime
		{
			get
			{
				if (this.HasGenerateItem())
				{
					var item = this.GetGenerateItem();
					var speed = speedForProduce > 0 ? speedForProduce : 1f;
					return collectedAt + GetCollectedAtOffset() + TimeSpan.FromTicks((long)(((TimeSpan)item.time).Ticks / speed));
				}
				return collectedAt + increaseTime;
			}
		}
		#endregion

		#region 速度
		/// <summary>
		/// Construction speed coefficient.
		/// </summary>
		public float speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		/// <summary>
		/// Production speed coefficient: elapsed production time counts this many times over.
		/// </summary>
		public float speedForProduce
		{
			get { return m_speedForProduce; }
		}

		/// <summary>
		/// Production time run since collectedAt at the production speed, leaving out the time the
		/// building stood still for lack of resources.
		/// </summary>
		public TimeSpan timeElapsedForProduce
		{
			get
			{
				var elapsed = TimeProvider.time - collectedAt - GetCollectedAtOffset();
				if (elapsed <= TimeSpan.Zero)
				{
					return TimeSpan.Zero;
				}
				return elapsed.Mul(speedForProduce);
			}
		}

		/// <summary>
		/// Production runs from start at coefficient; start leaves the shortage time out, so it is
		/// put back into collectedAt.
		/// </summary>
		public void SetProducingInfo(DateTime start, float coefficient)
		{
			m_speedForProduce = coefficient;
			m_collectedAt = start + GetCollectedAtOffset();
			Emit(EventType.SET_SPEED);
		}

		/// <summary>
		/// Construction runs from start at coefficient.
		/// </summary>
		public void SetCompleteInfo(DateTime start, int coefficient)
		{
			m_speed = coefficient;
			m_buildStartedAt = start;
			Emit(EventType.SET_SPEED);
		}
		#endregion

		#region 自動生産アイテム
		public bool isGenerateItem { get { return this.HasGenerateItem(); } }

		/// <summary>
		/// Items one full cycle yields: the definition's count plus the skill bonus, at least one.
		/// None for a building that generates nothing.
		/// </summary>
		public int GetGenerateItemCount()
		{
			var item = this.GetGenerateItem();
			if (item == null)
			{
				return 0;
			}
			return Math.Max(1, item.count + this.GetAmountOfChangeItem(item.count));
		}

		/// <summary>
		/// Skill bonus this building (as a supporter) gives to target's generated items: percent
		/// rate and flat value of its item skills that reach target.
		/// </summary>
		public void GetIncreaseItemEffectedValue(BuildingModel target, out int rate, out int value)
		{
			rate = 0;
			value = 0;
			foreach (var skill in availablePassiveSkills)
			{
				var param = skill as IChangeParamPassiveSkill;
				if (param == null || !(skill is IItemPassiveSkill))
				{
					continue;
				}
				if (!param.IsEffected(this, target))
				{
					continue;
				}
				rate += param.GetRate(this);
				value += param.GetValue(this);
			}
		}

		/// <summary>
		/// The same bonus for target's selective products.
		/// </summary>
		public void GetIncreaseProductEffectedValue(BuildingModel target, out int rate, out int value)
		{
			GetIncreaseItemEffectedValue(target, out rate, out value);
		}

		/// <summary>
		/// Generated items were collected: they go to user's items and a new cycle runs from
		/// collectedAt.
		/// </summary>
		public void CollectItem(UserModel user, BuildingModel building, int count, DateTime collectedAt)
		{
			var item = this.GetGenerateItem();
			var collected = new List<ItemModel>();
			if (item != null && count > 0)
			{
				user.items.Add(item.item, (uint)count);
				collected.Add(new ItemModel(item.item, count));
			}
			this.collectedAt = collectedAt;
			ResetCollectedAtOffset();
			Emit(EventType.COLLECTEDITEM, collected);
		}

		/// <summary>
		/// Gold filled the running cycle: it is moved back to collectedAt.
		/// </summary>
		public void BoostItem(UserModel user, DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
			Emit(EventType.BOOST_COLLECTITEM);
		}

		/// <summary>
		/// Tickets moved the running cycle back to collectedAt.
		/// </summary>
		public void FasterItem(DateTime collectedAt)
		{
			this.collectedAt = collectedAt;
			Emit(EventType.BOOST_COLLECTITEM);
		}
		#endregion

		#region 選択式生産アイテム
		/// <summary>
		/// The item can be collected when the first queued product is finished.
		/// </summary>
		public bool isCollectableProductItem
		{
			get { return GetCollectableProductCount() > 0; }
		}

		/// <summary>
		/// Finished products at the head of the queue.
		/// </summary>
		public int GetCollectableProductCount()
		{
			if (productItem == null)
			{
				return 0;
			}
			int count = 0;
			while (count < productItem.GetItemNum() && productItem.isCompletedItem(this, count))
			{
				count++;
			}
			return count;
		}

		/// <summary>
		/// The items the finished products hold, with the skill rate applied.
		/// </summary>
		public List<ItemModel> GetCollectableProduct()
		{
			var result = new List<ItemModel>();
			int rate = this.GetAmountOfChangeProductItemRate();
			int count = GetCollectableProductCount();
			for (int i = 0; i < count; i++)
			{
				var items = productItem.GetResult(i);
				if (items == null)
				{
					continue;
				}
				foreach (var item in items)
				{
					result.Add(new UpgradeItemModel(item.item, item.count * rate / 100, item.rarity));
				}
			}
			return result;
		}

		public List<ItemModel> GetCollectableItems()
		{
			return GetCollectableProduct();
		}

		/// <summary>
		/// Takes the first count finished products into user's items, with rate percent applied;
		/// the next product starts where the taken one ended.
		/// </summary>
		public void CollectProduct(UserModel user, BuildingModel building, int count, int rate)
		{
			var collected = new List<UpgradeItemModel>();
			if (productItem == null)
			{
				return;
			}
			if (VersionContext.IsCompatibleWith(App.VersionNumber.FixProductItemInsufficient))
			{
				// The time production stood still moves into the stored start, so the record can
				// begin again from zero.
				productItem.AddStartedAt(GetCollectedAtOffset());
				ResetCollectedAtOffset();
			}
			for (int i = 0; i < count && productItem.GetItemNum() > 0; i++)
			{
				var def = productItem.GetItem(0);
				var items = productItem.GetResult(0);
				if (items != null)
				{
					foreach (var item in items)
					{
						int num = item.count * (rate > 0 ? rate : 100) / 100;
						if (num <= 0)
						{
							continue;
						}
						user.items.Add(item.item, (uint)num);
						collected.Add(new UpgradeItemModel(item.item, num, item.rarity));
					}
				}
				if (def != null)
				{
					productItem.AddStartedAt(def.time);
				}
				productItem.RemoveFirstItem();
			}
			Emit(EventType.COLLECTEDITEM, collected);
		}

		/// <summary>
		/// Queues item for production; an empty queue starts at once, without the shortages
		/// recorded before it.
		/// </summary>
		public void StartProduct(UserModel user, Def<BuildingProductItemDef>.Ref item)
		{
			if (m_productItem == null || m_productItem.GetItemNum() == 0)
			{
				ResetCollectedAtOffset();
			}
			if (m_productItem == null)
			{
				m_productItem = new ProductItemModel(item.Value);
			}
			else
			{
				m_productItem.AddReservingItem(item);
			}
			EmitAfterModification(EventType.START_PRODUCE, item.Value);
		}

		/// <summary>
		/// The server's results for the queued products arrived.
		/// </summary>
		public void UpdateProduct(List<ProductUpgradeItemModel> products)
		{
			if (m_productItem != null && products != null)
			{
				m_productItem.SetProducts(products);
			}
			EmitAfterModification(EventType.NONE);
		}

		/// <summary>
		/// Moves the first product's start to startedAt (shortage time left out).
		/// </summary>
		private void SetProductStartedAt(DateTime startedAt)
		{
			if (m_productItem == null)
			{
				return;
			}
			if (VersionContext.IsCompatibleWith(App.VersionNumber.FixProductItemInsufficient))
			{
				startedAt -= GetCollectedAtOffset();
			}
			m_productItem.SetStartedAt(startedAt);
		}

		/// <summary>
		/// Gold finished the first product: it started at startedAt.
		/// </summary>
		public void BoostProduct(UserModel user, DateTime startedAt)
		{
			SetProductStartedAt(startedAt);
			Emit(EventType.BOOST_PRODUCT);
		}

		/// <summary>
		/// Tickets moved the first product's start back to startedAt.
		/// </summary>
		public void FasterProduct(UserModel user, DateTime startedAt)
		{
			SetProductStartedAt(startedAt);
			Emit(EventType.BOOST_PRODUCT);
		}

		/// <summary>
		/// Products come from a plant skill of the building.
		/// </summary>
		public bool isPlant
		{
			get { return availablePassiveSkills.OfType<PlantItemPassiveSkill>().Any(); }
		}

		/// <summary>
		/// A building whose plant skill opens at a higher level.
		/// </summary>
		public bool isPlantSite
		{
			get { return def != null && !isPlant && def.passiveSkills != null && def.passiveSkills.OfType<PlantItemPassiveSkill>().Any(); }
		}

		/// <summary>
		/// A building that generates items only at a higher level.
		/// </summary>
		public bool isGenerateSite
		{
			get { return def != null && !isGenerateItem && def.lastParam != null && def.lastParam.HasGenerateItem(); }
		}
		#endregion

		#region 回収・ブースト
		/// <summary>
		/// Something is filling up that gold can finish now: a product, generated items or coins.
		/// </summary>
		public bool isBoostItem
		{
			get
			{
				if (!completed || toBePromoted)
				{
					return false;
				}
				if (this.HasProductItem())
				{
					return !productItem.isCompletedItem(this, 0);
				}
				if (this.HasGenerateItem())
				{
					return this.GetRateOfGenerateItem() < 1f;
				}
				return this.CanProduceCoin() && GetCollectStatus() != CollectStatus.COMPLETE;
			}
		}

		/// <summary>
		/// A boost can run now: there is something to finish and the building works.
		/// </summary>
		public bool isBoostable
		{
			get { return isBoostItem && available && !this.IsLocked() && !this.IsBrokenRestore(); }
		}

		/// <summary>
		/// One gold boost that fills every coin building of user that is not full: the coins they
		/// would hold and the gold their remaining time costs.
		/// </summary>
		public BoostAllCoinAction GetAllBoostAction(UserModel user)
		{
			var targets = user.buildings.coinBuildings[user]
				.Where(x => x.completed && x.available && !x.IsLocked() && x.CanProduceCoin())
				.Where(x => x.GetCollectStatus() != CollectStatus.COMPLETE)
				.ToList();
			int coin = 0;
			long gold = 0;
			foreach (var building in targets)
			{
				coin += (int)Math.Floor(building.increaseCoin) - building.GetCollectableCoins(user);
				var left = building.increaseTime - (TimeProvider.time - building.collectedAt);
				if (left > TimeSpan.Zero)
				{
					gold += (int)PriceModel.TimeBoostGold(left).gold;
				}
			}
			return new BoostAllCoinAction(targets, coin, (int)gold);
		}
		#endregion

		#region ハプニング
		/// <summary>
		/// The happening on this building, or null.
		/// </summary>
		public BuildingHappeningModel happening
		{
			get
			{
				var session = Session.current;
				if (session == null || session.happenings == null || string.IsNullOrEmpty(hash))
				{
					return null;
				}
				return session.happenings.GetByBuildingModel(this);
			}
		}

		public bool hasHappening { get { return happening != null; } }

		/// <summary>
		/// The happening's definition is of kind T.
		/// </summary>
		public bool IsHappening<T>() where T : HappeningDef
		{
			var h = happening;
			return h != null && h.def is T;
		}

		/// <summary>
		/// A building whose happening spreads over this one; set by HappeningEffectIndexer.
		/// </summary>
		public BuildingModel indirectHappeningBuilding { get; set; }

		/// <summary>
		/// The happening that affects this building: its own, or the one spreading from a
		/// neighbour.
		/// </summary>
		public HappeningModel happeningEffect
		{
			get
			{
				var own = happening;
				if (own != null)
				{
					return own;
				}
				return indirectHappeningBuilding != null ? indirectHappeningBuilding.happening : null;
			}
		}

		public bool hasHappeningEffect { get { return happeningEffect != null; } }

		/// <summary>
		/// Tint for the happening that affects this building; white without one.
		/// </summary>
		public Color GetTroubleColor()
		{
			var effect = happeningEffect;
			return effect != null ? effect.color : Color.white;
		}

		/// <summary>
		/// Cells the own happening has spread over.
		/// </summary>
		public RectArea GetHappeningArea()
		{
			var h = happening;
			return h == null ? this.GetArea() : this.GetArea().GetExpandedArea(h.GetRange());
		}

		/// <summary>
		/// Cells the own happening can spread over at most; fixed while the happening lasts.
		/// </summary>
		public RectArea GetMaxHappeningArea()
		{
			var h = happening;
			return h == null ? this.GetArea() : this.GetArea().GetExpandedArea(h.def.GetMaxRange());
		}

		/// <summary>
		/// The building's active skill rescues happenings of type.
		/// </summary>
		public bool IsRescuableHappening(HappeningType type)
		{
			var skill = activeSkill as HappeningBuildingActiveSkill;
			return skill != null && skill.skillParam != null && skill.skillParam.happeningType == type;
		}

		/// <summary>
		/// Buildings within this rescuer's effect area whose happening it can rescue.
		/// </summary>
		public IEnumerable<BuildingModel> GetRescueBuildings()
		{
			var buildings = skillBuildings;
			if (buildings == null || !HasActiveSkill())
			{
				return Enumerable.Empty<BuildingModel>();
			}
			return buildings.GetAffectedBuildings(this)
				.Where(x => x.user.IsSameUserOrTeam(user))
				.Where(x => x.hasHappening && IsRescuableHappening(x.happening.type))
				.ToList();
		}

		/// <summary>
		/// Available buildings of the same owner or team whose effect area covers this one and
		/// that can rescue its happening.
		/// </summary>
		public IEnumerable<BuildingModel> rescueBuildings
		{
			get
			{
				var h = happening;
				var buildings = skillBuildings;
				if (h == null || buildings == null)
				{
					return Enumerable.Empty<BuildingModel>();
				}
				var type = h.type;
				return buildings.GetAffectBuildings(this)
					.Where(x => x != this && x.available && x.user.IsSameUserOrTeam(user))
					.Where(x => x.IsRescuableHappening(type))
					.ToList();
			}
		}

		public bool hasRescueBuilding { get { return rescueBuildings.Any(); } }

		/// <summary>
		/// An available building covering this one prevents happenings of type.
		/// </summary>
		public bool InPreventionHappening(HappeningType type)
		{
			var buildings = skillBuildings;
			if (buildings == null)
			{
				return false;
			}
			foreach (var holder in buildings.GetAffectBuildings(this))
			{
				if (!holder.available)
				{
					continue;
				}
				foreach (var skill in holder.availablePassiveSkills.OfType<HappeningPreventionPassiveSkill>())
				{
					var param = skill.skillParam as HappeningPreventionPassiveSkill.HappeningSkillParam;
					if (param != null && param.happeningType == type && skill.IsEffected(holder, this))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A defence area active on a building covering this one keeps happenings and events off
		/// it.
		/// </summary>
		public bool isDefended
		{
			get
			{
				var buildings = skillBuildings;
				if (buildings == null)
				{
					return false;
				}
				return buildings.GetAffectBuildings(this)
					.Any(x => x.abilities != null && x.abilities.OfType<DefenceAreaAbilityModel>().Any(a => a.available));
			}
		}

		/// <summary>
		/// The happening joins the session and starts on this building.
		/// </summary>
		public void StartHappening(BuildingHappeningModel happening)
		{
			Session.current.happenings.Add(happening);
			EmitAfterModification(EventType.HAPPENING_START, happening);
		}

		/// <summary>
		/// A rescue reached the happening.
		/// </summary>
		public void UpdateHappening(RescueHappeningAction.HappeningResuceSendData data, StaffDef staff)
		{
			var h = happening;
			if (h == null)
			{
				return;
			}
			h.Update(data, staff);
			EmitAfterModification(EventType.HAPPENING_RESCUE, h);
		}

		/// <summary>
		/// The happening was solved and leaves the session.
		/// </summary>
		public void CompleteHappening()
		{
			var h = happening;
			if (h == null)
			{
				return;
			}
			h.completed = true;
			Session.current.happenings.Remove(h);
			EmitAfterModification(EventType.HAPPENING_COMPLETE, h);
		}

		/// <summary>
		/// The happening ran out unsolved: it leaves the session and leaves the building in the
		/// state its definition gives (a fire leaves it burnt).
		/// </summary>
		public void FailedHappening(DateTime time, string abilityHash)
		{
			var h = happening;
			if (h == null)
			{
				return;
			}
			var ability = h.def.GetUnsupportAbilityModel(time, abilityHash);
			if (ability != null)
			{
				abilities.Add(ability);
			}
			Session.current.happenings.Remove(h);
			EmitAfterModification(EventType.HAPPENING_FAIL, h);
		}
		#endregion

		#region ハンティング
		/// <summary>
		/// The hunt whose target sits on this building, or null.
		/// </summary>
		public HuntingModel hunting { get { return m_hunting; } }

		public void SetHuntingTarget(HuntingModel hunt)
		{
			bool had = m_hunting != null;
			m_hunting = hunt;
			if (hunt != null)
			{
				Emit(EventType.HUNTING_SET, hunt);
			}
			else if (had)
			{
				Emit(EventType.HUNTING_AWAY);
			}
		}

		/// <summary>
		/// The target on this building was caught.
		/// </summary>
		public void TouchHuntingTarget()
		{
			var hunt = m_hunting;
			m_hunting = null;
			Emit(EventType.HUNTING_CATCH, hunt);
		}

		/// <summary>
		/// user searched this building for the target and missed.
		/// </summary>
		public void SearchHuntingTarget(UserModel user)
		{
			Emit(EventType.HUNTING_TAP, user);
		}
		#endregion

		#region 釣り
		/// <summary>
		/// The fishing courses this building offers at its level.
		/// </summary>
		public List<FishingDef> fishingDefs
		{
			get
			{
				if (def == null)
				{
					return new List<FishingDef>();
				}
				return Def<FishingDef>.GetAll()
					.Where(x => x.buildingParam != null && x.buildingParam.building == def && x.buildingParam.level <= level)
					.ToList();
			}
		}

		public bool isFishing { get { return fishingDefs.Any(); } }

		/// <summary>
		/// The fishing running on this building, or null.
		/// </summary>
		public FishingModel fish
		{
			get
			{
				var session = Session.current;
				return session == null || session.fishings == null ? null : session.fishings.Get(this);
			}
		}

		/// <summary>
		/// The acting user pays price and this building starts fishing course def now.
		/// </summary>
		public void StartFishing(FishingDef def, PriceModel price)
		{
			var session = Session.current;
			session.user.Pay(price);
			session.fishings.Add(new FishingModel(this, def, TimeProvider.time));
			session.user.SetDirty(false, false);
			Emit(EventType.FISHING_START, def);
		}

		/// <summary>
		/// A skill finishes the running fishing at once.
		/// </summary>
		public void BoostFishingSkill()
		{
			var running = fish;
			if (running == null)
			{
				return;
			}
			running.endFishingAt = TimeProvider.time;
			Emit(EventType.FISHING_BOOST);
		}
		#endregion

		#region 採掘
		public MiningDef miningDef { get { return def == null ? null : MiningDef.Get(def); } }

		/// <summary>
		/// The session's mining state of this building's mine.
		/// </summary>
		public MiningModel miningModel
		{
			get { return Session.current == null || Session.current.minings == null ? null : Session.current.minings.GetFromBuildingModel(this); }
		}
		#endregion

		#region 改装
		/// <summary>
		/// The remodels of every remodel definition of the building.
		/// </summary>
		public List<BuildingRemodelModel> remodels
		{
			get
			{
				var session = Session.current;
				if (session == null || session.remodels == null || def == null)
				{
					return new List<BuildingRemodelModel>();
				}
				return session.remodels.GetFromBuildingModel(this);
			}
		}

		public int completeRemodelCount { get { return remodels.Count(x => x.isCompleted); } }

		/// <summary>
		/// A released remodel is still to be done.
		/// </summary>
		public bool anyDevelopmentableRemodel { get { return remodels.Any(x => x.isRelease && !x.isCompleted); } }

		/// <summary>
		/// The definition's passive skill that completing remodel switches on.
		/// </summary>
		public BuildingPassiveSkill GetRemodelLinkedPassiveSkill(BuildingRemodelDef remodel)
		{
			if (def == null || def.passiveSkills == null || remodel == null)
			{
				return null;
			}
			return def.passiveSkills.FirstOrDefault(x =>
			{
				var condition = x.condition as CompleteRemodelBuildingCondition;
				return condition != null && condition.remodel.id == remodel.id;
			});
		}
		#endregion

		#region 研究所
		/// <summary>
		/// A laboratory that develops buildings (its parameter row is one the login lists).
		/// </summary>
		public bool isLabo
		{
			get
			{
				var session = Session.current;
				return session != null && session.developLaboParamIds != null && buildingParam != null && session.developLaboParamIds.Contains(buildingParam.id);
			}
		}

		/// <summary>
		/// A laboratory that recycles buildings.
		/// </summary>
		public bool isRecycleLabo
		{
			get
			{
				var session = Session.current;
				return session != null && session.recycleLaboParamIds != null && buildingParam != null && session.recycleLaboParamIds.Contains(buildingParam.id);
			}
		}
		#endregion

		#region 鉄道
		/// <summary>
		/// The train set on this depot: the one set last, the one the login lists, or the depot's
		/// own default train.
		/// </summary>
		public StationModel station
		{
			get
			{
				if (m_station == null && Session.current != null && Session.current.stations != null)
				{
					m_station = Session.current.stations.FirstOrDefault(x => x.buildingHash == hash);
				}
				if (m_station == null && def != null && def.isRailwayDepot)
				{
					var train = GetDefaultTrain();
					if (train != null)
					{
						m_station = new StationModel(this, train);
					}
				}
				return m_station;
			}
			set
			{
				m_station = value;
			}
		}

		/// <summary>
		/// The train the depot's skill comes with, free of charge.
		/// </summary>
		public TrainDef GetDefaultTrain()
		{
			if (def == null || def.passiveSkills == null)
			{
				return null;
			}
			var depot = def.passiveSkills.OfType<RailwayDepotPassiveSkill>().FirstOrDefault();
			return depot != null && depot.depotSkill != null ? depot.depotSkill.train : null;
		}
		#endregion

		#region 温泉・レストラン
		private RestaurantSheetPassiveSkill sheetSkill
		{
			get { return availablePassiveSkills.OfType<RestaurantSheetPassiveSkill>().FirstOrDefault(); }
		}

		/// <summary>
		/// Seats of a spa or restaurant sheet building, relative to the building.
		/// </summary>
		public List<Vector2> sheetPositions
		{
			get
			{
				var skill = sheetSkill;
				return skill == null || skill.sheetParam == null || skill.sheetParam.m_posList == null ? new List<Vector2>() : skill.sheetParam.m_posList;
			}
		}

		/// <summary>
		/// The sheet needs cleaning; cleaning it (setting false) starts its clean time again.
		/// </summary>
		public bool isDirty
		{
			get { return m_isDirty; }
			set
			{
				if (m_isDirty && !value)
				{
					m_cleanedAt = TimeProvider.time;
				}
				m_isDirty = value;
			}
		}

		/// <summary>
		/// When the sheet turns dirty: its clean time after the last cleaning (or completion).
		/// </summary>
		public DateTime GetDirtyTime()
		{
			var skill = sheetSkill;
			var from = DateTimeUtil.IsValid(m_cleanedAt) ? m_cleanedAt : completedAt;
			int seconds = skill != null && skill.sheetParam != null ? skill.sheetParam.m_time : 0;
			return from + TimeSpan.FromSeconds(seconds);
		}

		/// <summary>
		/// A guest sat down and was served.
		/// </summary>
		public bool isServed { get; set; }

		/// <summary>
		/// Takes a free seat of the sheet for a guest; the first seat when all are taken.
		/// </summary>
		public Vector2 ReservePos()
		{
			var positions = sheetPositions;
			var free = positions.Where(x => !m_reservedSheetPositions.Contains(x)).ToList();
			var pos = free.Count > 0 ? UnityUtils.Choose(free) : positions.FirstOrDefault();
			m_reservedSheetPositions.Add(pos);
			return pos;
		}

		public void ReleasePos(Vector2 pos)
		{
			m_reservedSheetPositions.Remove(pos);
		}

		/// <summary>
		/// Coins the sheet earns per guest: the building's coin figure changed by the spa-coin
		/// skills of the covering buildings.
		/// </summary>
		public long GetSpaCoinValue()
		{
			int rate, value;
			SumChangeParam<ISpaCoinPassiveSkill>(out rate, out value);
			return (long)Apply(GetIncreaseCoin(), rate, value);
		}

		/// <summary>
		/// Targets the register hit while the player was away, and the coins it earned.
		/// </summary>
		public List<BattleTargetModel> offlineTargets { get; set; }

		public int offlineCount { get; set; }
		#endregion

		#region 建設
		/// <summary>
		/// Needs no construction time, so no progress bar is shown.
		/// </summary>
		public bool completeAutomatically { get { return buildingParam != null && this.CanCompleteAutomatically(); } }

		/// <summary>
		/// Construction finished: the coin cycle starts now.
		/// </summary>
		public void Complete(UserModel user)
		{
			completed = true;
			m_collectedAt = TimeProvider.time;
			Emit(EventType.COMPLETED, new RewardEventArgs
			{
				people = GetPeopleSupply(),
				electricity = electricity,
				water = water,
			});
		}

		/// <summary>
		/// Tickets took fasterTime off the construction.
		/// </summary>
		public void FasterComplete(UserModel user, TimeSpan fasterTime)
		{
			buildStartedAt = buildStartedAt - fasterTime;
			Emit(EventType.BOOST_BUILDING_TIME);
		}

		/// <summary>
		/// A building that has not been placed yet is finished at once.
		/// </summary>
		public void CompleteNow(UserModel user)
		{
			m_buildStartedAt = TimeProvider.time - needTime;
			completed = true;
			m_collectedAt = TimeProvider.time;
		}

		/// <summary>
		/// The construction time has run out (the tutorial skips the wait).
		/// </summary>
		public void ForceCompletable()
		{
			m_buildStartedAt = TimeProvider.time - needTime;
			Emit(EventType.COMPLETABLE);
		}

		/// <summary>
		/// The running cycle is full at once (the tutorial skips the wait); the next item collect
		/// goes out as a tutorial collect.
		/// </summary>
		public void ForceCollectable()
		{
			if (this.HasProductItem())
			{
				var item = productItem.GetItem(0);
				if (item != null)
				{
					SetProductStartedAt(TimeProvider.time - (TimeSpan)item.time);
				}
			}
			else if (this.HasGenerateItem())
			{
				var item = this.GetGenerateItem();
				m_collectedAt = TimeProvider.time - GetCollectedAtOffset() - TimeSpan.FromTicks((long)(((TimeSpan)item.time).Ticks / (speedForProduce > 0 ? speedForProduce : 1f)));
			}
			else
			{
				m_collectedAt = TimeProvider.time - increaseTime;
			}
			modifiedForTutorial = true;
			Emit(EventType.RESET_COLLECT_COIN);
		}

		/// <summary>
		/// Every timer starts again from now.
		/// </summary>
		public void ResetTimeParameters()
		{
			var now = TimeProvider.time;
			m_buildStartedAt = now;
			m_collectedAt = now;
			m_activeSkillInvokeAt = now;
		}

		/// <summary>
		/// A buyout of this building ends now (the tutorial skips the wait).
		/// </summary>
		public void ForceBuyoutCompletable()
		{
			foreach (var buyout in Session.current.buyouts.Where(x => x.targetHash.hash == hash && !x.isFinish))
			{
				buyout.SetCompletedAt(TimeProvider.time);
			}
			Emit();
		}
		#endregion

		#region 昇格 (追加分)
		/// <summary>
		/// The promotion or rank-up this building can take part in now; kept up to date by
		/// BuildingPromotableProcessor.
		/// </summary>
		public PromotionContext promotionContext
		{
			get { return m_promotionContext; }
			set { m_promotionContext = value; }
		}

		/// <summary>
		/// The best promotion the building leads now: an executable one first.
		/// </summary>
		public PromotionContext GetNextContext(UserModel user)
		{
			if (def == null || toBePromotedOrRemoved)
			{
				return null;
			}
			var buildings = parent ?? user.buildings;
			var contexts = BuildingPromotionDef.GetAll(def)
				.Where(x => x.type == BuildingPromotionType.PROMOTION || x.type == BuildingPromotionType.RANKUP)
				.Select(x => x.CreatePromotion(buildings, this))
				.Where(x => x != null)
				.ToList();
			return contexts.FirstOrDefault(x => x.executable) ?? contexts.FirstOrDefault();
		}

		public bool CanGetPromotion(UserModel user)
		{
			var context = GetNextContext(user);
			return context != null && context.executable;
		}

		/// <summary>
		/// user can have this building ranked up: it has a rank-up and belongs to user, user's
		/// team, or nobody.
		/// </summary>
		public bool IsUpgradeable(UserModel user)
		{
			return user != null && this.IsUpgradeable() && (isEmpty || user.IsSameUserOrTeam(this.user));
		}

		/// <summary>
		/// The building under promotion that uses this one as material, or null.
		/// </summary>
		private BuildingModel promotingOwner
		{
			get
			{
				var buildings = skillBuildings;
				if (buildings == null)
				{
					return null;
				}
				foreach (var building in buildings.promotingBuildings.GetAll())
				{
					if (building != this && building.promotion != null && building.promotion.materials.Any(x => x != null && x.hash == hash))
					{
						return building;
					}
				}
				return null;
			}
		}

		public bool toBePromotedAsMaterial { get { return promotingOwner != null; } }

		public bool toBePromotedOrRemoved { get { return toBePromoted || toBePromotedAsMaterial; } }

		/// <summary>
		/// Will grow: it is being promoted or levelled up.
		/// </summary>
		public bool toBeGrown { get { return toBePromoted; } }

		/// <summary>
		/// The building that leads the promotion this one takes part in (itself if it leads or
		/// takes part in none).
		/// </summary>
		public BuildingModel basePromotionModel
		{
			get { return promotingOwner ?? this; }
		}

		/// <summary>
		/// The promotion combines other buildings into this one.
		/// </summary>
		public bool hasCombinedPromotion
		{
			get
			{
				var normal = m_promotion as NormalBuildingPromotionModel;
				return normal != null && normal.buildings != null && normal.buildings.Count > 0;
			}
		}

		/// <summary>
		/// The materials still stand where the running promotion needs them.
		/// </summary>
		public bool TestPromotion(List<BuildingModel> materials)
		{
			var normal = m_promotion as NormalBuildingPromotionModel;
			if (normal == null)
			{
				return true;
			}
			var shape = new RectArea((int)pos.x, (int)pos.y, (int)normal.GetCombinedShape(this).x, (int)normal.GetCombinedShape(this).y);
			if (!materials.All(x => shape.Contains(x.GetArea())))
			{
				return false;
			}
			foreach (var combine in normal.def.combines.Skip(1))
			{
				var cell = pos + combine.pos;
				if (!materials.Any(x => x.GetArea().Contains(cell)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Starts promotion toward promotionDef, combining materials.
		/// </summary>
		public void PromotionStart(UserModel user, BuildingPromotionDef promotionDef, List<BuildingModel> materials, bool rotation)
		{
			m_promotion = new NormalBuildingPromotionModel(promotionDef, TimeProvider.time, materials, rotation);
			m_promotionContext = null;
		}

		/// <summary>
		/// Starts levelling up to the next parameter row.
		/// </summary>
		public void LevelUpStart(UserModel user)
		{
			m_promotion = new LevelUpPromotionModel(TimeProvider.time);
			m_promotionContext = null;
			EmitAfterModification(EventType.PROMOTION_START);
		}

		/// <summary>
		/// Finishes the running promotion or level-up: the building becomes the next parameter
		/// row (rotated when the promotion says so) and a new coin cycle starts.
		/// </summary>
		public void PromotionComplete(UserModel user, long people = 0)
		{
			var promotionModel = m_promotion;
			if (promotionModel == null)
			{
				return;
			}
			var next = promotionModel.GetNextBuilding(this);
			var args = new PromoteEventArgs
			{
				baseModel = this,
				pastDef = def,
				pastRotation = rotation,
				materials = promotionModel.GetMaterials(skillBuildings ?? user.buildings).ToList(),
			};
			if (next != null)
			{
				m_def = next.building.Reference;
				m_level = next.level;
			}
			var normal = promotionModel as NormalBuildingPromotionModel;
			if (normal != null && normal.rotation)
			{
				m_rotation = !m_rotation;
			}
			m_promotion = null;
			m_promotionContext = null;
			m_collectedAt = TimeProvider.time;
			EmitAfterModification(EventType.PROMOTION_COMPLETE, args);
		}

		/// <summary>
		/// Tickets took fasterTime off the running promotion.
		/// </summary>
		public void FasterPromotionComplete(UserModel user, TimeSpan fasterTime)
		{
			if (m_promotion == null)
			{
				return;
			}
			m_promotion.startedAt = m_promotion.startedAt - fasterTime;
			Emit(EventType.BOOST_BUILDING_TIME);
		}

		/// <summary>
		/// The running promotion counts as started at setTime.
		/// </summary>
		public void BoostPromotionTime(DateTime setTime)
		{
			if (m_promotion == null)
			{
				return;
			}
			m_promotion.startedAt = setTime;
			Emit(EventType.BOOST_BUILDING_TIME);
		}

		/// <summary>
		/// A skill ranks the building up to the next parameter row at once.
		/// </summary>
		public void ImmediatelyRankUpComplete(UserModel user)
		{
			var next = buildingParam == null ? null : buildingParam.GetNext();
			if (next == null)
			{
				return;
			}
			var args = new PromoteEventArgs { baseModel = this, pastDef = def, pastRotation = rotation, materials = new List<BuildingModel>() };
			m_level = next.level;
			m_promotion = null;
			m_promotionContext = null;
			Emit(EventType.RANKUP, args);
		}

		/// <summary>
		/// An event panel raises the building to its last level.
		/// </summary>
		public void LevelMaxImmediately()
		{
			var last = def == null ? null : def.lastParam;
			if (last == null || last.level == level)
			{
				return;
			}
			m_level = last.level;
			m_promotion = null;
			EmitAfterModification(EventType.RANKUP);
		}

		/// <summary>
		/// An event panel drops the building back to its first level.
		/// </summary>
		public void LevelDefaultImmediately()
		{
			var first = def == null ? null : def.defaultParam;
			if (first == null || first.level == level)
			{
				return;
			}
			m_level = first.level;
			m_promotion = null;
			EmitAfterModification(EventType.SPRITE_CHANGED);
		}
		#endregion

		#region 買収
		/// <summary>
		/// Branches and the head office run buyouts.
		/// </summary>
		public bool hasBuyout { get { return def != null && def.isBuyoutSupplier && completed; } }

		/// <summary>
		/// The building is the target of a running buyout.
		/// </summary>
		public bool IsTargeting()
		{
			var session = Session.current;
			return session != null && session.buyouts != null && session.buyouts.IsTargeting(this);
		}

		/// <summary>
		/// user may buy this building out: a completed building of another player (or of nobody)
		/// inside user's inviolable area, not already targeted.
		/// </summary>
		public bool IsPossibleToBuyout(UserModel user)
		{
			var session = Session.current;
			if (user == null || session == null || !session.isMulti)
			{
				return false;
			}
			if (def == null || !completed || def.isKindOfRoad || def.isObject || def.isReleasable || this.IsHead())
			{
				return false;
			}
			if (IsTargeting())
			{
				return false;
			}
			var area = session.GetInviolableArea(user);
			return area != null && area.IsPossibleToBuyout(user, this);
		}

		private BuyoutRateDef buyoutRates
		{
			get { return buildingParam == null ? null : ((President.Models.Defs.Internals.IBuildingParameter)buildingParam).buyoutRates; }
		}

		/// <summary>
		/// The base buyout price: the parameter's, cheaper for a building short of resources or
		/// broken by attackers, changed by the owner's price skills.
		/// </summary>
		public PriceModel buyoutPrice
		{
			get
			{
				if (buildingParam == null)
				{
					return PriceModel.Empty;
				}
				double coin = (long)((President.Models.Defs.Internals.IBuildingParameter)buildingParam).buyoutPrice.coin;
				if (!hasEnoughResource)
				{
					coin *= ConstantsDef.Instance.buyoutInsufficientCoinRate;
				}
				if (this.IsBrokenFromAttacker())
				{
					coin *= ConstantsDef.Instance.buyoutBrokenCoinRate;
				}
				int rate = 0;
				var buildings = skillBuildings;
				if (buildings != null && user != null)
				{
					foreach (var holder in buildings.Own(user).Available())
					{
						rate += holder.availablePassiveSkills.OfType<BuyoutPriceRatePassiveSkill>().Sum(x => x.GetChangeRate());
					}
				}
				return new PriceModel((long)Math.Ceiling(Apply(coin, rate, 0)), 0, 0);
			}
		}

		/// <summary>
		/// Success percentage the building gives away for free: range skills of buildings covering
		/// it, a shortage of resources and an owner who left.
		/// </summary>
		private int successRateBonus
		{
			get
			{
				float bonus = 0;
				var buildings = skillBuildings;
				if (buildings != null)
				{
					foreach (var holder in buildings.GetAffectBuildings(this))
					{
						if (!holder.available)
						{
							continue;
						}
						foreach (var skill in holder.availablePassiveSkills.OfType<BuyoutSuccessRatePassiveSkill>())
						{
							if (skill.IsEffected(holder, this))
							{
								bonus += skill.GetSuccessRate();
							}
						}
					}
				}
				if (!hasEnoughResource)
				{
					bonus += ConstantsDef.Instance.buyoutEffectRate * 100f;
				}
				if (isEmpty)
				{
					bonus += ConstantsDef.Instance.buyoutLeftRate * 100f;
				}
				return Mathf.Clamp(Mathf.RoundToInt(bonus), 0, 100);
			}
		}

		/// <summary>
		/// Success percentages the player can choose: from the free bonus up to 100.
		/// </summary>
		public int ClampSuccessRate(int rate)
		{
			return Mathf.Clamp(rate, successRateBonus, 100);
		}

		/// <summary>
		/// Slider position (0 to 1) as a success percentage.
		/// </summary>
		public int SuccessRate(float value)
		{
			return ClampSuccessRate(Mathf.RoundToInt(value * 100f));
		}

		/// <summary>
		/// Gauge fill for a success percentage.
		/// </summary>
		public float SuccessRateRate(int rate)
		{
			return Mathf.Clamp01(rate / 100f);
		}

		/// <summary>
		/// Price for a success rate (0 to 1): the base price times the rate curve's factor for the
		/// part of the rate the bonus does not cover.
		/// </summary>
		public PriceModel CalcBuyoutPrice(float successRate)
		{
			var basePrice = buyoutPrice;
			var rates = buyoutRates;
			if (rates == null)
			{
				return basePrice;
			}
			var paidRate = Mathf.Clamp01(successRate - successRateBonus / 100f);
			return new PriceModel((long)Math.Ceiling((long)basePrice.coin * rates.GetPriceRateWithSuccessRate(paidRate)), 0, 0);
		}

		/// <summary>
		/// Highest success rate (0 to 1) coin pays for.
		/// </summary>
		public float CalcBuyoutRate(long coin)
		{
			var bonus = successRateBonus / 100f;
			long baseCoin = (long)buyoutPrice.coin;
			var rates = buyoutRates;
			if (rates == null || baseCoin <= 0)
			{
				return 1f;
			}
			if (coin < (long)CalcBuyoutPrice(bonus).coin)
			{
				return bonus;
			}
			return Mathf.Clamp01(rates.GetSuccessRateWithPriceRate((float)coin / baseCoin) + bonus);
		}

		/// <summary>
		/// Time user needs to buy this building out: the parameter's, changed by area time skills
		/// and user's own time skills.
		/// </summary>
		public TimeSpan GetBuyoutTime(UserModel user)
		{
			if (buildingParam == null)
			{
				return TimeSpan.Zero;
			}
			TimeSpan baseTime = ((President.Models.Defs.Internals.IBuildingParameter)buildingParam).buyoutTime;
			int rate = 0;
			var buildings = skillBuildings;
			if (buildings != null)
			{
				foreach (var holder in buildings.areaBuyoutTimeRatePassiveSkill.GetAll().Available())
				{
					rate += holder.availablePassiveSkills.OfType<AreaBuyoutTimeRatePassiveSkill>().Where(x => x.IsEffect(this)).Sum(x => x.GetChangeRate());
				}
				if (user != null)
				{
					foreach (var holder in buildings.Own(user).Available())
					{
						rate += holder.availablePassiveSkills.OfType<BuyoutTimeRatePassiveSkill>().Where(x => x.IsEffect(this)).Sum(x => x.GetChangeRate());
					}
				}
			}
			return TimeSpan.FromTicks((long)Apply(baseTime.Ticks, rate, 0));
		}

		/// <summary>
		/// Buyout time for the session's player.
		/// </summary>
		public TimeSpan GetFixedBuyoutTime()
		{
			return GetBuyoutTime(Session.current.user);
		}

		/// <summary>
		/// A buyout of this building by user started.
		/// </summary>
		public void Buyout(Users.Ref user)
		{
			Emit(EventType.BUYOUT, new BuyoutEventArgs { self = this.user, buyoutUser = user, isBuyout = true });
		}

		/// <summary>
		/// The buyout ended; on success the building now belongs to user.
		/// </summary>
		public void BuyoutComplete(BuildingModel model, Users.Ref user, bool isBuyout)
		{
			var args = new BuyoutEventArgs { self = this.user, buyoutUser = user, isBuyout = isBuyout };
			if (isBuyout)
			{
				m_user = user;
			}
			Emit(EventType.BUYOUTCOMPLETED, args);
		}

		public void BuyoutCancel(BuildingModel model, Users.Ref user)
		{
			Emit(EventType.BUYOUT_CANCEL, new BuyoutEventArgs { self = this.user, buyoutUser = user, isBuyout = false });
		}

		/// <summary>
		/// A skill cancelled the buyout against this building.
		/// </summary>
		public void BuyoutForceCanceled(BuildingModel model, Users.Ref user)
		{
			Emit(EventType.BUYOUT_CANCEL, new BuyoutEventArgs { self = this.user, buyoutUser = user, isBuyout = false });
		}

		/// <summary>
		/// The cool time after a buyout was cut short with gold.
		/// </summary>
		public void BoostBuyoutCoolTime(BuildingModel model, Users.Ref user)
		{
			Emit(EventType.BOOST_BUYOUT_COOLTIME);
		}

		/// <summary>
		/// The owner's branch opposed the buyout.
		/// </summary>
		public void BuyoutOppose(BuildingModel model, BuildingModel branch, Users.Ref user)
		{
			Emit(EventType.BUYOUT_OPPOSED, new BuyoutEventArgs { self = this.user, buyoutUser = user, isBuyout = false });
		}
		#endregion

		#region アタッカー
		/// <summary>
		/// Hit points left against attackers: the parameter's hp less the damage taken, which heals
		/// over time; a building broken by attackers stays at 0 until it recovers.
		/// </summary>
		public int hp
		{
			get
			{
				int max = buildingParam == null ? 0 : buildingParam.hp;
				if (this.IsBrokenFromAttacker())
				{
					return 0;
				}
				return Math.Max(0, max - currentDamage);
			}
		}

		/// <summary>
		/// Damage left after healing since the last hit.
		/// </summary>
		private int currentDamage
		{
			get
			{
				int damage = m_damage;
				if (damage <= 0)
				{
					return 0;
				}
				if (DateTimeUtil.IsValid(m_damagedAt) && TimeProvider.time > m_damagedAt)
				{
					var healed = (TimeProvider.time - m_damagedAt).TotalSeconds * ConstantsDef.Instance.buildingRecoverySpeed;
					damage -= (int)Math.Floor(healed);
				}
				return Math.Max(0, damage);
			}
		}

		public void AddDamage(int damage)
		{
			int max = buildingParam == null ? 0 : buildingParam.hp;
			m_damage = Math.Min(max, currentDamage + damage);
			m_damagedAt = TimeProvider.time;
		}

		/// <summary>
		/// Attackers broke the building down: it stops working for a while.
		/// </summary>
		public void Breakdown(DateTime time, string abilityHash)
		{
			abilities.Add(new BrokenBuildingAbilityModel(time, abilityHash));
			EmitAfterModification(EventType.BROKEN);
		}

		/// <summary>
		/// A monster passing by half-broke the building; it needs repairing.
		/// </summary>
		public void Broken(string abilityHash)
		{
			if (abilities.GetByHash(abilityHash) == null)
			{
				abilities.Add(new MonsterHalfBrokenBuildingAbilityModel(TimeProvider.time, abilityHash));
			}
			Emit(EventType.BROKEN);
		}

		/// <summary>
		/// Hit points are full again.
		/// </summary>
		public void Recovery()
		{
			m_damage = 0;
			m_damagedAt = TimeProvider.time;
			EmitAfterModification(EventType.RESTORE);
		}

		/// <summary>
		/// The acting player pays gold for the rest of the breakdown and the building recovers at
		/// once.
		/// </summary>
		public void RecoveryWithGold()
		{
			var broken = abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
			var left = broken != null ? broken.completedAt - TimeProvider.time : TimeSpan.Zero;
			var gold = left > TimeSpan.Zero ? (int)PriceModel.TimeBoostGold(left).gold : 0;
			Session.current.user.RecoveryBuildingWithGold(this, gold);
		}

		/// <summary>
		/// Suffix the last attacker gives the broken sprite; it is sent to the server with the
		/// building.
		/// </summary>
		public string lastAttackerExt
		{
			get { return m_lastAttackerExt; }
			set { m_lastAttackerExt = value; }
		}

		/// <summary>
		/// Which kind of target the building is for attackers.
		/// </summary>
		public AttackerAttackableTypes GetAttackableType()
		{
			if (this.IsHead())
			{
				return AttackerAttackableTypes.HEAD_OFFICE;
			}
			if (this.HasDefenseSkill())
			{
				return AttackerAttackableTypes.DEFENSE;
			}
			if (this.GetPeopleCapacity() > 0)
			{
				return AttackerAttackableTypes.RESIDENTIAL;
			}
			if (this.IsCoinSupplier())
			{
				return AttackerAttackableTypes.COMMERCIAL;
			}
			if (this.HasProductItem() || this.HasGenerateItem())
			{
				return AttackerAttackableTypes.INDUSTRIAL;
			}
			return AttackerAttackableTypes.INFRASTRUCTURE;
		}

		public GenerateAttackerAbilityModel generateAttackerAbility
		{
			get { return abilities.OfType<GenerateAttackerAbilityModel>().FirstOrDefault(); }
		}

		/// <summary>
		/// The building's active skill produces attackers.
		/// </summary>
		public bool CanProductAttacker()
		{
			return activeSkill is GenerateAttackerActiveSkill;
		}

		/// <summary>
		/// Attacker and level this building produces.
		/// </summary>
		public STuple<AttackerDef, int> GetProductAttacker()
		{
			var ability = generateAttackerAbility;
			if (ability != null)
			{
				return STuple.Create(ability.attacker, ability.level);
			}
			var skill = activeSkill as GenerateAttackerActiveSkill;
			return skill == null || skill.skillParam == null ? STuple.Create((AttackerDef)null, 0) : STuple.Create(skill.skillParam.attacker, skill.skillParam.level);
		}

		/// <summary>
		/// When the next attacker comes out: the skill's interval after the last one, never once
		/// the skill's count is spent.
		/// </summary>
		public DateTime nextProductAttackerAt
		{
			get
			{
				var ability = generateAttackerAbility;
				var skill = activeSkill as GenerateAttackerActiveSkill;
				if (ability == null || skill == null || skill.skillParam == null)
				{
					return DateTimeUtil.Never;
				}
				if (ability.generateAttackerCount >= skill.skillParam.count)
				{
					return DateTimeUtil.Never;
				}
				if (ability.lastGenerateAt <= DateTime.MinValue + skill.skillParam.time)
				{
					return TimeProvider.time;
				}
				return ability.lastGenerateAt + skill.skillParam.time;
			}
		}

		private AttackDefenseBuildingPassiveSkill defenseSkill
		{
			get { return availablePassiveSkills.OfType<AttackDefenseBuildingPassiveSkill>().FirstOrDefault(); }
		}

		/// <summary>
		/// Defenders, interval and duration of the building's defence skill, or null.
		/// </summary>
		public AttackDefenseBuildingPassiveSkill.AttackDefenseBuildingSkillParam defenseParam
		{
			get
			{
				var skill = defenseSkill;
				return skill == null ? null : skill.skillParam as AttackDefenseBuildingPassiveSkill.AttackDefenseBuildingSkillParam;
			}
		}

		public AttackDefenseBuildingPassiveSkill.AttackDefenseBuildingSkillParam GetDefenseSkillParam()
		{
			return defenseParam;
		}

		public DefenseBuildingAbilityModel defenseBuildingAbility
		{
			get { return abilities.OfType<DefenseBuildingAbilityModel>().FirstOrDefault(); }
		}

		/// <summary>
		/// Defenders this building has sent out in the running defence.
		/// </summary>
		public int createDefenderCount
		{
			get
			{
				var ability = defenseBuildingAbility;
				return ability == null ? 0 : ability.createDefenderCount;
			}
		}

		/// <summary>
		/// The defence started: the building sends out defenders.
		/// </summary>
		public void StartDefense()
		{
			Emit(EventType.ATTACKER_DEFENSE);
		}

		/// <summary>
		/// The building's defenders fight attackers of one of defenseTypes (an attacker without a
		/// type is fought by any).
		/// </summary>
		public bool CanDefense(params string[] defenseTypes)
		{
			var param = defenseParam;
			if (param == null || !available)
			{
				return false;
			}
			return param.attackers.Any(a => a.def != null && defenseTypes.Any(t => string.IsNullOrEmpty(t) || t == a.def.defenseType));
		}

		/// <summary>
		/// Available defence buildings of this building's owner or team whose effect area covers
		/// it and whose defenders fight attacker.
		/// </summary>
		public IEnumerable<BuildingModel> GetDefensibleBuildings(AttackerDef attacker)
		{
			var buildings = skillBuildings;
			if (buildings == null)
			{
				return Enumerable.Empty<BuildingModel>();
			}
			return buildings.GetAffectBuildings(this)
				.Where(x => x.user.IsSameUserOrTeam(user))
				.Where(x => x.CanDefense(attacker.defenseType))
				.ToList();
		}

		/// <summary>
		/// The defence skill has not started yet.
		/// </summary>
		public bool canStartCreateDefender
		{
			get { return defenseParam != null && available && defenseBuildingAbility == null; }
		}

		/// <summary>
		/// The running defence still has defenders to send out.
		/// </summary>
		public bool canCreateNextDefender
		{
			get
			{
				var ability = defenseBuildingAbility;
				var param = defenseParam;
				if (ability == null || param == null || !available)
				{
					return false;
				}
				if (TimeProvider.time > ability.completedAt)
				{
					return false;
				}
				return ability.createDefenderCount < param.GetTotalAttackerCount();
			}
		}

		/// <summary>
		/// When the next defender may come out: now for a defence not started, else the skill's
		/// interval after the last action.
		/// </summary>
		public DateTime nextCreatableDefenderAt
		{
			get
			{
				var ability = defenseBuildingAbility;
				var param = defenseParam;
				if (ability == null || param == null)
				{
					return TimeProvider.time;
				}
				return ability.lastDefenseActionAt + param.interval;
			}
		}

		private AttackMineDefenseBuildingPassiveSkill mineSkill
		{
			get { return availablePassiveSkills.OfType<AttackMineDefenseBuildingPassiveSkill>().FirstOrDefault(); }
		}

		/// <summary>
		/// Damage and range of the building's mine.
		/// </summary>
		public AttackMineDefenseBuildingPassiveSkill.AttackMineDefenseBuildingPassiveSkillParam mineSkillParam
		{
			get
			{
				var skill = mineSkill;
				return skill == null ? null : skill.skillParam as AttackMineDefenseBuildingPassiveSkill.AttackMineDefenseBuildingPassiveSkillParam;
			}
		}

		public bool IsMineBuilding()
		{
			return mineSkillParam != null;
		}

		/// <summary>
		/// The building reports attackers of attacker's defence type.
		/// </summary>
		public bool CanReportToDefenseBuilding(AttackerDef attacker)
		{
			foreach (var skill in availablePassiveSkills.OfType<AttackReportDefenseBuildingPassiveSkill>())
			{
				var param = skill.skillParam as AttackReportDefenseBuildingPassiveSkill.AttackReportDefenseBuildingSkillParam;
				if (param != null && param.defenseTypes != null && param.defenseTypes.Contains(attacker.defenseType))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The nearest available defence building of the same owner or team, which the report
		/// calls out.
		/// </summary>
		public BuildingModel GetReportDefenseBuilding()
		{
			var buildings = skillBuildings;
			if (buildings == null)
			{
				return null;
			}
			var area = this.GetArea();
			return buildings.defenseBuildings[user]
				.Where(x => x != this && x.available && x.user.IsSameUserOrTeam(user) && x.defenseParam != null)
				.MinOrDefault(x => x.GetArea().Distance(area));
		}
		#endregion

		#region アクティブスキル (追加分)
		/// <summary>
		/// Share of the cool time passed since the skill was last used; 1 or more once it is over.
		/// </summary>
		public float GetCoolTimeRate()
		{
			var skill = activeSkill;
			if (skill == null || skill.coolTime == null)
			{
				return 1f;
			}
			TimeSpan coolTime = skill.coolTime;
			if (coolTime <= TimeSpan.Zero)
			{
				return 1f;
			}
			return (float)((TimeProvider.time - activeSkillInvokeAt).TotalSeconds / coolTime.TotalSeconds);
		}

		public bool IsCoolTimeDone(float rate)
		{
			return rate >= 1f;
		}

		/// <summary>
		/// The active skill is open: a definition that releases it with a passive skill needs that
		/// skill to be in force.
		/// </summary>
		public bool UnlockActiveSkill()
		{
			if (def == null || def.passiveSkills == null || !def.passiveSkills.OfType<ReleaseActiveSkillPassiveSkill>().Any())
			{
				return true;
			}
			return availablePassiveSkills.OfType<ReleaseActiveSkillPassiveSkill>().Any();
		}

		/// <summary>
		/// The skill can be used now (by user when one is given): the building works, the skill is
		/// open and its cool time is over.
		/// </summary>
		public bool CanInvokeActiveSkill(UserModel user = null)
		{
			if (!HasActiveSkill() || !available || !UnlockActiveSkill() || this.IsSilence())
			{
				return false;
			}
			if (user != null && !user.IsSameUserOrTeam(this.user))
			{
				return false;
			}
			return TimeProvider.time >= GetActiveSkillAvailableTime();
		}

		/// <summary>
		/// Gold ends the cool time: the skill is offered again.
		/// </summary>
		public void BoostActiveSkill()
		{
			var skill = activeSkill;
			TimeSpan coolTime = skill == null || skill.coolTime == null ? TimeSpan.Zero : (TimeSpan)skill.coolTime;
			activeSkillInvokeAt = TimeProvider.time - coolTime;
			PrepareActiveSkill();
		}

		/// <summary>
		/// Tickets moved the skill's last use back to invokeAt.
		/// </summary>
		public void FasterActiveSkill(DateTime invokeAt)
		{
			activeSkillInvokeAt = invokeAt;
			if (TimeProvider.time >= GetActiveSkillAvailableTime())
			{
				PrepareActiveSkill();
			}
			else
			{
				Emit();
			}
		}
		#endregion

		#region 編集・収納
		/// <summary>
		/// user may put this building into storage. With onlyDefinition, only what the definition
		/// and ownership allow is checked; otherwise the building must also be idle.
		/// </summary>
		public bool IsStorable(UserModel user, bool onlyDefinition = false)
		{
			if (def == null || user == null || !def.isStorable || !user.IsSameUser(this.user) || this.IsHead())
			{
				return false;
			}
			if (onlyDefinition)
			{
				return true;
			}
			return completed
				&& !toBePromotedOrRemoved
				&& !hasHappening
				&& !this.IsBrokenRestore()
				&& !IsTargeting()
				&& !this.IsLocked();
		}

		/// <summary>
		/// user may move this building.
		/// </summary>
		public bool IsMoveable(UserModel user)
		{
			if (def == null || user == null || !def.isMoveable || !user.IsSameUser(this.user))
			{
				return false;
			}
			if (toBePromotedAsMaterial || IsTargeting())
			{
				return false;
			}
			var session = Session.current;
			return session == null || session.buyouts == null || !session.buyouts.IsBuyouting(this);
		}

		public bool isSellable { get { return def != null && def.type.sellable; } }

		/// <summary>
		/// The building itself; a building lent for a layout gives the real one (see
		/// LockedBuildingModel).
		/// </summary>
		public virtual BuildingModel GetUnlockedModel()
		{
			return this;
		}
		#endregion

		#region イベント (追加分)
		/// <summary>
		/// Inside a modification the event waits until the building is indexed again.
		/// </summary>
		private void EmitAfterModification(EventType type, object param = null)
		{
			if (modification != null)
			{
				modification.Emit(type, param);
			}
			else
			{
				Emit(type, param);
			}
		}
		#endregion

		void ISessionCreationHandler.OnSessionCreate()
		{
		}

		public void SetHash(string hash)
		{
			((IHashSettable)this).SetHash(hash);
		}

		/// <summary>
		/// Actions keep their target building as a reference by hash; a null building gives a
		/// reference with no hash, which resolves to none (the attacker actions read it unchecked:
		/// AttackerGenerateAction with no building left to attack).
		/// </summary>
		public static implicit operator CollectionManager<BuildingModel>.Ref(BuildingModel building)
		{
			return new CollectionManager<BuildingModel>.Ref(building);
		}
	}
}
