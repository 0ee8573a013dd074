/*
 * Holds NPC tuning values, defines grid operations and a family of scoring selectors, and uses
 * those selectors in a strategy that picks a building for the NPC to buy out. Operations are
 * checked with IsValid and then turned by Execute into a Strategy.NpcAction whose closure runs the
 * user action later. Selectors<T>.Select drives every selector through StartEval, then Eval for
 * each candidate, then FinishEval. It keeps the candidate with the highest randomly jittered
 * weighted sum, and the DONT_USE score vetoes a candidate outright. Selectors read the shared
 * NpcContext.current, so they must be evaluated while that context points at the NPC's user.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Npc;
using President.Models.Defs;

namespace President
{
    namespace Models
    {

        /// <summary>
        /// NPC timing and strategy settings. A zero duration, a zero error or a null strategy list
        /// counts as unset when two parameter sets are merged by CreateOverride.
        /// </summary>
        public class NpcParameter
        {
            /// <summary>
            /// Strategies available to the NPC. It stays null when the serialized data omits it,
            /// and CreateOverride then takes the other set's list.
            /// </summary>
            [Optional]
            [SerializableField("npcStrategy")]
            private List<Npc.Strategy> m_npcStrategy;
            /// <summary>
            /// Defaults to 2.5 when the field is absent from the data.
            /// </summary>
            [Optional]
            [SerializableField("npcDuration")]
            private XorFloat m_npcDuration = 2.5f;
            /// <summary>
            /// Defaults to zero, which CreateOverride treats as unset and replaces with the
            /// fallback's value.
            /// </summary>
            [Optional]
            [SerializableField("npcDurationError")]
            private XorFloat m_npcDurationError = 0.0f;

            public NpcParameter(){}

            public NpcParameter(float duration, float durationError, List<Npc.Strategy> strategy)
            {
                m_npcDuration = duration;
                m_npcDurationError = durationError;
                m_npcStrategy = strategy;
            }

            /// <summary>
            /// Merges field by field, letting a's value win unless it is zero or null. For example,
            /// a = (0, 0.3, null) and b = (2.5, 0, S) give (2.5, 0.3, S). A null a returns b itself
            /// rather than a new instance. A non-null a with a null b throws as soon as one of a's
            /// fields needs b, and an explicit zero in a can never override b's non-zero value.
            /// </summary>
            public static NpcParameter CreateOverride(NpcParameter a, NpcParameter b)
            {
                if( a == null ){
                    return b;
                }
                return new NpcParameter(
                    a.npcDuration != 0f ? a.npcDuration : b.npcDuration,
                    a.npcDurationError != 0f ? a.npcDurationError : b.npcDurationError,
                    a.npcStrategy != null ? a.npcStrategy : b.npcStrategy
                );
            }


            public float npcDuration{ get{ return (float)m_npcDuration; } }
            public float npcDurationError{ get{ return (float)m_npcDurationError; } }
            public List<Npc.Strategy> npcStrategy{ get{ return m_npcStrategy; } }
        }

        namespace Npc
        {
            /// <summary>
            /// One step an NPC can take. Callers check IsValid against the current context before
            /// calling Execute, which only builds a deferred action and does not change state
            /// itself.
            /// </summary>
            public abstract class Operation
            {
                public abstract bool IsValid( NpcContext context );
                public abstract Strategy.NpcAction Execute( NpcContext context );
            }


            /// <summary>
            /// Places a road on the cell at m_pos. The float coordinates are truncated to ints, so
            /// (3.7, 2.2) addresses cell (3, 2).
            /// </summary>
            public class PlotRoadOperation : Operation
            {
                private Vector2 m_pos;

                public PlotRoadOperation( Vector2 pos )
                {
                    m_pos = pos;
                }

                /// <summary>
                /// Valid only on an empty cell, and only if the user either holds a stored road or
                /// can buy the coin road from the store.
                /// </summary>
                public override bool IsValid( NpcContext context ) {
                    var building = context.user.buildings.GetAt((int)m_pos.x, (int)m_pos.y);
                    if( building != null ){
                        return false;
                    }
                    if( context.user.storageBuildings.Any(x=>x.def.IsRoad()) ){
                        return true;
                    }
                    if( context.coinRoad.IsStoreBuyable(context.user) ){
                        return true;
                    }
                    return false;
                }

                /// <summary>
                /// Prefers a road already in storage, so nothing is bought while one is held. Only
                /// when none is stored does it fall back to building context.coinRoad with an empty
                /// price. The building work runs only when the returned action is invoked.
                /// </summary>
                public override Strategy.NpcAction Execute( NpcContext context )
                {
                    var storage = context.user.storageBuildings.FirstOrDefault(x=>x.def.IsRoad());
                    if( storage != null ){
                        return new Strategy.NpcAction
                        (
                            "road from storage",
                            ()=> UserActionExecutions.Execute( context.user, new StorageBuildingRemoveAction(storage.def.Reference, (int)m_pos.x, (int)m_pos.y, false) ),
                            1f
                        );
                    }
                    return new Strategy.NpcAction
                    (
                        "road from storage",
                        ()=> UserActionExecutions.Execute( context.user, new StartBuildingAction(PriceModel.Empty, context.coinRoad, (int)m_pos.x, (int)m_pos.y, false, false) ),
                        1f
                    );
                }
            }


            /// <summary>
            /// Moves the building on the cell at m_pos into the user's storage.
            /// </summary>
            public class StorageOperation : Operation
            {
                private Vector2 m_pos;

                public StorageOperation( Vector2 pos )
                {
                    m_pos = pos;
                }

                /// <summary>
                /// Requires an occupied cell whose building reports itself storable for the user.
                /// </summary>
                public override bool IsValid( NpcContext context ) {
                    var building = context.user.buildings.GetAt((int)m_pos.x, (int)m_pos.y);
                    return building != null && building.IsStorable( context.user, false );
                }

                public override Strategy.NpcAction Execute( NpcContext context )
                {
                    // The building is looked up here and captured by the closure, so the action
                    // later stores this instance even if the cell changes before it runs.
                    var building = context.user.buildings.GetAt((int)m_pos.x, (int)m_pos.y);

                    return new Strategy.NpcAction
                    (
                        "store",
                        ()=> UserActionExecutions.Execute( context.user, new StorageBuildingAddAction(building) ),
                        1f
                    );
                }
            }


            /// <summary>
            /// Non-generic entry point that builds a Selectors&lt;T&gt; with the fixed error value
            /// 0.01.
            /// </summary>
            public class Selectors
            {
                public Selectors(){}

                public static Selectors<T> Create<T>(IEnumerable<President.Models.Npc.Selector<T>> ts)
                {
                    return new Selectors<T>( ts, 0.01f );
                }
            }
            /// <summary>
            /// Ordered list of weighted selectors that scores candidates and returns the best one.
            /// The serialized form is the selector list alone.
            /// </summary>
            public class Selectors<T> : IObjSerializable, IObjDeserializable
            {
                public Selectors(){}
                public Selectors(IEnumerable<President.Models.Npc.Selector<T>> selectors, float error = 0.01f)
                {
                    m_selectors = selectors.ToList();
                    m_error = error;
                }

                object IObjSerializable.Serialize(SerializationContext ctx) {
                    return ObjSerializer.Serialize(m_selectors, null);
                }
                void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o) {
                    m_selectors = o.Deserialize<List<Selector<T>>>(ctx);
                }


                /// <summary>
                /// Number of selectors. BuyoutStrategy uses it to decide whether selector-based
                /// choice applies.
                /// </summary>
                public int count{ get{ return m_selectors.Count; } }

                /// <summary>
                /// Scores each element by summing val / count * weight * r over all selectors,
                /// where r is drawn from 0.8 to 1.2 for every selector and element. For example,
                /// with two selectors of weight 1 scoring 100 and 0, the sum is 50 * r, somewhere
                /// from 40 to 60. The jitter lets close candidates swap order between calls.
                /// </summary>
                public TT Select<TT>(IEnumerable<TT> _elements) where TT : T
                {
                    // Materialized once so StartEval, every Eval pass and FinishEval all see the
                    // same sequence.
                    var elements = _elements.Cast<TT>().ToArray();
                    foreach( var selector in m_selectors ){
                        selector.StartEval(elements);
                    }

                    // Starting at the DONT_USE sentinel with a strict > comparison means a vetoed
                    // element is never chosen. When every element is vetoed or the input is empty,
                    // the result is default(TT).
                    float max = President.Models.Npc.Selector.DONT_USE;
                    TT target = default(TT);
                    int count = m_selectors.Count;

                    foreach( var element in elements ){
                        float sum = 0f;
                        foreach( var selector in m_selectors ){
                            var val =selector.Eval(element);
                            // Any single veto sets the whole sum to the sentinel and skips the
                            // remaining selectors for this element.
                            if( val == President.Models.Npc.Selector.DONT_USE ){
                                sum = val;
                                break;
                            }
                            sum += val / count * selector.weight * UnityEngine.Random.Range(0.8f, 1.2f);
                        }

                        // Strict comparison keeps the earlier element when two sums are exactly
                        // equal.
                        if (sum > max) {
                            target = element;
                            max = sum;
                        }
                    }

                    // ここだけキモいけど有効な処理
                    foreach( var selector in m_selectors ){
                        // Runs after scoring so selectors can release whatever they prepared in
                        // StartEval. It runs even when no element was chosen.
                        selector.FinishEval(elements);
                    }

                    return target;
                }


                private List<Selector<T>> m_selectors;
                private float m_error;
            }
        }

        namespace Npc
        {
            [SuperClass(typeof(SelectorType), "type", SuperClass.Type.STRING)]
            public abstract class Selector
            {
                protected Selector(){}

                /// <summary>
                /// Sentinel compared with == to veto a candidate. It lies far below MIN so that
                /// ordinary scores are unlikely to reach it.
                /// </summary>
                public static readonly float DONT_USE = -5000f;
                public static readonly float NORMAL = 0f;
                public static readonly float MIN = -100f;
                public static readonly float MAX = 100f;

                /// <summary>
                /// Multiplier applied in Selectors&lt;T&gt;.Select. It defaults to 1 and is set
                /// through SetWeight or the Weighted extension.
                /// </summary>
                public float weight{ get{ return (float)m_weight; } }
                public void SetWeight( float weight ){
                    m_weight = weight;
                }

                /// <summary>
                /// Both helpers read the static current context on every access, so a selector has
                /// no context of its own and depends on NpcContext.current being set by the caller.
                /// </summary>
                protected NpcContext context{ get{ return NpcContext.current; } }
                protected Buildings buildings{ get{ return NpcContext.current.user.buildings; } }

                [SerializableField("weight")]
                protected XorFloat m_weight = new XorFloat(1f);
            }

            public abstract class Selector<T> : Selector
            {
                protected Selector(){}

                /// <summary>
                /// Returns a score, normally between MIN and MAX around NORMAL, or DONT_USE to
                /// reject the input.
                /// </summary>
                public abstract float Eval( T input );
                /// <summary>
                /// Hooks called once per Select with the full candidate array, before and after all
                /// Eval calls.
                /// </summary>
                public virtual void StartEval<TT>( IEnumerable<TT> input )  where TT : T { }
                public virtual void FinishEval<TT>( IEnumerable<TT> input )  where TT : T { }
            }

            public static class SelectorExtensions
            {
                /// <summary>
                /// Sets the weight and returns the same instance, so a selector can be built and
                /// weighted in one expression such as new X().Weighted(2f).
                /// </summary>
                public static T Weighted<T>( this T self, float weight ) where T : Selector
                {
                    self.SetWeight( weight );
                    return self;
                }

                /// <summary>
                /// Wraps a selector list as one Selectors, as Selectors.Create does.
                /// </summary>
                public static Selectors<T> Create<T>( this IEnumerable<Selector<T>> selectors )
                {
                    return Selectors.Create( selectors );
                }
            }

            public abstract class BuildingModelSelector : Selector<BuildingModel>
            {
                protected BuildingModelSelector(){}
            }

            public abstract class BuildingPlacingSelector : Selector<BuildingPlacing>
            {
                protected BuildingPlacingSelector(){}
            }


            public abstract class BuildingSelector : Selector<IHasBuildingParameter>
            {
                protected BuildingSelector(){}
            }


            /// <summary>
            /// Scores placements by the average of the user's weak capacity map over the building's
            /// effect area.
            /// </summary>
            [SubClass(SelectorType.PLACING_CLOSE_TO_HOUSE_IF_PEOPLE_SUPPLIER)]
            public class CloseToHouseIfPeopleSupplyer : BuildingPlacingSelector
            {
                public CloseToHouseIfPeopleSupplyer(){}

                public CloseToHouseIfPeopleSupplyer( float maxCapacity )
                {
                    m_maxCapacity = maxCapacity;
                }

                protected float maxCapacity{ get{ return (float)m_maxCapacity; } }

                [SerializableField("maxCapacity")]
                protected XorFloat m_maxCapacity;

                /// <summary>
                /// People suppliers with an effect range score up to MAX, and people consumers with
                /// a range score down to MIN, scaled by weakCapacity / maxCapacity clamped to 0..1.
                /// For example, maxCapacity 10 and weakCapacity 5 give 50 or -50. Buildings without
                /// a range, or with zero people, score NORMAL.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    var param = input.building.buildingParam;

                    var weakMap = buildings.weakCapacityMap[context.user];
                    var weakCapacity = weakMap.map.Average(input.GetEffectArea(), 0f);

                    if( param.GetPeople() > 0 ){
                        if( param.GetEffectRange().sqrMagnitude > 0f ){
                            return Mathf.Clamp01(weakCapacity / maxCapacity) * MAX;
                        }
                    }else if( param.GetPeople() < 0 ){
                        if( param.GetEffectRange().sqrMagnitude > 0f ){
                            return Mathf.Clamp01(weakCapacity / maxCapacity) * MIN;
                        }
                    }

                    return NORMAL;
                }
            }


            [SubClass(SelectorType.PLACING_CONNECT_TO_ROAD)]
            public class ConnectedToRoad : Selector<BuildingPlacing>
            {
                public ConnectedToRoad(){}

                public ConnectedToRoad( float maxIntersections )
                {
                    m_maxIntersections = maxIntersections;
                }

                protected float maxIntersections{ get{ return (float)m_maxIntersections; } }

                [SerializableField("maxIntersections")]
                protected XorFloat m_maxIntersections = 4f;

                /// <summary>
                /// Connected placements score higher where the neighbouring cells average fewer
                /// intersections. With maxIntersections 4 and an average of 1 the score is 0.75 *
                /// 100 = 75, and at an average of 4 or more it is 0. Placements that are not
                /// connected score MIN whether or not the user has any roads.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    var intersections = buildings.intersections.map.Average(input.GetArea().GetNeighborings(), 0f);
                    if( buildings.IsConnectedToRoad( input.def, CTuple.Create(input.pos, input.rotation), context.user, 3 ) ){
                        return Mathf.Clamp01((maxIntersections - intersections) / maxIntersections) * MAX;
                    }else if( buildings.overview[context.user].roadsCount == 0 ){
                        return MIN;
                    }

                    return MIN;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_FIX_UNAVAILABLE_RESOURCE)]
            public class FixUnavailableResource : BuildingModelSelector
            {
                public FixUnavailableResource(){}

                /// <summary>
                /// Penalizes a building whose power or water supply rate is below 1, with power
                /// checked first, so such buildings rank low as candidates.
                /// </summary>
                public override float Eval( BuildingModel input ) {
                    if( input.hasPower && input.electricityRate < 1f ){
                        return MIN;
                    }
                    if( input.hasWater && input.waterRate < 1f ){
                        return MIN;
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_FIX_UNSUPPLIED_BUILDING)]
            public class FixUnsuppliedBuilding : BuildingModelSelector
            {
                public FixUnsuppliedBuilding(){}

                /// <summary>
                /// Scores MAX only for a building that needs electricity or water and lacks enough
                /// of it. Every other building scores MIN.
                /// </summary>
                public override float Eval( BuildingModel input ) {
                    if( input.RequireElectricity() || input.RequireWater() ){
                        return !input.hasEnoughResource ? MAX : MIN;
                    }
                    return MIN;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_FIX_UNSUPPORTED_HOUSE)]
            public class FixUnsuppliedHouse : BuildingModelSelector
            {
                public FixUnsuppliedHouse(){}

                /// <summary>
                /// Favors houses, meaning buildings with a positive people capacity, that are
                /// filled below half. Everything else stays NORMAL.
                /// </summary>
                public override float Eval( BuildingModel input ) {
                    if( input.GetPeopleCapacity() > 0 ){
                        if( input.peopleRate < 0.5f ){
                            return MAX;
                        }
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.PLACING_RECEIVE_MAXIMUM_PEOPLE)]
            public class ReceiveMaximumPeople : BuildingPlacingSelector
            {
                public ReceiveMaximumPeople(){}

                public ReceiveMaximumPeople( float maxEffect )
                {
                    m_maxEffect = maxEffect;
                }

                protected float maxEffect{ get{ return (float)m_maxEffect; } }

                [SerializableField("maxEffect")]
                protected XorFloat m_maxEffect;

                /// <summary>
                /// Buildings that hold people score by the weak effect map averaged over their
                /// area, divided by maxEffect and clamped. With maxEffect 20 and an average effect
                /// of 10 the score is 50. Other buildings score NORMAL.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    var param = input.building.buildingParam;
                    if( param.GetPeopleCapacity() > 0 ){
                        var effect = buildings.weakEffectMap.map.Average(input.GetArea(), 0f);
                        return Mathf.Clamp01(effect / maxEffect) * MAX;
                    }else{
                        return NORMAL;
                    }
                }
            }


            /// <summary>
            /// Turns a predicate into a veto. The selector returns DONT_USE when the condition
            /// holds for the current context and value, and NORMAL otherwise. The parameterless
            /// constructor leaves no condition set.
            /// </summary>
            public class RejectIf<T> : Selector<T>
            {
                public RejectIf(){ }
                public RejectIf( Func<NpcContext,T,bool> cond )
                {
                    m_cond = cond;
                }

                public override float Eval( T val)
                {
                    return !m_cond( context, val ) ? NORMAL : DONT_USE;
                }

                private Func<NpcContext,T,bool> m_cond;
            }


            [SubClass(SelectorType.BUILDING_MODEL_REJECT_IF_ROAD)]
            public class RejectIfRoadBuildingModelSelector : RejectIf<BuildingModel>{
                /// <summary>
                /// Keeps roads out of the candidates.
                /// </summary>
                public RejectIfRoadBuildingModelSelector() : base( (c, x)=> x.isRoad ){ } }


            [SubClass(SelectorType.BUILDING_MODEL_REJECT_IF_UNMOVEABLE)]
            public class RejectIfUnmoveableBuildingModelSelector : RejectIf<BuildingModel>{
                /// <summary>
                /// Keeps out buildings the current user cannot move.
                /// </summary>
                public RejectIfUnmoveableBuildingModelSelector() : base( (c, x)=> !x.IsMoveable(c.user) ){ } }

            

            [SubClass(SelectorType.PLACING_REJECT_IF_NOT_PLACABLE)]
            public class RejectIfNotPlacable : BuildingPlacingSelector
            {
                public RejectIfNotPlacable(){}
                /// <summary>
                /// Vetoes placements that Strategy.IsPlacable rejects for the current user.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    if( !Strategy.IsPlacable(input, context.user) ){
                       return DONT_USE; 
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.PLACING_REJECT_IF_REQUIRE_ROAD)]
            public class RejectIfRequireRoad : BuildingPlacingSelector
            {
                public RejectIfRequireRoad(){}

                /// <summary>
                /// Only buildings that supply or need electricity or water must be connected to a
                /// road, checked with int.MaxValue as the final argument. Placements of any other
                /// building pass with NORMAL.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    var param = input.building.buildingParam;
                    if( param.GetElectricity() > 0 || param.GetWater() > 0 || param.GetNeedWater() > 0 || param.GetNeedElectricity() > 0 ){
                        if( !buildings.IsConnectedToRoad( param.building, CTuple.Create(input.pos, input.rotation), context.user, int.MaxValue ) ){
                            return DONT_USE;
                        }
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_REJECT_IF_RESOURCE_IS_FULL)]
            public class RejectIfResourceIsFull : BuildingSelector
            {
                public RejectIfResourceIsFull(){}

                /// <summary>
                /// Electricity producers are checked first, and water producers are checked only if
                /// the input makes no electricity. With no supply the score is MAX. With supply
                /// above three times demand the candidate is vetoed, for example 70 against 20.
                /// Otherwise the score is -supply / demand, so 30 against 20 gives -1.5. The
                /// division is reached only when supply is positive and at most three times demand,
                /// which means demand is positive too.
                /// </summary>
                public override float Eval( IHasBuildingParameter input ) {
                    var overview = buildings.overview[context.user];
                    if( input.GetElectricity() > 0 ){
                        if( overview.supplyingElectricity == 0f ){
                            return MAX;
                        }else if( overview.supplyingElectricity > overview.demandingElectricity * 3f ){
                            return DONT_USE;
                        }else{
                            return -overview.supplyingElectricity / overview.demandingElectricity;
                        }
                    }else if( input.GetWater() > 0 ){
                        if( overview.supplyingWater == 0f ){
                            return MAX;
                        }else if( overview.supplyingWater > overview.demandingWater * 3f ){
                            return DONT_USE;
                        }else{
                            return -overview.supplyingWater / overview.demandingWater;
                        }
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.SELECT_BUILDING_TYPE)]
            public class SelectBuildingType : BuildingSelector
            {
                public SelectBuildingType(){}
                public SelectBuildingType( int id )
                {
                    m_buildingType = id;
                }


                [SerializableField("buildingType")]
                protected int m_buildingType;
                [Optional]
                [SerializableField("broken")]
                protected bool m_broken = false;

                /// <summary>
                /// Scores 1 only when the building type id matches and the input is a BuildingModel
                /// whose broken-restore state equals m_broken. Inputs that are not BuildingModel
                /// score 0 even when the type matches.
                /// </summary>
                public override float Eval( IHasBuildingParameter input ) {
                    if( input.buildingParam.building.type.id == m_buildingType ){
                        // 封鎖建物モデルならば、封鎖と一致しているかどうかを評価する
                        var building = input as BuildingModel;
                        if( building != null && building.IsBrokenRestore(ignoreBreakdown : false) == m_broken ){
                            return 1f;
                        }
                        return 0f;
                    }
                    return 0f;
                }
            }


            [SubClass(SelectorType.SELECT_IF_NO_COMMERCIAL)]
            public class SelectIfNoCommercial : BuildingSelector
            {
                public SelectIfNoCommercial(){}

                /// <summary>
                /// Strongly favors coin-producing candidates while the user has no coin buildings
                /// at all.
                /// </summary>
                public override float Eval( IHasBuildingParameter input ) {
                    if( input.GetCoin() > 0 && !buildings.coinBuildings[context.user].Any() ){
                        return MAX;
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_SELECT_IF_RESOURCE_IS_NOT_ENOUGH)]
            public class SelectIfResourceIsNotEnough : BuildingSelector
            {
                public SelectIfResourceIsNotEnough(){}

                /// <summary>
                /// Scores MAX for an electricity producer while electricity supply is below demand,
                /// or else for a water producer while water supply is below demand.
                /// </summary>
                public override float Eval( IHasBuildingParameter input ) {
                    var overview = buildings.overview[context.user];
                    if( input.GetElectricity() > 0 && overview.supplyingElectricity < overview.demandingElectricity ){
                        return MAX;
                    }else if( input.GetWater() > 0 && overview.supplyingWater < overview.demandingWater ){
                        return MAX;
                    }
                    return NORMAL;
                }
            }


            [SubClass(SelectorType.PLACING_SELECT_OPENED_POSITION)]
            public class SelectOpenedPosition : BuildingPlacingSelector
            {
                public SelectOpenedPosition(){}

                public SelectOpenedPosition( int windowSize, float density )
                {
                    m_windowSize = windowSize;
                    m_maxDensity = density;
                }

                protected float maxDensity{ get{ return (float)m_maxDensity; } }

                [SerializableField("windowSize")]
                private int m_windowSize;
                [SerializableField("maxDensity")]
                protected XorFloat m_maxDensity;

                /// <summary>
                /// Favors sparse surroundings, using the density averaged over the area grown by
                /// m_windowSize, with 5 passed as the second argument. With maxDensity 10 and a
                /// density of 4 the score is 0.6 * 100 = 60, and a density at or above maxDensity
                /// scores 0.
                /// </summary>
                public override float Eval( BuildingPlacing input ) {
                    var density = buildings.densityMap.map.Average(input.GetArea().GetExpandedArea(m_windowSize), 5f);
                    return Mathf.Clamp01((maxDensity - density) / maxDensity) * MAX;
                }
            }


            [SubClass(SelectorType.BUILDING_MODEL_SELECT_ROAD_BLOCKING_BUILDING)]
            public class SelectRoadBlockingBuilding : BuildingModelSelector
            {
                public SelectRoadBlockingBuilding(){ }

                public SelectRoadBlockingBuilding( int maxRoadsConnected )
                {
                    m_maxRoadsConnected = maxRoadsConnected;
                }

                protected int maxRoadsConnected{ get{ return (int)m_maxRoadsConnected; } }

                [SerializableField("maxRoadsConnected")]
                protected XorInt m_maxRoadsConnected;

                /// <summary>
                /// Scores buildings by how many roads touch them, relative to m_maxRoadsConnected.
                /// With a maximum of 4, two roads give 50 and four or more give MAX. A building
                /// with no connected road scores NORMAL.
                /// </summary>
                public override float Eval( BuildingModel input ) {
                    if( input.roadsConnected > 0 ){
                        return Mathf.Clamp01((float)input.roadsConnected / (int)m_maxRoadsConnected) * MAX;
                    }

                    return NORMAL;
                }
            }

            
            /// <summary>
            /// Chooses a building the NPC user can buy out and returns an action that starts the
            /// buyout.
            /// </summary>
            [SubClass(StrategyType.BUYOUT)]
            public class BuyoutStrategy : Strategy
            {
                public BuyoutStrategy(){}
                public BuyoutStrategy( Selectors<IHasBuildingParameter> selectors )
                :this()
                {
                    m_selectors = selectors;
                }

                /// <summary>
                /// Returns 1 when a buyout can start and 0 otherwise.
                /// </summary>
                public override float GetWeight()
                {
                    bool possible = false;
                    // When buyouts are made by the user, the strategy is available only if the
                    // user owns no buyout in progress. Otherwise it needs at least one available
                    // buyout supplier that is free of a buyout.
                    if( Session.current.areaSetting.buyoutByUser ){
                        possible = !Session.current.buyouts.Any(x=>x.IsOwned(user));
                    }else{
                        possible = (from x in user.buildings.buyoutSuppliers[user]
                                    where !Session.current.buyouts.Any(b=>b.IsOwned(x))
                                        && x.available
                                    select x
                                    ).Any();
                    }

                    return possible ? 1 : 0;
                }

                /// <summary>
                /// When true, roads are included among the candidates for selector-based choice.
                /// </summary>
                [SerializableField("buyoutRoad", "後方互換用")]
                [Optional]
                protected bool m_buyoutRoad = false;
                [SerializableField("selectors")]
                [Optional]
                protected Selectors<IHasBuildingParameter> m_selectors;

                /// <summary>
                /// Candidate pool for the selector path, either every building or only the non-road
                /// buildings, depending on m_buyoutRoad.
                /// </summary>
                private IEnumerable<BuildingModel> GetTargets()
                {
                    if( m_buyoutRoad ){
                        return buildings;
                    }
                    return buildings.notRoads.GetAll();
                }

                /// 買収
                public override Strategy.NpcAction TakeImpl() {
                    BuildingModel building = null;

                    if( m_selectors != null && m_selectors.count > 0 ){
                        // The selector path filters the pool through ProtectFromNpc and
                        // IsPossibleToBuyout before scoring.
                        building = m_selectors.Select((from x in ProtectFromNpc(GetTargets())
                                                        where x.IsPossibleToBuyout( user )
                                                        select x
                                                        ));
                    }else{
                        // Without selectors, only non-road buildings are considered,
                        // ProtectFromNpc is not applied, and m_buyoutRoad is ignored.
                        var targets = (from x in buildings.notRoads.GetAll()
                                        where x.IsPossibleToBuyout( user )
                                        select x
                                        ).ToList();

                        if( targets.Count > 0 ){
                            // Takes the first head building, but with a 50% chance, or when there
                            // is no head building, it picks a random target instead.
                            building = targets.FirstOrDefault(b=>b.IsHead());

                            if( building == null || UnityEngine.Random.value >= 0.5f ){
                                building = targets.Choose();
                            }
                        }
                    }
                    

                    if( building == null ){
                        return Strategy.Nothing;
                    }

                    // ちょっと金を持たせる
                    var price = building.CalcBuyoutPrice(0.5f);
                    // The result is converted to bool below, and the action is built only when the
                    // user can pay the price.
                    var payable = user.IsPayable(price);

                    if( building != null && (bool)payable ){
                        // The outcome is rolled once, here, when the action is built, so running
                        // the returned closure later uses this fixed result and the price computed
                        // above.
                        var isBuyoutSuccess = UnityEngine.Random.Range(0f, 1f) <= 0.5f;
                        return new Strategy.NpcAction
                        (
                            "buyout",
                            ()=>{
                                // The buyout mode is read again when the action runs, and it picks
                                // either a buyout by the user or a buyout through the first buyout
                                // supplier.
                                if( Session.current.areaSetting.buyoutByUser ){
                                    user.BuyoutByUser( building, isBuyoutSuccess, price.coin, building.GetBuyoutTime(user) );
                                }else{
                                    user.Buyout( building, buildings.buyoutSuppliers[user].FirstOrDefault(), isBuyoutSuccess, price.coin, building.GetBuyoutTime(user) );
                                }
                            },
                            1f
                        );
                    }

                    return Strategy.Nothing;
                }
            }
        }

    }
}
