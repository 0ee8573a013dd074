/*
 * Keeps the collection of building models for a session together with many derived indexes,
 * spatial maps and calculators, and keeps them in step as buildings change. Any change to a
 * building goes through the same cycle: Unmanage takes it out of every indexer in reverse
 * registration order and off the collision and effect maps, the model is changed, and Manage puts
 * it back from its new state. Most cycles then call UpdateResources, which dispatches electricity
 * and water for each user or team leader, and UpdateAvailablePassiveSkill, which re-evaluates
 * passive skills and may start a second resource pass. Placement queries such as IsPlacable and
 * IsRemovable read those same maps. Add and Remove only do full indexing after Initialize has run.
 * Changes are announced through OnEvent unless BuildingModel.eventLock is held.
 */
namespace President.Models {
	using President.Grid;
	using President.Models.Defs;
	using President.Models.Skills;
	using President.Models.Skills.Passive;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// In team multiplayer (requireTeam) several public properties return a team-scoped indexer
	/// instead of the per-user one. requireTeam is set only in Initialize, so before that call they
	/// return the per-user variants.
	/// </summary>
	public class Buildings : CollectionManager<BuildingModel>, ISessionCreationHandler, IDeserializationHandler {
		/// <summary>
		/// Meant for a using block. Construction unmanages the building, and Dispose manages it
		/// again and optionally recomputes resources. GrowHappening uses it this way with
		/// updateResources set to true.
		/// </summary>
		public BuildingModification Modify(BuildingModel building, bool updateResources = false, BuildingModel.EventType eventType = BuildingModel.EventType.NONE) {
			return new BuildingModification(this, building, updateResources, eventType);
		}

		/// <summary>
		/// Scope object around one building. While it is alive, building.modification points to it
		/// and the building is absent from all indexes and maps. Events raised through Emit are
		/// held back until the building has been managed again.
		/// </summary>
		public class BuildingModification : IDisposable {

			private class EventHolder {
				public BuildingModel.EventType type;
				public object param;
			}

			private Buildings m_parent;
			private BuildingModel m_building;
			private bool m_updateResources;
			private BuildingModel.EventType m_eventType;
			/// <summary>
			/// Queued events, kept in call order. Dispose replays them on the building only after
			/// building.modification has been cleared.
			/// </summary>
			private List<EventHolder> m_holders = new List<EventHolder>();

			public BuildingModification(Buildings parent, BuildingModel building, bool updateResources, BuildingModel.EventType eventType) {
				building.modification = this;
				m_parent = parent;
				m_building = building;
				m_updateResources = updateResources;
				m_eventType = eventType;
				// Unmanaging here, before the caller changes anything, removes the building from
				// indexes whose predicates still see its old state.
				parent.Unmanage(building);
			}

			/// <summary>
			/// The order is fixed. The building is managed again first, then resources and passive
			/// skills are updated (only if requested at construction), then building.modification
			/// is cleared, and finally the queued events are emitted, so listeners see the fully
			/// re-indexed building.
			/// </summary>
			public void Dispose() {
				m_parent.Manage(m_building);
				if (m_updateResources) {
					m_parent.UpdateResources(m_eventType);
					m_parent.UpdateAvailablePassiveSkill();
				}
				m_building.modification = null;
				foreach (EventHolder e in m_holders) {
					m_building.Emit(e.type, e.param);
				}
			}

			/// <summary>
			/// Does not emit right away. It records the event and parameter so that Dispose can
			/// emit them on the building once it is managed again.
			/// </summary>
			public void Emit(BuildingModel.EventType evt = BuildingModel.EventType.NONE, object prm = null) {
				m_holders.Add(new EventHolder { type = evt, param = prm });
			}

		}

		private static Logger logger = new Logger("ingame.model.buildings");
		/// <summary>
		/// Four orthogonal unit offsets: left, right, down, up. CheckWaterwaysConnectivity adds
		/// them to a waterway's position to find the adjacent cells that are themselves waterways.
		/// </summary>
		private static Vector2[] dirs = new Vector2[] { new Vector2(-1f, 0f), new Vector2(1f, 0f), new Vector2(0f, -1f), new Vector2(0f, 1f) };
		/// <summary>
		/// Starts with an empty delegate, so Emit can invoke OnEvent without a null check even when
		/// nobody has subscribed.
		/// </summary>
		public event Action<Event> OnEvent = delegate { };

		/// <summary>
		/// Used by UpdateResources, once per user or team leader. Each dispatch matches demanders
		/// against suppliers, and its result becomes the user's electricity or water value.
		/// </summary>
		private ResourceDispatcher m_electricityDispatcher = new ElectricityDispatcher(false);
		private ResourceDispatcher m_waterDispatcher = new WaterDispatcher(false);

		private Roads m_roads = new Roads();
		private Rails m_rails = new Rails();
		private Waterways m_waterways = new Waterways();
		private CombinedFreeAreaIndexer m_freeAreas;

		/// <summary>
		/// Cell-level maps. The collision map holds the building occupying each cell of GetArea and
		/// backs every GetAt lookup. The effect map may hold several buildings per cell, keyed by
		/// each building's effect area.
		/// </summary>
		private PositionMap<BuildingModel> m_collisionMap = new PositionMap<BuildingModel>(x => x.GetArea());
		private PositionMap<TemporaryBuildingModel> m_temporaryCollisionMap = new PositionMap<TemporaryBuildingModel>(x => x.GetArea());
		private PositionMultiMap<BuildingModel> m_effectMap = new PositionMultiMap<BuildingModel>(x => x.GetEffectArea());


		/// <summary>
		/// Score map in which each building contributes its GetPeople value over its effect area.
		/// </summary>
		private ScoreMapIndexer m_weakEffectMap = new ScoreMapIndexer(
			new CalculatedPositionMap<BuildingModel>(x => x.GetPeople(), x => x.GetEffectArea())
		);
		/// <summary>
		/// Per-user capacity score map: each building contributes GetPeopleCapacity over its own
		/// area. The field at 82 is the team-scoped twin, and the weakCapacityMap property picks
		/// between them.
		/// </summary>
		private IUserResolvable<ScoreMapIndexer> m_weakCapacityMap = new UserBuildingIndexer<ScoreMapIndexer>(
			() => new ScoreMapIndexer(
				new CalculatedPositionMap<BuildingModel>(x => x.GetPeopleCapacity(), x => x.GetArea())
			)
		);
		private IUserResolvable<ScoreMapIndexer> m_teamWeakCapacityMap = new TeamBuildingIndexer<ScoreMapIndexer>(
			() => new ScoreMapIndexer(
				new CalculatedPositionMap<BuildingModel>(x => x.GetPeopleCapacity(), x => x.GetArea())
			)
		);

		/// <summary>
		/// Each building contributes a constant 1 over its area expanded by 5 cells.
		/// </summary>
		private ScoreMapIndexer m_densityMap = new ScoreMapIndexer(
			new CalculatedPositionMap<BuildingModel>(x => 1, x => x.GetArea().GetExpandedArea(5))
		);
		/// <summary>
		/// Road buildings contribute 1 over their own cells plus the neighboring cells. All other
		/// buildings contribute 0.
		/// </summary>
		private ScoreMapIndexer m_intersections = new ScoreMapIndexer(
			new CalculatedPositionMap<BuildingModel>(x => x.isRoad ? 1 : 0, x => x.GetArea().GetNeighboringsAndSelf())
		);


		private ActiveSkillBuildingIndexer m_activeSkillBuildings = new ActiveSkillBuildingIndexer();
		private AbilitiedBuildingIndexer m_abilitiedBuildings = new AbilitiedBuildingIndexer();
		/// <summary>
		/// Each predicate-based indexer reads mutable building state such as completion, supply
		/// flags or people. Every state change in this class is therefore bracketed by Unmanage and
		/// Manage, so that membership is re-evaluated against the new state.
		/// </summary>
		private UserBuildingIndexer m_incompleteBuildings = new UserBuildingIndexer(x => !x.completed);
		private IUserResolvable<OverviewIndexer> m_overview = new UserBuildingIndexer<OverviewIndexer>();
		private IUserResolvable<OverviewIndexer> m_teamOverview = new TeamBuildingIndexer<OverviewIndexer>();

		private UserBuildingIndexer m_waterSuppliers = new UserBuildingIndexer(x => x.hasWater);
		private TeamBuildingIndexer m_teamWaterSuppliers = new TeamBuildingIndexer(x => x.hasWater);

		private UserBuildingIndexer m_electricitySuppliers = new UserBuildingIndexer(x => x.hasPower);
		private TeamBuildingIndexer m_teamElectricitySuppliers = new TeamBuildingIndexer(x => x.hasPower);

		private UserBuildingIndexer m_waterDemanders = new UserBuildingIndexer(x => x.RequireWater());
		private TeamBuildingIndexer m_teamWaterDemanders = new TeamBuildingIndexer(x => x.RequireWater());

		private UserBuildingIndexer m_electricityDemanders = new UserBuildingIndexer(x => x.RequireElectricity());
		private TeamBuildingIndexer m_teamElectricityDemanders = new TeamBuildingIndexer(x => x.RequireElectricity());

		/// <summary>
		/// Buildings that neither demand nor supply water or electricity and are not roads.
		/// </summary>
		private UserBuildingIndexer m_nonResourceBuildings = new UserBuildingIndexer(
			x => !x.RequireWater() &&
				!x.RequireElectricity() &&
				!x.hasWater &&
				!x.hasPower &&
				!x.IsRoad()
		);
		/// <summary>
		/// Buildings that can be promoted or upgraded. The field at 122 instead tests whether the
		/// building's param has a next rank.
		/// </summary>
		private UserBuildingIndexer m_promotableBuildings = new UserBuildingIndexer(x => x.IsPromotable() || x.IsUpgradeable());
		private UserBuildingIndexer m_rankUpableBuildings = new UserBuildingIndexer(x => x.buildingParam.GetNext() != null);
		private UserBuildingIndexer m_promotingBuildings = new UserBuildingIndexer(x => x.toBePromoted);
		private UserBuildingIndexer m_populationBuildings = new UserBuildingIndexer(x => x.GetPeople() > 0);

		private UserBuildingIndexer m_buyoutSuppliers = new UserBuildingIndexer(x => x.hasBuyout);

		private BuildingCounter m_completedBuildingsCounter = new BuildingCounter(x => x.completed);
		private BuildingDefIndexer m_defIndexer = new BuildingDefIndexer();
		private UserBuildingIndexer m_coinBuildings = new UserBuildingIndexer(x => x.GetBaseIncreaseCoin() > 0);
		private UserBuildingIndexer m_producingBuildings = new UserBuildingIndexer(x => x.HasProductItem());
		private UserBuildingIndexer m_generatingBuildings = new UserBuildingIndexer(x => x.HasGenerateItem());
		private UserBuildingIndexer m_roadsCounter =  new UserBuildingIndexer(x => x.IsRoad());
		private UserBuildingIndexer m_notRoads = new UserBuildingIndexer(x => !x.IsRoad());
		private UserBuildingIndexer m_userRoads = new UserBuildingIndexer(x => x.IsRoad());
		private UserBuildingIndexer m_heads = new UserBuildingIndexer(x => x.def.type.isHead);
		private BuildingCounter m_uncompletedBuildingsCounter = new BuildingCounter(x => !x.completed);
		/// <summary>
		/// The four calculators declared without an initializer (connectedToRoad, openRoads,
		/// people, happeningEffect) take this collection in their constructors. OnDeserialize
		/// creates them, and both constructors call it.
		/// </summary>
		private ConnectedToRoadCalculator m_connectedToRoad;
		private OpenRoadCalculator m_openRoads;
		private PeopleCalculator m_people;
		private UserBuildingIndexer<CostCalculator> m_cost = new UserBuildingIndexer<CostCalculator>();
		private HappeningBuildingIndexer m_happeningBuildings = new HappeningBuildingIndexer();
		private HappeningEffectIndexer m_happeningEffect;
		private TeamBuildingIndexer<BuildingTypeIndexer> m_teamBuildingTypes = new TeamBuildingIndexer<BuildingTypeIndexer>();
		private UserBuildingIndexer<BuildingTypeIndexer> m_userBuildingTypes = new UserBuildingIndexer<BuildingTypeIndexer>();

		private UserBuildingIndexer<PassiveSkillTypeIndexer> m_passiveSkillTypes = new UserBuildingIndexer<PassiveSkillTypeIndexer>();
		/// <summary>
		/// Unfiltered per-user and team sets. Own(user) reads userBuildings.
		/// </summary>
		private UserBuildingIndexer m_userBuildings = new UserBuildingIndexer(x => true);
		private TeamBuildingIndexer m_teamBuildings = new TeamBuildingIndexer(x => true);
		private UserBuildingIndexer m_passiveSkills = new UserBuildingIndexer(x => !x.def.passiveSkills.IsNullOrEmpty());
		private UserBuildingIndexer<BuildingCounter> m_userBuildingCount = new UserBuildingIndexer<BuildingCounter>();
		private PassiveSkillBuildingIndexer<IAreaCoinPassiveSkill> m_areaCoinEffectivePassiveSkills = new PassiveSkillBuildingIndexer<IAreaCoinPassiveSkill>();
		private PassiveSkillBuildingIndexer<IAreaElectricityPassiveSkill> m_areaElectricityEffectivePassiveSkills = new PassiveSkillBuildingIndexer<IAreaElectricityPassiveSkill>();
		private PassiveSkillBuildingIndexer<IAreaWaterPassiveSkill> m_areaWaterEffectivePassiveSkills = new PassiveSkillBuildingIndexer<IAreaWaterPassiveSkill>();
		private PassiveSkillBuildingIndexer<IAreaItemPassiveSkill> m_areaItemEffectivePassiveSkills = new PassiveSkillBuildingIndexer<IAreaItemPassiveSkill>();
		private PassiveSkillBuildingIndexer<AreaBuyoutTimeRatePassiveSkill> m_areaBuyoutTimeRatePassiveSkill = new PassiveSkillBuildingIndexer<AreaBuyoutTimeRatePassiveSkill>();
		private PassiveSkillBuildingIndexer<IAreaPeoplePassiveSkill> m_areaPeopleCapacityPassiveSkill = new PassiveSkillBuildingIndexer<IAreaPeoplePassiveSkill>();
		private PassiveSkillBuildingIndexer<IInnerAreaBoostPassiveSkill> m_innerAreaBoostPassiveSkills = new PassiveSkillBuildingIndexer<IInnerAreaBoostPassiveSkill>();
		private UserBuildingIndexer m_producingAttackerBuildings = new UserBuildingIndexer(x => x.CanProductAttacker());
		private UserBuildingIndexer m_defenseBuildings = new UserBuildingIndexer(x => x.HasDefenseSkill());
		private TeamBuildingIndexer m_teamDefenseBuildings = new TeamBuildingIndexer(x => x.HasDefenseSkill());

		private IUserResolvable<AttackableBuildingIndexer> m_attackables = new UserBuildingIndexer<AttackableBuildingIndexer>();
		private IUserResolvable<AttackableBuildingIndexer> m_teamAttackables = new TeamBuildingIndexer<AttackableBuildingIndexer>();

		/// <summary>
		/// A Locker that callers can hold through DontDispatch.
		/// </summary>
		public Locker dontDispatch = new Locker();

		/// <summary>
		/// When true, Add and Remove skip the automatic UpdateResources call (and Add also skips
		/// the passive-skill update). PromotionComplete sets it while removing materials so that a
		/// single recompute follows the whole batch.
		/// </summary>
		public bool dontUpdateResourcesAutomatically;

		/// <summary>
		/// Calls OnDeserialize explicitly so the calculators that need this instance exist even
		/// when the object was not deserialized.
		/// </summary>
		public Buildings() {
			((IDeserializationHandler)this).OnDeserialize();
		}

		/// <summary>
		/// Seeds the base collection directly with m_elements and AddIndex, without Manage. These
		/// buildings reach the maps and indexers only when Initialize runs.
		/// </summary>
		public Buildings(IEnumerable<BuildingModel> buildings) {
			foreach (var b in buildings) {
				m_elements.Add(b);
				AddIndex(b);
			}
			((IDeserializationHandler)this).OnDeserialize();
		}

		public Roads roads { get { return m_roads; } }
		public Rails rails { get { return m_rails; } }
		public Waterways waterways { get { return m_waterways; } }
		public CombinedFreeAreaIndexer freeAreas { get { return m_freeAreas; } }
		public PositionMap<BuildingModel> collisionMap { get { return m_collisionMap; } }
		public PositionMap<TemporaryBuildingModel> temporaryCollisionMap { get { return m_temporaryCollisionMap; } }
		public PositionMultiMap<BuildingModel> effectMap { get { return m_effectMap; } }
		public ScoreMapIndexer weakEffectMap { get { return m_weakEffectMap; } }
		/// <summary>
		/// This property, and the similar ones that follow, return the team-scoped indexer when
		/// requireTeam is true and the per-user one otherwise. Because m_indexers reads overview
		/// and weakCapacityMap through these properties, only the variant chosen at enumeration
		/// time is fed by Manage.
		/// </summary>
		public IUserResolvable<ScoreMapIndexer> weakCapacityMap {
			get {
				if (requireTeam) {
					return m_teamWeakCapacityMap;
				}
				return m_weakCapacityMap;
			}
		}
		public ScoreMapIndexer densityMap { get { return m_densityMap; } }
		public ScoreMapIndexer intersections { get { return m_intersections; } }
		public ActiveSkillBuildingIndexer activeSkillBuildings { get { return m_activeSkillBuildings; } }
		public AbilitiedBuildingIndexer abilitiedBuildings { get { return m_abilitiedBuildings; } }
		public UserBuildingIndexer incompleteBuildings { get { return m_incompleteBuildings; } }
		public IUserResolvable<OverviewIndexer> overview {
			get {
				if (requireTeam) {
					return m_teamOverview;
				}
				return m_overview;
			}
		}
		public IUserResolvable waterSuppliers {
			get {
				if (requireTeam) {
					return m_teamWaterSuppliers;
				}
				return m_waterSuppliers;
			}
		}
		public IUserResolvable electricitySuppliers {
			get {
				if (requireTeam) {
					return m_teamElectricitySuppliers;
				}
				return m_electricitySuppliers;
			}
		}
		public IUserResolvable waterDemanders {
			get {
				if (requireTeam) {
					return m_teamWaterDemanders;
				}
				return m_waterDemanders;
			}
		}
		public IUserResolvable electricityDemanders {
			get {
				if (requireTeam) {
					return m_teamElectricityDemanders;
				}
				return m_electricityDemanders;
			}
		}
		public UserBuildingIndexer nonResourceBuildings { get { return m_nonResourceBuildings; } }
		public UserBuildingIndexer promotableBuildings { get { return m_promotableBuildings; } }
		public UserBuildingIndexer rankUpableBuildings { get { return m_rankUpableBuildings; } }
		public UserBuildingIndexer promotingBuildings { get { return m_promotingBuildings; } }
		public UserBuildingIndexer populationBuildings { get { return m_populationBuildings; } }
		public UserBuildingIndexer buyoutSuppliers { get { return m_buyoutSuppliers; } }
		public BuildingCounter completedBuildingsCounter { get { return m_completedBuildingsCounter; } }
		public BuildingDefIndexer defIndexer { get { return m_defIndexer; } }
		public UserBuildingIndexer coinBuildings { get { return m_coinBuildings; } }
		public UserBuildingIndexer producingBuildings { get { return m_producingBuildings; } }
		public UserBuildingIndexer generatingBuildings { get { return m_generatingBuildings; } }
		public UserBuildingIndexer roadsCounter { get { return m_roadsCounter; } }
		public UserBuildingIndexer notRoads { get { return m_notRoads; } }
		public UserBuildingIndexer userRoads { get { return m_userRoads; } }
		public UserBuildingIndexer heads { get { return m_heads; } }
		public BuildingCounter uncompletedBuildingsCounter { get { return m_uncompletedBuildingsCounter; } }
		public ConnectedToRoadCalculator connectedToRoad { get { return m_connectedToRoad; } }
		public OpenRoadCalculator openRoads { get { return m_openRoads; } }
		public PeopleCalculator people { get { return m_people; } }
		public UserBuildingIndexer<CostCalculator> cost { get { return m_cost; } }
		public HappeningBuildingIndexer happeningBuildings { get { return m_happeningBuildings; } }
		public HappeningEffectIndexer happeningEffect { get { return m_happeningEffect; } }
		public TeamBuildingIndexer<BuildingTypeIndexer> teamBuildingTypes { get { return m_teamBuildingTypes; } }
		public UserBuildingIndexer<BuildingTypeIndexer> userBuildingTypes { get { return m_userBuildingTypes; } }
		public UserBuildingIndexer<PassiveSkillTypeIndexer> passiveSkillTypes { get { return m_passiveSkillTypes; } }
		public UserBuildingIndexer userBuildings { get { return m_userBuildings; } }
		public TeamBuildingIndexer teamBuildings { get { return m_teamBuildings; } }
		public UserBuildingIndexer passiveSkills { get { return m_passiveSkills; } }
		public UserBuildingIndexer<BuildingCounter> userBuildingCount { get { return m_userBuildingCount; } }
		public PassiveSkillBuildingIndexer<IAreaCoinPassiveSkill> areaCoinEffectivePassiveSkills { get { return m_areaCoinEffectivePassiveSkills; } }
		public PassiveSkillBuildingIndexer<IAreaElectricityPassiveSkill> areaElectricityEffectivePassiveSkills { get { return m_areaElectricityEffectivePassiveSkills; } }
		public PassiveSkillBuildingIndexer<IAreaWaterPassiveSkill> areaWaterEffectivePassiveSkills { get { return m_areaWaterEffectivePassiveSkills; } }
		public PassiveSkillBuildingIndexer<IAreaItemPassiveSkill> areaItemEffectivePassiveSkills { get { return m_areaItemEffectivePassiveSkills; } }
		public PassiveSkillBuildingIndexer<AreaBuyoutTimeRatePassiveSkill> areaBuyoutTimeRatePassiveSkill { get { return m_areaBuyoutTimeRatePassiveSkill; } }
		public PassiveSkillBuildingIndexer<IAreaPeoplePassiveSkill> areaPeopleCapacityPassiveSkill { get { return m_areaPeopleCapacityPassiveSkill; } }
		public PassiveSkillBuildingIndexer<IInnerAreaBoostPassiveSkill> innerAreaBoostPassiveSkills { get { return m_innerAreaBoostPassiveSkills; } }
		public UserBuildingIndexer producingAttackerBuildings { get { return m_producingAttackerBuildings; } }
		public UserBuildingIndexer producingDefenseBuildings { get { return m_defenseBuildings; } }
		public IUserResolvable defenseBuildings {
			get {
				if (requireTeam) {
					return m_teamDefenseBuildings;
				}
				return m_defenseBuildings;
			}
		}
		public IUserResolvable<AttackableBuildingIndexer> attackables {
			get {
				if (requireTeam) {
					return m_teamAttackables;
				}
				return m_attackables;
			}
		}

		/// <summary>
		/// Returns a LockerController created over dontDispatch.
		/// </summary>
		public LockerController DontDispatch() {
			return LockerController.Create(dontDispatch);
		}

		public IGroundInformationProvider groundInfo {
			get; private set;
		}

		private ThemeCounter m_themeCounter = new ThemeCounter();
		/// <summary>
		/// Holds the real insufficiency tracker while StoreInsufficients has swapped in a temporary
		/// one.
		/// </summary>
		private InsufficientResources m_storedInsufficients;
		private InsufficientResources m_insufficients;
		private PlaceFieldTypeBuildingIndexer m_placeFieldTypeBuildings = new PlaceFieldTypeBuildingIndexer();

		public ThemeCounter themeCounter { get { return m_themeCounter; } }
		public InsufficientResources insufficients { get { return m_insufficients; } }
		public PlaceFieldTypeBuildingIndexer placeFieldTypeBuildings { get { return m_placeFieldTypeBuildings; }}
		/// <summary>
		/// Excludes roads, waterways, bridges, and buildings whose def is releasable or an object.
		/// </summary>
		private UserBuildingIndexer m_huntBuildings = new UserBuildingIndexer(x => !x.isRoad && !x.isWaterway && !x.isBridge && !(x.def.isReleasable || x.def.isObject));
		public UserBuildingIndexer huntBuildings {
			get { return m_huntBuildings;  }
		}

		/// <summary>
		/// Parks the current tracker and installs a fresh, initialized and locked one.
		/// RestoreInsufficients unlocks that fresh one and puts the parked one back. The calls must
		/// pair: a second Store without a Restore in between overwrites the parked tracker.
		/// </summary>
		public void StoreInsufficients() {
			m_storedInsufficients = m_insufficients;
			m_insufficients = new InsufficientResources();
			m_insufficients.Initialize(this);
			m_insufficients.Lock();
		}
		public void RestoreInsufficients() {
			m_insufficients.Unlock();
			m_insufficients = m_storedInsufficients;
		}

		private bool m_initialized = false;
		private bool m_requireFreeAreas = false;

		/// <summary>
		/// Passing true always creates a new, empty CombinedFreeAreaIndexer. Passing false leaves
		/// m_freeAreas in place but drops it from m_indexers. Buildings managed before the call are
		/// not in the new indexer until they are unmanaged and managed again.
		/// </summary>
		public void RequireFreeAreas(bool requireFreeAreas) {
			m_requireFreeAreas = requireFreeAreas;
			if (m_requireFreeAreas) {
				m_freeAreas = new CombinedFreeAreaIndexer();
			}
		}

		public bool requireTeam {
			get; private set;
		}

		/// <summary>
		/// Re-evaluated on every enumeration. Manage adds to these indexers in this order, and
		/// Unmanage removes in reverse order, so later entries are fed after earlier ones and are
		/// emptied before them. Membership depends on m_requireFreeAreas and requireTeam at the
		/// moment of enumeration.
		/// </summary>
		private IEnumerable<IUserBuildingIndexer> m_indexers {
			get {
				if (m_requireFreeAreas) {
					yield return m_freeAreas;
				}
				yield return m_userBuildingCount;
				yield return m_passiveSkills;
				yield return m_areaCoinEffectivePassiveSkills;
				yield return m_areaElectricityEffectivePassiveSkills;
				yield return m_areaWaterEffectivePassiveSkills;
				yield return m_areaItemEffectivePassiveSkills;
				yield return m_areaBuyoutTimeRatePassiveSkill;
				yield return m_areaPeopleCapacityPassiveSkill;
				yield return m_innerAreaBoostPassiveSkills;
				yield return m_attackables;
				yield return m_producingAttackerBuildings;
				yield return m_defenseBuildings;
				yield return m_heads;
				yield return m_roadsCounter;
				yield return m_notRoads;
				yield return m_userRoads;
				yield return m_coinBuildings;
				yield return m_generatingBuildings;
				yield return m_producingBuildings;
				yield return m_promotingBuildings;
				yield return m_activeSkillBuildings;
				yield return m_abilitiedBuildings;
				yield return m_waterSuppliers;
				yield return m_electricitySuppliers;
				yield return m_buyoutSuppliers;
				yield return m_waterDemanders;
				yield return m_electricityDemanders;
				yield return m_nonResourceBuildings;
				yield return m_promotableBuildings;
				yield return m_rankUpableBuildings;
				yield return m_completedBuildingsCounter;
				yield return m_defIndexer;
				yield return m_uncompletedBuildingsCounter;
				yield return m_incompleteBuildings;
				yield return m_connectedToRoad;
				yield return m_openRoads;
				yield return m_userBuildings;
				yield return m_cost;
				yield return overview;
				yield return weakCapacityMap;
				yield return weakEffectMap;
				yield return m_densityMap;
				yield return m_intersections;
				yield return m_happeningBuildings;
				yield return m_happeningEffect;
				yield return m_populationBuildings;
				yield return m_themeCounter;
				yield return m_huntBuildings;

				yield return m_userBuildingTypes;
				yield return m_teamBuildingTypes;
				yield return m_passiveSkillTypes;

				yield return m_placeFieldTypeBuildings;
				yield return m_teamBuildings;
				yield return m_teamWaterDemanders;
				yield return m_teamElectricityDemanders;
				yield return m_teamWaterSuppliers;
				yield return m_teamElectricitySuppliers;
				yield return m_teamAttackables;
				yield return m_teamDefenseBuildings;
				yield return m_people;
			}
		}
		/// <summary>
		/// Flattens the GetUnique results of every per-user building counter into one sequence.
		/// </summary>
		public IEnumerable<BuildingDef> GetUniqueBuildings() {
			return m_userBuildingCount.GetAll()
				.SelectMany(x => x.GetUnique());
		}

		/// <summary>
		/// Computed anew from the session's own area on each access, not cached.
		/// </summary>
		public RectArea buildableArea {
			get { return session.self.area.GenerateBuildableArea(); }
		}

		/// <summary>
		/// requireTeam is set first so that m_indexers yields the correct team or user variants.
		/// Existing elements are managed with the placement check skipped, while eventLock
		/// suppresses events. Resources and production timers are then computed, the session's
		/// insufficiency tracker is bound, and m_initialized switches Add and Remove to full
		/// indexing.
		/// </summary>
		public void Initialize(Session session) {
			requireTeam = session.isTeamMulti;
			BuildingModel.eventLock.Lock();
			foreach (var b in elements) {
				OnAddElement(b);
				Manage(b, true);
			}
			BuildingModel.eventLock.Unlock();
			UpdateResources();
			UpdateSpeeds(session.user);
			m_insufficients = session.insufficients;
			m_insufficients.Initialize(this);

			m_initialized = true;

			if (session.isMyCityAndSinglePlay) { // 単独プレイなら毎回やっちゃう
				CheckNewBuildable(session.user);
			}

		}

		public List<BuildingModel> Gets(BuildingDef def) {
			return m_defIndexer.Get(def);
		}

		/// <summary>
		/// Touches only the base collection. No maps, indexers, resources or events are updated.
		/// RemoveWeak is the counterpart.
		/// </summary>
		public void AddWeak(BuildingModel building) {
			base.Add(building);
		}

		/// <summary>
		/// Reports one occurrence of condition T with the given parameter to the session's
		/// missions. Nothing happens when the session has no missions.
		/// </summary>
		private void CheckCondition<T>(object param) where T : Condition {
			Session sess = Session.current;
			if (sess.missions != null) {
				sess.missions.CheckCondition<T>(param, 1);
			}
		}

		/// <summary>
		/// Before Initialize, only the base collection changes. After it, the building is indexed,
		/// resources are recomputed unless suppressed, the mission condition and CREATE event fire,
		/// and neighboring buildings are touched.
		/// </summary>
		public void Add(BuildingModel building) {
			base.Add(building);
			if (m_initialized) {
				Manage(building);
				if (!dontUpdateResourcesAutomatically) {
					UpdateResources();
					UpdateAvailablePassiveSkill();
				}
				CheckCondition<CreateBuildingCondition>(building);
				Emit(EventType.CREATE, building);

				// Roads and waterways change connectivity for adjacent cells, so buildings there
				// are asked to emit. Rails and stations touch the wider set of near positions
				// instead.
				if (building.IsRoad() || building.IsWaterway()) {
					Touch(building.GetArea().GetNeighborings());
				}
				if (building.isRail || building.def.isStation) {
					Touch(building.GetArea().GetNearPositions());
				}
			}
		}
		public void RemoveWeak(BuildingModel building) {
			base.Remove(building);
		}
		/// <summary>
		/// The area and supporting buildings are captured before Unmanage clears the building's
		/// parent. Before Initialize, the method only removes from the base collection and returns.
		/// Unlike Add, it does not update passive skills.
		/// </summary>
		public void Remove(BuildingModel building) {
			RectArea area = building.GetArea();
			List<BuildingModel> supportings = building.supportings.ToList();
			if (m_initialized) {
				Unmanage(building);
				base.Remove(building);
			} else {
				base.Remove(building);
				return;
			}
			if (!dontUpdateResourcesAutomatically) {
				UpdateResources();
			}

			if (building.def.isKindOfRoad) {
				Touch(area.GetNeighborings());
			}
			Emit(EventType.DELETE, building);
			// Supporting buildings are notified after the DELETE event, from the list captured
			// before removal.
			building.EmitOther(supportings);
		}

		/// <summary>
		/// Completion changes state that the indexers filter on (for example the completed counters
		/// and incompleteBuildings), so it happens between Unmanage and Manage.
		/// </summary>
		public void Complete(UserModel user, BuildingModel building) {
			Unmanage(building);
			building.Complete(user);
			Manage(building);
			UpdateResources();
			CheckCondition<CompleteBuildingCondition>(building);
		}

		public void FasterComplete(UserModel user, BuildingModel building, TimeSpan fasterTime) {
			Unmanage(building);
			building.FasterComplete(user, fasterTime);
			Manage(building);
			UpdateResources();
			CheckCondition<CompleteBuildingCondition>(building);
		}

		public void BoostBuildingTime(BuildingModel model, DateTime setTime) {
			model.BoostBuildingTime(setTime);
		}

		public void BoostPromotionTime(BuildingModel model, DateTime setTime) {
			model.BoostPromotionTime(setTime);
		}

		/// <summary>
		/// The event type passed to UpdateResources decides which active-skill buildings are
		/// re-emitted afterwards.
		/// </summary>
		public void Left(BuildingModel building) {
			Unmanage(building);
			building.Left();
			Manage(building);
			UpdateResources(BuildingModel.EventType.LEFT);
		}

		public void ChangeOwner(BuildingModel building, Users.Ref user) {
			Unmanage(building);
			building.ChangeOwner(user);
			Manage(building);
			UpdateResources(BuildingModel.EventType.CHANGE_OWNER);
			UpdateAvailablePassiveSkill();
		}

		/// <summary>
		/// When isBuyout is true, each material building's owner is switched to the buyer, with its
		/// own Unmanage/Manage cycle, so it moves between the per-user indexes.
		/// </summary>
		public void BuyoutComplete(BuildingModel model, Users.Ref user, bool isBuyout, List<BuildingModel> materials)
		{
			Unmanage(model);
			model.BuyoutComplete(model, user, isBuyout);
			Manage(model);
			if (isBuyout)
			{
				foreach (var material in materials)
				{
					Unmanage(material);
					material.user = user;
					Manage(material);
				}
			}
			UpdateResources(BuildingModel.EventType.BUYOUTCOMPLETED);
			UpdateAvailablePassiveSkill();
		}

		public void BuyoutCancel(BuildingModel model, Users.Ref user)
		{
			Unmanage(model);
			model.BuyoutCancel(model, user);
			Manage(model);
			UpdateResources(BuildingModel.EventType.BUYOUT_CANCEL);
			UpdateAvailablePassiveSkill();
		}
		public void BuyoutForceCanceled(BuildingModel model, Users.Ref user)
		{
			Unmanage(model);
			model.BuyoutForceCanceled(model, user);
			Manage(model);
			UpdateResources(BuildingModel.EventType.BUYOUT_CANCEL);
			UpdateAvailablePassiveSkill();
		}

		public void BoostBuyoutCoolTime(BuildingModel model, Users.Ref user)
		{
			Unmanage(model);
			model.BoostBuyoutCoolTime(model, user);
			Manage(model);
			UpdateResources(BuildingModel.EventType.BOOST_BUYOUT_COOLTIME);
			UpdateAvailablePassiveSkill();
		}

		public void BuyoutOppose(BuildingModel model, BuildingModel branch, Users.Ref user)
		{
			Unmanage(model);
			model.BuyoutOppose(model, branch, user);
			Manage(model);
			UpdateResources(BuildingModel.EventType.BUYOUT_OPPOSED);
			UpdateAvailablePassiveSkill();
		}

		/// <summary>
		/// A building counts as managed while its parent points to a collection. Manage sets parent
		/// and Unmanage clears it.
		/// </summary>
		private bool IsManaged(BuildingModel building) {
			return building != null && building.parent != null;
		}

		public void Manage(BuildingModel building) {
			Manage(building, false);
		}

		/// <summary>
		/// The cached-value manager is refreshed before and after, so cached values read by the
		/// predicates and written by the maps are current. The placement check runs only when
		/// dontCheck is false. Initialize passes true.
		/// </summary>
		private void Manage(BuildingModel building, bool dontCheck) {
			CachedValueManager.defaultManager.Update();
			if (!dontCheck && !IsPlacable(building.GetArea(), building)) {
				throw new InvalidOperationException("unplacable");
			}
			building.parent = this;
			m_collisionMap.Mark(building);
			m_effectMap.Mark(building);
			m_roads.Add(building);
			m_rails.Add(building);
			m_waterways.Add(building);
			foreach (var i in m_indexers) {
				i.Add(building);
			}
			CachedValueManager.defaultManager.Update();
		}

		public void ManageTemporaryBuilding(TemporaryBuildingModel building) {
			m_temporaryCollisionMap.Mark(building);
		}

		/// <summary>
		/// Removal runs in the reverse of Manage's order: first the indexers (reversed), then the
		/// road, rail and waterway graphs, then the effect and collision maps, and last the parent
		/// link.
		/// </summary>
		public void Unmanage(BuildingModel building) {
			CachedValueManager.defaultManager.Update();
			foreach (var i in m_indexers.Reverse()) {
				i.Remove(building);
			}
			m_activeSkillBuildings.Remove(building);
			m_waterways.Remove(building);
			m_roads.Remove(building);
			m_rails.Remove(building);
			m_effectMap.Unmark(building);
			m_collisionMap.Unmark(building);
			building.parent = null;
			CachedValueManager.defaultManager.Update();
		}

		public void UnmanageTemporaryBuilding(TemporaryBuildingModel building) {
			m_temporaryCollisionMap.Unmark(building);
		}

		/// <summary>
		/// Scans every element regardless of owner. The heads indexer, by contrast, is per user.
		/// </summary>
		public IEnumerable<BuildingModel> GetHead() {
			foreach (var building in elements) {
				if (building.def.type.isHead) {
					yield return building;
				}
			}
		}

		/// <summary>
		/// For every buyout in the session, resolves its target hash against this collection and
		/// makes the target emit. Buyouts whose target is not here are skipped.
		/// </summary>
		public void OnTick(DateTime time) {
			foreach (var buyout in Session.current.buyouts) {
				var target = buyout.targetHash.GetValue(this);
				if (target != null) {
					target.Emit();
				}
			}
		}

		/// <summary>
		/// Yields the occupying building for each position and skips empty cells. A building
		/// covering several of the given positions is yielded once per position, which is why the
		/// custom limiter in IsPlacable applies Distinct.
		/// </summary>
		public IEnumerable<BuildingModel> Map(IEnumerable<Vector2> points) {
			foreach (var p in points) {
				var b = GetAt(p);
				if (b != null) {
					yield return b;
				}
			}
		}

		public bool GetRoadPath(BuildingModel start, BuildingModel end, out List<BuildingModel> path) {
			return m_roads.TryGetPath(start, end, out path);
		}

		/// <summary>
		/// Checks whether moving a waterway to destArea keeps waterways connected to river ground.
		/// It returns true when there is no ground info or the source is not a waterway. The graph
		/// is changed temporarily (source removed, a copy added at destArea unless destArea is
		/// empty) and restored in the finally block, even on an early return.
		/// </summary>
		private bool CheckWaterwaysConnectivity(IBuildingModel sourceModel, RectArea destArea) {
			if (groundInfo == null) {
				return true;
			}
			if (!sourceModel.IsWaterway()) {
				return true;
			}
			BuildingModel source = sourceModel as BuildingModel;
			BuildingModel virtualBuilding = new BuildingModel(sourceModel);
			if (source != null) {
				m_waterways.Remove(source);
			}
			if (!destArea.IsEmpty()) {
				m_waterways.Add(virtualBuilding, destArea);
			}
			try {
				Func<Vector2, bool> isGoal = b => groundInfo.GetAt(b, false) == GroundType.RIVER;
				if (sourceModel != null) {
					// Cells next to the source's current position that hold waterways. Each must
					// still find a river through the temporarily changed graph. The query is lazy
					// and runs inside Any while the change is in place.
					var neighborings = dirs.Where(x =>  {
						BuildingModel to = GetAt(x + sourceModel.pos);
						return to != null && to.IsWaterway();
					});
					if (neighborings.Any(x => !m_waterways.Find(x + sourceModel.pos, isGoal))) { // 川に繋げられない
						return false;
					}
				}
				// The new location itself must reach a river, unless the destination is the
				// storage area.
				if (!destArea.IsStorage() && !m_waterways.Find(destArea.pos, isGoal)) { // 川に繋げられない
					return false;
				}
			} finally {
				if (!destArea.IsEmpty()) {
					m_waterways.Remove(virtualBuilding, destArea);
				}
				if (source != null) {
					m_waterways.Add(source);
				}
			}
			return true;
		}
		private bool IsConnectedByRoadToPower(Vector2 pos) {
			return IsConnectedBy(pos, b => b.isRoad, b => b.GetElectricity() > 0);
		}
		private bool IsConnectedByRoad(Vector2 pos, Func<BuildingModel, bool> target) {
			return IsConnectedBy(pos, b => b.isRoad, target);
		}
		private bool IsConnectedBy(Vector2 pos, Func<BuildingModel, bool> container, Func<BuildingModel, bool> target) {
			return false;
		}

		/// <summary>
		/// Builds the area of def at loc.first with loc.second passed as GetArea's bool argument.
		/// It counts adjacent cells holding same-team roads. For example, with
		/// ignoreOverConnectCount 2 and one adjacent team road that has fewer than 2 team-road
		/// neighbors, the result is true; with two adjacent team-road cells it is false. The
		/// default Int32.MaxValue turns the upper limit off.
		/// </summary>
		public bool IsConnectedToRoad(BuildingDef building, CTuple<Vector2, bool> loc, UserModel user, int ignoreOverConnectCount = Int32.MaxValue) {
			RectArea area = building.GetArea(new Vector2(loc.first.x, loc.first.y), loc.second);
			IEnumerable<Vector2> neighboringPositions = area.GetNeighboringPositions();
			int ante = 0;
			foreach (var pos in neighboringPositions) {
				BuildingModel target = GetAt((int)pos.x, (int)pos.y);
				if (target != null
					&& target.IsRoad()
					&& user.IsSameTeam(target.user)
				) {
					ante++;
				}

				// Any adjacent road, of any team, that already has at least ignoreOverConnectCount
				// same-team road neighbors rejects the location at once.
				if (target != null && target.IsRoad()) {
					if (GetNeighboringBuilding(target, user).Count(x => x.isRoad) >= ignoreOverConnectCount) {
						return false;
					}
				}
			}
			return ante > 0 && ante < ignoreOverConnectCount;
		}

		/// <summary>
		/// Same-team buildings on the cells around this building. A neighbor touching several of
		/// those cells appears several times.
		/// </summary>
		public IEnumerable<BuildingModel> GetNeighboringBuilding(BuildingModel building, UserModel user) {
			IEnumerable<Vector2> neighborings = building.GetArea().GetNeighboringPositions();
				 return from x in neighborings
					   let target = GetAt((int)x.x, (int)x.y)
					   where target != null
					   where user.IsSameTeam(target.user)
					   select target;
		}

		/// <summary>
		/// Unlike GetNeighboringBuilding, this requires the same user rather than the same team. It
		/// counts cells, so a road touching two neighboring cells counts twice.
		/// </summary>
		public int GetNeighboringRoadCount (BuildingModel building, UserModel user) {
			IEnumerable<Vector2> neighborings = building.GetArea().GetNeighboringPositions();
			return (from x in neighborings
			 let target = GetAt((int)x.x, (int)x.y)
			 where target != null
			 where (target.IsRoad()) && user.IsSameUser(target.user)
			 select target).Count();
		}

		/// <summary>
		/// The waterway check applies only when the SplitWaterways version is not compatible and
		/// the session is the player's own city. RectArea.Storage stands for the building leaving
		/// the map, so only its neighbors' river connection matters.
		/// </summary>
		public CheckPlacableResult IsRemovable(IBuildingModel source) {
			if (VersionContext.IsCompatibleWith(App.VersionNumber.SplitWaterways) == false &&
				CheckWaterwaysConnectivity(source, RectArea.Storage) == false &&
				session.isMyCity) {
				return CheckPlacableResult.FailedByWaterway;
			}
			return CheckPlacableResult.Succeeded;
		}

		public CheckPlacableResult IsPlacable(RectArea area, IBuildingModel source, Features features = null, IGroundInformationProvider ground = null) {
			return IsPlacable(area, new List<IBuildingModel> { source }, features, ground);
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure is returned: own-area shortcut,
		/// buildable area, collision, temporary collision, area field type, feature limits,
		/// waterway connectivity, custom limiter. With features null, all four feature limits are
		/// off. A limit is on when its feature is not available.
		/// </summary>
		public CheckPlacableResult IsPlacable(RectArea area, IEnumerable<IBuildingModel> sources, Features features = null, IGroundInformationProvider ground = null, bool fromStorage = false, bool onlyCollision = false) {
			var first = sources.First();
			if (!fromStorage) {
				// A real building asked about exactly its current area always succeeds. Manage
				// relies on this when it checks a building against its own area.
				var b = sources.First() as BuildingModel;
				if (b != null && area.EqualArea(first.GetArea())) {
					return CheckPlacableResult.Succeeded;
				}
			}

			if (area.Any(x => !buildableArea.Contains(x))) {
				return CheckPlacableResult.FailedByOwnedFields;
			}
			foreach (Vector2 point in area) {
				// The sources that are BuildingModels are passed along with each point. Temporary
				// buildings are checked below without such a list.
				if (m_collisionMap.Contains(point, sources.OfType<BuildingModel>().Cast<BuildingModel>())) {
					return CheckPlacableResult.FailedByCollision;
				}
			}
			foreach (Vector2 point in area) {
				if (m_temporaryCollisionMap.Contains(point)) {
					return CheckPlacableResult.FailedByCollision;
				}
			}

			var areaFt = AreaFieldTypeDef.GetArea(session.user.area.def);
			// Field-type rules apply only with real ground info, meaning not null and not the
			// NullGroundInformationProvider.
			if (areaFt != null && groundInfo != null && !(groundInfo is NullGroundInformationProvider)) {
				CheckPlacableResult result = areaFt.PlacableBuilding(area, first);
				if (!result) {
					return result;
				}
			}

			bool limitRoad = features != null ? !features[FeatureType.LIMIT_PLOT_AROUND_ROAD].isAvailable : false;
			bool limitHouse = features != null ? !features[FeatureType.LIMIT_PLOT_AROUND_HOUSE].isAvailable : false;
			bool limitResources = features != null ? !features[FeatureType.LIMIT_PLOT_AROUND_RESOURCES].isAvailable : false;
			bool limitCustom = features != null ? !features[FeatureType.LIMIT_PLOT_CUSTOM].isAvailable : false;

			// Lazily computed list of road buildings adjacent to the area. It is built at most
			// once and shared by the road and resources limits.
			BuildingModel[] _roads = null;
			Func<BuildingModel[]> roads = () => {
				if (_roads == null) {
					_roads = Map(area.GetNeighboringPositions()).Where(x => x.isRoad).ToArray();
				}
				return _roads;
			};

			if (limitRoad && !roads().Any()) {
				return CheckPlacableResult.FailedByRoads;
			}
			// Requires a building whose def id equals 81 on the cells of the area expanded by one.
			if (limitHouse && !Map(area.GetExpandedArea(1)).Any(x => x.def.id == 81)) {
				return CheckPlacableResult.FailedByHouse;
			}
			// At least one adjacent road must be transmitting water and at least one must be
			// transmitting electricity. They may be different roads.
			if (limitResources &&
				(!roads().Any(x => x.temporaryTransmitWater)
				|| !roads().Any(x => x.temporaryTransmitElectricity)
				)
			) {
				return CheckPlacableResult.FailedByResources;
			}

			if (!VersionContext.IsCompatibleWith(App.VersionNumber.SplitWaterways) &&
				onlyCollision == false && 
				CheckWaterwaysConnectivity(first, area) == false
			) {
				return CheckPlacableResult.FailedByWaterway;
			}

			// Gathers the distinct buildings within the first source's effect range. Each limiter
			// entry takes the first match and removes it, so one building cannot satisfy two
			// entries. For example, with entries [A, A] and one A nearby, AND mode fails on the
			// second entry, while OR mode passes because one entry matched.
			if (limitCustom) {
				Vector2 range = sources.First().GetEffectRange();
				var els = Map(area.GetExpandedArea((int)range.x, (int)range.y)).Distinct().ToList();
				bool available = false;
				foreach (var limiter in features.limiter.buildings) {
					var el = limiter.FirstOrDefault(els);
					if (el != null) {
						available = true;
						els.Remove(el);
					} else {
						if (!features.limiter.isOrCondition) {
							return CheckPlacableResult.Custom(features.limiter.message);
						}
					}
				}
				if (features.limiter.isOrCondition && !available) {
					return CheckPlacableResult.Custom(features.limiter.message);
				}
			}
			return CheckPlacableResult.Succeeded;
		}

		public bool IsOwned(UserModel user, int x, int y) {
			BuildingModel b = GetAt(x, y);
			return b != null && user.IsSameUser(b.user);
		}

		public BuildingModel GetAt(int x, int y) {
			return GetAt(new Vector2(x, y));
		}

		/// <summary>
		/// Returns the building occupying the cell, or null when the cell is empty.
		/// </summary>
		public BuildingModel GetAt(Vector2 pos) {
			return m_collisionMap.GetFast(pos);
		}

		/// <summary>
		/// Rail crossings count as road here. IsKindOfRoad also accepts bridges.
		/// </summary>
		public bool IsRoad(Vector2 pos) {
			BuildingModel b = GetAt(pos);
			if (b == null) {
				return false;
			}
			if (b.IsRoad()) {
				return true;
			}
			if (b.IsRailCrossing()) {
				return true;
			}
			return false;
		}

		public bool IsRail(Vector2 pos) {
			BuildingModel b = GetAt(pos);
			return b != null && b.IsRail();
		}

		/// <summary>
		/// A move from one cell to the next is allowed when both ends agree. If `to` is not rail,
		/// it must be a station whose rail points include `to` and whose connection points include
		/// `from`, unless both cells belong to the same building. The from-side station check is
		/// the mirror image and passes when from is empty, is not a station, or is not one of the
		/// station's rail points.
		/// </summary>
		public bool IsConnectedRail(Vector2 from, Vector2 to) {
			BuildingModel fromb = GetAt(from);
			BuildingModel tob = GetAt(to);
			if (tob == null) {
				return false;
			}
			if (!tob.isRail) {
				var skill = tob.def.passiveSkills.OfType<RailwayStationPassiveSkill>().FirstOrDefault();
				if (skill == null) {
					return false;
				}
				if (!skill.GetRailPoints(tob.rotation, tob.pos).Contains(to)) {
					return false;
				}
				if (!skill.GetConnectionPoints(tob.rotation, tob.pos).Contains(from) && fromb != tob) {
					return false;
				}
			}
			if (fromb == null) {
				return true;
			}
			var sskill = fromb.def.passiveSkills.OfType<RailwayStationPassiveSkill>().FirstOrDefault();
			if (sskill == null) {
				return true;
			}
			if (!sskill.GetRailPoints(fromb.rotation, fromb.pos).Contains(from)) {
				return true;
			}
			if (!sskill.GetConnectionPoints(fromb.rotation, fromb.pos).Contains(to) && fromb != tob) {
				return false;
			}
			return true;
		}
		public bool IsKindOfRoad(Vector2 pos) {
			BuildingModel b = GetAt(pos);
			return b != null && (b.IsRoad() || b.IsBridge() || b.IsRailCrossing());
		}

		/// <summary>
		/// An endpoint is a water supplier (unless exceptSupplier is set), a waterway (only
		/// available ones when exceptUnavailableWaterway is set), or river ground.
		/// </summary>
		public bool IsWaterwayEndPoint(Vector2 pos, bool exceptSupplier = false, bool exceptUnavailableWaterway = false) {
			BuildingModel b = GetAt(pos);
			if (b != null) {
				if (b.IsWaterSupplier() && !exceptSupplier) {
					return true;
				}
				if (b.IsWaterway()) {
					if (!exceptUnavailableWaterway || b.available) {
						return true;
					}
				}
			}
			if (groundInfo != null && groundInfo.GetAt(pos, false) == GroundType.RIVER) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// All targets are unmanaged before any is moved, so one target can take cells another has
		/// just left. Neighbors of both the old and new areas are gathered and touched. The first
		/// EmitOther runs before the move and the last runs after re-indexing and the resource
		/// update.
		/// </summary>
		public void Modify(IEnumerable<BuildingUpdateAction.Entry> updates) {
			HashSet<Vector2> neighborings = new HashSet<Vector2>();

			var targets = updates.ToList();
			targets.ForEach(x => x.boundBuilding.EmitOther());
			targets.ForEach(x => neighborings.AddRange(x.boundBuilding.GetArea().GetNeighborings()));
			targets.ForEach(x => Unmanage(x.boundBuilding));
			targets.ForEach(x => x.boundBuilding.Modify(x.pos, x.rotation, false));
			targets.ForEach(x => Manage(x.boundBuilding));
			targets.ForEach(x => neighborings.AddRange(x.boundBuilding.GetArea().GetNeighborings()));
			UpdateResources();
			UpdateAvailablePassiveSkill();
			Touch(neighborings);
			targets.ForEach(x => x.boundBuilding.UpdateInsufficientByChangePosition());
			targets.ForEach(x => x.boundBuilding.Emit());
			targets.ForEach(x => Emit(Buildings.EventType.MODIFIED, x.boundBuilding));
			targets.ForEach(x => x.boundBuilding.EmitOther());
		}


		/// <summary>
		/// One set instance is shared by every GetAffectedBuildings enumeration. It is reset when
		/// an enumeration begins and filled as it proceeds, to drop buildings already yielded.
		/// </summary>
		private HashSet<BuildingModel> m_affectedHash = new HashSet<BuildingModel>();
		public IEnumerable<BuildingModel> GetAffectedBuildings(IBuildingModel building) {
			return GetAffectedBuildings(building, building.pos, building.rotation);
		}
		/// <summary>
		/// Lazily yields the buildings on the cells of the effect area the given building would
		/// have at pos and rot. The building itself is excluded, and each building is yielded once
		/// even if it covers several of those cells.
		/// </summary>
		public IEnumerable<BuildingModel> GetAffectedBuildings(IBuildingModel building, Vector2 pos, bool rot) {
			HashSet<BuildingModel> ret = m_affectedHash.Reset();
			foreach (var p in building.GetEffectArea(pos, rot)) {
				BuildingModel b = GetAt(p);
				if (b != null && b != building && !ret.Contains(b)) {
					yield return b;
					ret.Add(b);
				}
			}
		}

		/// <summary>
		/// The reverse direction: buildings whose effect areas cover this building's cells, read
		/// from the effect map. Passing a workingBuffer lets a caller reuse one set across calls.
		/// </summary>
		public HashSet<BuildingModel> GetAffectBuildings(BuildingModel building, HashSet<BuildingModel> workingBuffer = null) {
			return m_effectMap.GetByArea(building.GetAreaPositions(), workingBuffer ?? new HashSet<BuildingModel>());
		}

		/// <summary>
		/// Makes the building on the cell emit. A building covering several touched cells emits
		/// once for each of them.
		/// </summary>
		private void Touch(Vector2 pos) {
			BuildingModel b = m_collisionMap.Get(pos);
			if (b != null) {
				b.Emit();
			}
		}

		private void Touch(IEnumerable<Vector2> positions) {
			foreach (Vector2 pos in positions) {
				Touch(pos);
			}
		}

		/// <summary>
		/// Counts all elements by building type, regardless of owner.
		/// </summary>
		public Dictionary<BuildingTypeDef, int> GetBuildingTypeCount() {
			Dictionary<BuildingTypeDef, int> count = new Dictionary<BuildingTypeDef, int>();
			foreach (var b in elements) {
				if (count.ContainsKey(b.def.type)) {
					count[b.def.type]++;
				} else {
					count.Add(b.def.type, 1);
				}
			}

			return count;
		}

		/// <summary>
		/// Electricity demanders that are connected to a road and completed. The water variant
		/// below follows the same rule.
		/// </summary>
		private IEnumerable<BuildingModel> GetPowerSuppliedBuildings() {
			return m_electricityDemanders.GetAll().Where(x => x.isConnectedToRoad).Completed();
		}
		private IEnumerable<BuildingModel> GetWaterSuppliedBuildings() {
			return m_waterDemanders.GetAll().Where(x => x.isConnectedToRoad).Completed();
		}

		public IEnumerable<BuildingModel> GetShortPowerConnectedToRoadBuildings() {
			return GetPowerSuppliedBuildings().Where(x => !x.powerSupplied && x.isConnectedToRoad);
		}
		/// <summary>
		/// Completed electricity demanders that are not supplied, whether or not they are
		/// road-connected.
		/// </summary>
		public IEnumerable<BuildingModel> GetShortPowerBuildings() {	// please filtered => completed
			return m_electricityDemanders.GetAll().Where(x => !x.powerSupplied).Completed();
		}
		public IEnumerable<BuildingModel> GetShortWaterConnectedToRoadBuildings() {
			return GetWaterSuppliedBuildings().Where(x => !x.waterSupplied && x.isConnectedToRoad);
		}
		public IEnumerable<BuildingModel> GetShortWaterBuildings() { // please filtered => completed
			return m_waterDemanders.GetAll().Where(x => !x.waterSupplied).Completed();
		}

		/// <summary>
		/// Re-anchors each of the user's timers so that elapsed progress is kept. With coefficient
		/// 1 and 10 minutes elapsed, the new start is the current time minus 10 minutes. Completed
		/// buildings get production timers and unfinished ones get completion timers.
		/// </summary>
		public void UpdateSpeeds(UserModel user) {
			foreach (var building in Own(user)) {
				if (building.completed) {
					TimeSpan elapsed = building.timeElapsedForProduce;
					float coefficient = 1f;
					var now = TimeProvider.time - (elapsed.Div(coefficient)); // Minus
					building.SetProducingInfo(now, coefficient);
				} else {
					TimeSpan elapsed = building.timeElapsedForCompletion;
					int coefficient = 1;
					var now = TimeProvider.time - (elapsed.Div(coefficient)); // Minus
					building.SetCompleteInfo(now, coefficient);
				}
			}
		}

		/// <summary>
		/// Calls Prepare on the operation and returns it, so it can be used directly at the call
		/// site.
		/// </summary>
		public BuildingsTemporaryOperation Temporary(BuildingsTemporaryOperation op) {
			op.Prepare();
			return op;
		}

		/// <summary>
		/// Marks the current state of every electricity and water demander, across all users, as
		/// temporary.
		/// </summary>
		public void UpdateResourcesTemporary(UserModel user) {
			foreach (BuildingModel b in m_electricityDemanders.GetAll()) {
				b.SetCurrentAsTemporary();
			}
			foreach (BuildingModel b in m_waterDemanders.GetAll()) {
				b.SetCurrentAsTemporary();
			}
		}

		/// <summary>
		/// Dispatches resources per user, or per team leader in team mode, using the demander and
		/// supplier properties, which switch to team indexers. Bridges are then refreshed. The
		/// eventType parameter decides which active-skill buildings of the session user are
		/// re-emitted. With NONE, none are.
		/// </summary>
		public void UpdateResources(BuildingModel.EventType eventType = BuildingModel.EventType.NONE) {
			CachedValueManager.defaultManager.Update();

			IEnumerable<UserModel> users;

			// マルチのチームモードだったらチーム分を計算して、チームメンバー全員に適応する
			if (requireTeam) {
				// The first user listed in each team acts as the leader. Its dispatch result is
				// copied to every member below.
				IEnumerable<UserModel> teamLeaders = session.teams
					.Select(x => session.RetrieveUser(x.users.First().id));

				users = teamLeaders;

			} else {
				users = session.allUsers;
			}

			foreach (var u in users) {
				Users.Ref r = u.Reference;
				// The variable named water holds the electricity dispatch and power holds the
				// water dispatch. They are assigned to electricity and water respectively.
				var water = m_electricityDispatcher.Dispatch(r, this, this.electricityDemanders, this.electricitySuppliers).Apply();
				var power = m_waterDispatcher.Dispatch(r, this, this.waterDemanders, this.waterSuppliers).Apply();
				u.electricity = water.GetResult();
				u.water = power.GetResult();

				if (requireTeam) {
					// みんなにもリソースを分ける
					foreach (var member in u.GetTeam().users) {
						var reference = session.RetrieveUser(member.id);
						reference.electricity = water.GetResult();
						reference.water = power.GetResult();
					}
				}
			}
			m_roads.UpdateBridge();
			CachedValueManager.defaultManager.Update();

			if (new List<BuildingModel.EventType>() {
				BuildingModel.EventType.HAPPENING_COMPLETE,
				BuildingModel.EventType.HAPPENING_DAMAGE,
				BuildingModel.EventType.HAPPENING_FAIL,
				BuildingModel.EventType.HAPPENING_RESCUE,
				BuildingModel.EventType.HAPPENING_START,
				BuildingModel.EventType.HAPPENING_UNRESCUE}.Contains(eventType)) {
				// Happening events re-emit only the session user's active-skill buildings whose
				// def typeId is 14. Ownership and buyout events below re-emit all of them.
				foreach (BuildingModel building in activeSkillBuildings[session.user].Where(x => x.def.typeId == 14)) {
					building.Emit();
				}
			} else if (new List<BuildingModel.EventType>() {
				BuildingModel.EventType.EDIT_SELECT,
				BuildingModel.EventType.ATTACKER_BREAK,
				BuildingModel.EventType.LEFT,
				BuildingModel.EventType.CHANGE_OWNER,
				BuildingModel.EventType.BUYOUTCOMPLETED,
				BuildingModel.EventType.BUYOUT_CANCEL,
				BuildingModel.EventType.BOOST_BUYOUT_COOLTIME,
				BuildingModel.EventType.BUYOUT_OPPOSED}.Contains(eventType)) {
				foreach (BuildingModel building in activeSkillBuildings[session.user]) {
					building.Emit();
				}
			}
		}

		/// <summary>
		/// Re-evaluates passive skills of every building that has them. Owners missing from the
		/// session table are replaced by a blank UserModel. Each change resets coin collection and
		/// marks the owner dirty. If any skill changed and the version is compatible with 105,
		/// resources are recomputed, since passive skills can affect supply.
		/// </summary>
		public void UpdateAvailablePassiveSkill() {
			var emptyUser = new UserModel();
			bool updated = false;
			var userTable = session.allUsersTable;
			CachedValueManager.defaultManager.Update();
			foreach (BuildingModel building in passiveSkills.GetAll()) {
				UserModel user = building.user.GetValue(userTable) ?? emptyUser;
				bool u = building.UpdateAvailablePassiveSkill(user);
				updated |= u;
				if (u) {
					building.Emit(BuildingModel.EventType.RESET_COLLECT_COIN);
					user.SetDirty(true, true);
				}
			}
			CachedValueManager.defaultManager.Update();

			// NOTE: advanceパスを引き継げないため、バージョン下げた時の初回適用は行わないことにした  
			if (updated && VersionContext.IsCompatibleWith(105)) {
				UpdateResources();
			}
		}

		/// <summary>
		/// After re-indexing and events, the hunt state is updated from the building's own hunting,
		/// or else from the first material that has one.
		/// </summary>
		public void PromotionStart(UserModel user, BuildingPromotionDef promotion, BuildingModel building, IEnumerable<BuildingModel> materials, bool rotation) {
			Unmanage(building);
			building.PromotionStart(user, promotion, materials.ToList(), rotation);
			Manage(building);

			UpdateResources();
			UpdateAvailablePassiveSkill();

			Emit(EventType.PROMOTE, building);
			building.Emit(BuildingModel.EventType.PROMOTION_START);

			if (building.hunting != null) {
				user.HuntUpdate(building.hunting, building);
			} else if (materials != null) {
				foreach (var m in materials) {
					if (m != null && m.hunting != null) {
						user.HuntUpdate(m.hunting, m);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Sums the current people of the material buildings before removing them, and hands that
		/// total to the promoted building. For example, materials with 30 and 50 people give 80.
		/// Removal runs with automatic updates off, and the finally block sets the flag back to
		/// false. Returns the removed materials.
		/// </summary>
		public List<BuildingModel> PromotionComplete(UserModel user, BuildingModel building) {
			NormalBuildingPromotionModel nbpm = building.promotion as NormalBuildingPromotionModel;
			List<BuildingModel> materials = nbpm.buildings.Values(user.buildings).ToList();
			long sum = materials.Select(x => x.GetCurrentPeople()).Sum();
			try {
				dontUpdateResourcesAutomatically = true;
				foreach (var m in materials) {
					Remove(m);
				}
			} finally {
				dontUpdateResourcesAutomatically = false;
			}

			Unmanage(building);
			building.PromotionComplete(user, sum);
			Manage(building);

			UpdateResources();
			UpdateAvailablePassiveSkill();
			return materials;
		}

		public void ImmediatelyRankUpComplete(UserModel user, BuildingModel building) {
			Unmanage(building);
			building.ImmediatelyRankUpComplete(user);
			Manage(building);

			UpdateResources();
			UpdateAvailablePassiveSkill();
		}

		/// <summary>
		/// Re-indexes every building first, then runs one resource and passive-skill pass for the
		/// whole batch.
		/// </summary>
		public void ImmediatelyRankUpComplete(UserModel user, List<BuildingModel> buildings) {
			foreach (var building in buildings) {
				Unmanage(building);
				building.ImmediatelyRankUpComplete(user);
				Manage(building);
			}
			UpdateResources();
			UpdateAvailablePassiveSkill();
		}

		public void FasterPromotion(UserModel user, BuildingModel building, TimeSpan fasterTime) {
			Unmanage(building);
			building.FasterPromotionComplete(user, fasterTime);
			Manage(building);

			UpdateResources();
		}

		/// <summary>
		/// Payload for OnEvent: the kind of change, the building involved (may be null), and an
		/// optional parameter such as EventPanelEventParam.
		/// </summary>
		public struct Event {
			public EventType type {
				get; private set;
			}
			public BuildingModel model {
				get; private set;
			}
			public object param { get; private set; }
			public Event(EventType eventType, BuildingModel building, object paramater) : this() {
				type = eventType;
				model = building;
				param = paramater;
			}
			public Event(EventType type, BuildingModel building) : this(type, building, null) {
			}
		}

		public enum EventType {
			CREATE,
			DELETE,
			MODIFIED,
			PROMOTE,
			DEMOTE,
			CHANGE_THEME,
			GENERATE,
			EXTEND,
			LESS_WATER,
			LESS_POWER,
			EVENT_PANEL,
			CHANGE_LEVELUP_SETTING
		}

		/// <summary>
		/// Suppressed while BuildingModel.eventLock is held, which includes Initialize's bulk
		/// managing.
		/// </summary>
		public void Emit(EventType type, BuildingModel source = null, object param = null) {
			if (!BuildingModel.eventLock.isLocked) {
				OnEvent(new Event(type, source, param));
			}
		}

		/// <summary>
		/// Checks blank placeholder buildings that lie fully inside the buildable area. Releasable
		/// or object defs enter the user area directly. The rest are collected and handed to
		/// user.Belong by id only after the scan over this collection has finished.
		/// </summary>
		public void CheckNewBuildable(UserModel user) {
			List<BlankBuildingModel> pending = new List<BlankBuildingModel>();
			foreach (var building in this.Where(x => (x as BlankBuildingModel) != null)) {
				BlankBuildingModel obj = building as BlankBuildingModel;
				if (buildableArea.IsSuperSetOf(obj.GetArea())) {
					if (obj.def.isReleasable || obj.def.isObject) {
						obj.EnterUserArea();
					} else {
						pending.Add(obj);
					}
				}
			}
			foreach (var p in pending) {
				user.Belong(p.id);
			}
		}

		/// <summary>
		/// The placeholder is removed before the user's building is added, which frees its cells
		/// first.
		/// </summary>
		public void BelongUserBuilding(BuildingModel objectBuilding, BuildingModel userBuilding) {
			CheckCondition<ReleaseBuildingCondition>(userBuilding.buildingId);
			Remove(objectBuilding);
			Add(userBuilding);
		}

		/// <summary>
		/// The waterways graph gets this collection as its ground source. Resource and passive
		/// updates can be deferred with updateResources set to false.
		/// </summary>
		public void SetGroundInfo(IGroundInformationProvider groundInfo, bool updateResources = true) {
			this.groundInfo = groundInfo;
			m_waterways.SetGroundInfo(this);
			if (updateResources) {
				UpdateResources();
				UpdateAvailablePassiveSkill();
			}
		}

		public void TakeEventPanel(BuildingModel building, EventPanelEventParam param) {
			Emit(EventType.EVENT_PANEL, building, param);
		}

		/// <summary>
		/// Removal goes through Remove, with its resource update and DELETE event.
		/// </summary>
		public void Bomb(BuildingModel building, string abilityHash) {
			Remove(building);
		}

		public void HighSpeedCollect(BuildingModel building, DateTime start, DateTime complete, string abilityHash, float coefficient) {
			Unmanage(building);
			building.HighSpeedCollect(start, complete, abilityHash, coefficient);
			Manage(building);
		}

		/// <summary>
		/// The ability is removed and its event emitted while the building is still unmanaged. The
		/// building is re-indexed afterwards without its ability.
		/// </summary>
		public void FinishAbility(BuildingModel building, BuildingAbilityModel ability, UserModel user) {
			Unmanage(building);
			building.abilities.Remove(ability);
			ability.DeleteInvoke(user, building);
			building.Emit(BuildingModel.EventType.BUILDING_ABILITY, building);
			Manage(building);
		}

		public void RemodelDevelopComplete(BuildingModel building, BuildingRemodelModel remodel) {
			Unmanage(building);
			remodel.DevelopComplete();
			building.Emit(BuildingModel.EventType.REMODEL_COMPLETE, remodel);
			Manage(building);
			UpdateResources();
			UpdateAvailablePassiveSkill();
		}

		/// <summary>
		/// 建物の効果範囲が拡張されていたら、再ロード
		/// </summary>
		public void ExtendEffectRamge(UserModel user) {
			// Re-managing each building with an effect-range-extend skill re-marks the effect map
			// with its current effect area. This goes through user.buildings rather than this
			// instance.
			List<BuildingModel> effectExtendBuildings =
				passiveSkillTypes[user].Get(PassiveSkillType.EFFECT_RANGE_EXTEND).ToList();

			if (effectExtendBuildings != null) {
				foreach (BuildingModel building in effectExtendBuildings) {
					user.buildings.Unmanage(building);
					user.buildings.Manage(building);
				}
				UpdateResources();
				UpdateAvailablePassiveSkill();
			}
		}

		/// <summary>
		/// Growth happens inside a Modify scope with resources updated on Dispose. Buildings
		/// reached by the happening's effect are emitted afterwards.
		/// </summary>
		public void GrowHappening(BuildingModel building) {
			using (Modify(building, true)) {
				building.happening.Grow();
			}
			foreach (var b in happeningEffect.Touch(building)) {
				b.Emit();
			}
		}

		/// <summary>
		/// Maps each target building that has a DefenceAreaAbilityModel to a list holding its first
		/// such ability. A null list returns an empty dictionary. A building listed twice gets that
		/// ability appended twice.
		/// </summary>
		public Dictionary<BuildingModel, List<BuildingAbilityModel>> getEraseAbilitiedBuildings(List<BuildingModel> targetBuildings) {
			Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys = new Dictionary<BuildingModel, List<BuildingAbilityModel>>();
			if (targetBuildings == null) {
				return targetBuildingAbilitys;
			}

			foreach(BuildingModel targetBuilding in targetBuildings) {
				addBuildingAbilitys<DefenceAreaAbilityModel>(targetBuilding, ref targetBuildingAbilitys);
			}
			return targetBuildingAbilitys;
		}

		private void addBuildingAbilitys<T> (BuildingModel building, ref Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys) where T : BuildingAbilityModel {
			if (building.abilities.OfType<T>().Any()) { // 守護範囲
				List<BuildingAbilityModel> targetAbility = new List<BuildingAbilityModel>();
				targetBuildingAbilitys.TryGetValue(building, out targetAbility);
				if(targetAbility == null) {
					targetAbility = new List<BuildingAbilityModel>();
				}
				targetAbility.Add(building.abilities.OfType<T>().FirstOrDefault());
				targetBuildingAbilitys[building] = targetAbility;
			}
		}

		/// <summary>
		/// Both overloads read the per-user unfiltered indexer, not the team one.
		/// </summary>
		public IEnumerable<BuildingModel> Own(UserModel user) {
			return userBuildings[user];
		}

		public IEnumerable<BuildingModel> Own(Users.Ref user) {
			return userBuildings[user];
		}

		public IEnumerable<BuildingModel> HasHappening() {
			return happeningBuildings.GetAll();
		}

		private bool m_disposed = false;

		/// <summary>
		/// Disposes every indexer that m_indexers yields at this moment, then drops the references.
		/// Afterwards the indexer properties return null and ToString reports disposed as true.
		/// </summary>
		public void Dispose() {
			m_disposed = true;
			foreach (var i in m_indexers) {
				i.Dispose();
			}
			m_electricityDispatcher = null;
			m_waterDispatcher = null;
			m_freeAreas = null;
			m_userBuildingCount = null;
			m_passiveSkills = null;
			m_areaCoinEffectivePassiveSkills = null;
			m_areaElectricityEffectivePassiveSkills = null;
			m_areaWaterEffectivePassiveSkills = null;
			m_areaItemEffectivePassiveSkills = null;
			m_areaBuyoutTimeRatePassiveSkill = null;
			m_areaPeopleCapacityPassiveSkill = null;
			m_innerAreaBoostPassiveSkills = null;
			m_attackables = null;
			m_producingAttackerBuildings = null;
			m_defenseBuildings = null;
			m_heads = null;
			m_roadsCounter = null;
			m_notRoads = null;
			m_coinBuildings = null;
			m_generatingBuildings = null;
			m_producingBuildings = null;
			m_promotingBuildings = null;
			m_activeSkillBuildings = null;
			m_abilitiedBuildings = null;
			m_waterSuppliers = null;
			m_electricitySuppliers = null;
			m_buyoutSuppliers = null;
			m_waterDemanders = null;
			m_electricityDemanders = null;
			m_nonResourceBuildings = null;
			m_promotableBuildings = null;
			m_rankUpableBuildings = null;
			m_completedBuildingsCounter = null;
			m_defIndexer = null;
			m_uncompletedBuildingsCounter = null;
			m_incompleteBuildings = null;
			m_connectedToRoad = null;
			m_openRoads = null;
			m_userBuildings = null;
			m_cost = null;
			m_happeningBuildings = null;
			m_happeningEffect = null;
			m_populationBuildings = null;
			m_themeCounter = null;
			m_huntBuildings = null;
			m_userBuildingTypes = null;
			m_teamBuildingTypes = null;
			m_teamBuildings = null;
			m_teamWaterDemanders = null;
			m_teamElectricityDemanders = null;
			m_teamWaterSuppliers = null;
			m_teamElectricitySuppliers = null;
			m_teamDefenseBuildings = null;
			m_teamAttackables = null;
			m_people = null;
		}

		/// <summary>
		/// Forwards session creation to every contained building.
		/// </summary>
		void ISessionCreationHandler.OnSessionCreate() {
			foreach (var b in elements) {
				((ISessionCreationHandler)b).OnSessionCreate();
			}
		}

		/// <summary>
		/// Creates new calculators bound to this collection. Both constructors call this, so they
		/// exist before Initialize enumerates m_indexers.
		/// </summary>
		void IDeserializationHandler.OnDeserialize() {
			m_connectedToRoad = new ConnectedToRoadCalculator(this);
			m_openRoads = new OpenRoadCalculator(this);
			m_people = new PeopleCalculator(this);
			m_happeningEffect = new HappeningEffectIndexer(this);
		}

		public override string ToString() {
			return string.Format("BUILDINGS#{0}, disposed = {1}", m_index, m_disposed);
		}

		/// <summary>
		/// Always the current global session, not one captured at construction.
		/// </summary>
		private Session session {
			get { return Session.current; }
		}
	}
}
