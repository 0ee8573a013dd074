/*
 * Abstract base for NPC decision strategies: each subclass supplies a weight and picks an action,
 * and the base class supplies shared queries and action builders. The query helpers filter the
 * current NPC user's buildings, and the action builders wrap game calls as labelled NpcAction
 * objects that carry a rate. Placement helpers list free positions, test them with IsPlacable and
 * pick one, either at random or nearest the team head. User, buildings and logger are read through
 * NpcContext.current and Session.current on each access rather than stored. Per-instance state is
 * only the serialized weight and minimum duration.
 */
namespace President.Models.Npc
{
	using President.Grid;
	using President.Models.Defs;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	[SuperClass(typeof(StrategyType), "type", SuperClassAttribute.Type.STRING)]
	public abstract class Strategy : IHasRate
	{
		/// <summary>
		/// Shared action with an empty body and rate 0, returned when no case applies; it is one
		/// instance, so changing its fields affects every caller.
		/// </summary>
		public static Strategy.NpcAction Nothing;

		/// <summary>
		/// Serialized multiplier, default 1, applied on top of GetWeight when IHasRate.rate is
		/// computed.
		/// </summary>
		[SerializableField("weight")]
		protected XorFloat m_weight = 1.0f;
		[SerializableField("minimumDuration")]
		protected XorFloat m_minimumDuration = 1.0f;

		public abstract float GetWeight();
		/// <summary>
		/// Subclasses decide the action here; Take calls it and returns its result unchanged.
		/// </summary>
		public abstract Strategy.NpcAction TakeImpl();

		protected Strategy() { }

		static Strategy()
		{
			Nothing = new Strategy.NpcAction("Nothing", () => { }, 0);
		}

		/// <summary>
		/// Example: GetWeight() returning 0.5 with m_weight 2 gives a rate of 1.
		/// </summary>
		float IHasRate.rate
		{
			get { return this.GetWeight() * (float)this.m_weight; }
		}

		public float minimumDuration
		{
			get { return this.m_minimumDuration; }
		}

		public void SetWeight(float weight)
		{
			this.m_weight = weight;
		}

		public void SetMinimumDuration(float duration)
		{
			this.m_minimumDuration = duration;
		}

		protected StoreBuildingDef coinRoad
		{
			get { return this.context.coinRoad; }
		}

		protected UserModel user
		{
			get { return this.context.user; }
		}

		protected Buildings buildings
		{
			get { return this.user.buildings; }
		}

		/// <summary>
		/// Read fresh on every access, so all helpers follow whichever NPC context is current at
		/// call time.
		/// </summary>
		protected NpcContext context
		{
			get
			{
				return NpcContext.current;
			}
		}

		protected Logger logger
		{
			get { return this.context.logger; }
		}

		protected Session session
		{
			get { return Session.current; }
		}

		protected IEnumerable<BuildingModel> GetBuildCompletableBuildings()
		{
			return this.buildings.incompleteBuildings.Unlocked(this.user).Where(x => x.isCompletable);
		}

		protected IEnumerable<BuildingModel> GetPromotableBuildings()
		{
			return ProtectFromNpc(this.buildings.promotingBuildings.Unlocked(this.user)).Where(x => x.isPromotionCompletable);
		}

		protected IEnumerable<BuildingModel> GetHappeningBuildings()
		{
			return ProtectFromNpc(this.buildings.happeningBuildings.Unlocked(this.user)).Where(x => x.happening.isCompletable);
		}

		/// <summary>
		/// Lazily concatenates three sources; the incomplete-building list is filtered only by
		/// isCompletable, while the promotion and happening lists also pass through ProtectFromNpc.
		/// </summary>
		protected IEnumerable<BuildingModel> GetCompletableBuildings()
		{
			return this.GetBuildCompletableBuildings()
				.Concat(GetPromotableBuildings())
				.Concat(GetHappeningBuildings());
		}

		/// <summary>
		/// Checks build completion first, then promotion, then happening, so a building that
		/// matches several cases gets only the first.
		/// </summary>
		protected Strategy.NpcAction CompleteAny(BuildingModel model)
		{
			if (model.isCompletable)
			{
				// The lambda reads user when the action runs, not when it is built, so it acts for
				// the context current at execution.
				return new Strategy.NpcAction("complete building", () => user.Complete(model, null), 1f);
			}
			else if (model.toBePromoted)
			{
				return new Strategy.NpcAction("complete promotion", () => user.PromoteComplete(model), 1f);
			}
			else if (model.happening.isCompletable)
			{
				return new Strategy.NpcAction("complete happening", () => user.CompleteHappening(model), 1f);
			}
			else
			{
				return Nothing;
			}
		}

		protected IEnumerable<BuildingModel> GetCoinCollectableBuildings()
		{
			// A building qualifies once CollectSavingRate() reaches 100; the product and generate
			// variants below use the same threshold.
			return ProtectFromNpc(this.buildings.coinBuildings.Unlocked(this.user)).Where(x => x.CollectSavingRate() >= 100);
		}

		protected IEnumerable<BuildingModel> GetProductCollectableBuildings()
		{
			return ProtectFromNpc(this.buildings.producingBuildings.Unlocked(this.user)).Where(x => x.CollectSavingRate() >= 100);
		}

		protected IEnumerable<BuildingModel> GetGenerateCollectableBuildings()
		{
			return ProtectFromNpc(this.buildings.generatingBuildings.Unlocked(this.user)).Where(x => x.CollectSavingRate() >= 100);
		}

		protected IEnumerable<BuildingModel> GetCollectableBuildings()
		{
			return this.GetCoinCollectableBuildings()
				.Concat(GetProductCollectableBuildings())
				.Concat(GetGenerateCollectableBuildings());
		}

		/// <summary>
		/// Tests coin, then product item, then generate item; the first match decides the action,
		/// and Nothing is returned otherwise.
		/// </summary>
		protected Strategy.NpcAction CollectAny(BuildingModel model)
		{
			if (model.HasCoin())
			{
				return new Strategy.NpcAction("collect coin", () => user.Collect(model), 1f);
			}
			else if (model.HasProductItem())
			{
				return new Strategy.NpcAction("collect produce", () => user.ProduceComplete(model), 1f);
			}
			else if (model.HasGenerateItem())
			{
				// GetConclusiveItemCount() is evaluated when the action runs: its second element
				// is passed as the count, and its first is subtracted from the current time to get
				// elapsed time.
				return new Strategy.NpcAction("collect generate", () => user.CollectItem(model, model.GetGenerateItem().item.Reference, model.GetConclusiveItemCount().second, TimeProvider.time - model.GetConclusiveItemCount().first), 1f);
			}

			return Nothing;
		}

		protected IEnumerable<BuildingModel> ProtectFromNpc(IEnumerable<BuildingModel> buildings)
		{
			return buildings.Where(x => !x.protectFromNpc);
		}

		protected IEnumerable<BuildingModel> GetResources()
		{
			return Enumerable.Concat(GetResourceDemanders(), GetResourceSuppliers());
		}

		/// <summary>
		/// The electricity and water collections are indexed by user, and each result is filtered
		/// by ProtectFromNpc.
		/// </summary>
		protected IEnumerable<BuildingModel> GetResourceDemanders()
		{
			var buildings = this.user.buildings;
			return Enumerable.Concat(
				ProtectFromNpc(buildings.electricityDemanders[this.user]),
				ProtectFromNpc(buildings.waterDemanders[this.user]));
		}

		protected IEnumerable<BuildingModel> GetResourceSuppliers()
		{
			var buildings = this.user.buildings;
			return Enumerable.Concat(
				ProtectFromNpc(buildings.electricitySuppliers[this.user]),
				ProtectFromNpc(buildings.waterSuppliers[this.user]));
		}

		/// <summary>
		/// Copies and shuffles the candidates, so the whole sequence is enumerated; it returns the
		/// first placable one, or null when none fit.
		/// </summary>
		protected BuildingPlacing ChoosePlacable(IEnumerable<BuildingPlacing> locs)
		{
			var l = locs.ToList();
			l.Shuffle();
			return l.FirstOrDefault(x => IsPlacable(x, this.context.user));
		}

		protected IEnumerable<BuildingPlacing> ConnectedToRoad(IEnumerable<BuildingPlacing> locs, int ignoreOverConnectCount = int.MaxValue)
		{
			// Filtering is lazy; ignoreOverConnectCount is passed unchanged to IsConnectedToRoad.
			return locs.Where(x => this.buildings.IsConnectedToRoad(x.def, CTuple.Create(x.pos, x.rotation), user, ignoreOverConnectCount));
		}

		protected IEnumerable<BuildingPlacing> NotConnectedToRoad(IEnumerable<BuildingPlacing> locs)
		{
			return locs.Where(x => !this.buildings.IsConnectedToRoad(x.def, CTuple.Create(x.pos, x.rotation), user, int.MaxValue));
		}

		/// <summary>
		/// Needs at least one head belonging to the user's team, or First throws. Returns the
		/// nearest placable candidate that is strictly closer than limitDistance, or null.
		/// </summary>
		protected BuildingPlacing BesidesHead(IEnumerable<BuildingPlacing> src, int limitDistance = int.MaxValue)
		{
			var head = this.buildings.heads.GetAll()
				.Where(x => x.user.IsSameTeam(user))
				.First()
				.pos;

			var locs = src.Where(x => (x.pos - head).magnitude < limitDistance).ToList();
			// Distances are truncated to int before comparison, so 3.2 and 3.9 tie and keep no
			// defined order between them.
			locs.Sort((x, y) => (int)(x.pos - head).magnitude - (int)(y.pos - head).magnitude);
			return locs.FirstOrDefault(x => IsPlacable(x, this.context.user));
		}

		/// <summary>
		/// Lazy iterator: the free areas and buildable area are fetched when enumeration starts.
		/// Positions are yielded unrotated first, then rotated.
		/// </summary>
		public IEnumerable<BuildingPlacing> GetPlacablePositions(IHasBuildingDef building, IBuildingModel source = null)
		{
			var areas = this.user.buildings.freeAreas;
			var buildingParam = building.def.GetDefaultParam();
			var temporary = building.def.GetTemporary();
			var buildable = this.context.user.area.GenerateBuildableArea();
			foreach (var rot in new[] { false, true })
			{
				var shape = temporary.GetShape(rot);
				var effectShape = temporary.GetEffectRange();
				// Skip if rotation does not effect on area shape.
				if (rot == true && shape.x == shape.y && effectShape.x == effectShape.y)
				{
					// Example: a 2x2 shape with a 3x3 effect range is yielded only unrotated,
					// while a 2x3 shape is yielded for both rotations.
					continue;
				}

				// Each free area fitting the shape becomes one placing at its corner, so the same
				// position can appear once per rotation.
				foreach (var area in areas.Get(shape, buildable))
				{
					var pos = new Vector2(area.x, area.y);
					yield return new BuildingPlacing
					{
						building = buildingParam,
						pos = pos,
						rotation = rot,
					};
				}
			}
		}

		/// <summary>
		/// Scratch objects reused by IsPlacable; each call overwrites the model and the single list
		/// slot.
		/// </summary>
		private static TemporaryBuildingModel s_modelForPlacable = new TemporaryBuildingModel();
		private static List<IBuildingModel> s_modelsContainer = new List<IBuildingModel>() { null };

		/// <summary>
		/// Returns false for null, otherwise resets the shared model to the building's parameters
		/// and asks the session whether its area at the given position and rotation can be placed.
		/// </summary>
		public static bool IsPlacable(BuildingPlacing loc, UserModel user)
		{
			// NOTE: Pooling this to save GC, since this is called many times on GetCandidates.
			if (loc == null) return false;
			var model = s_modelForPlacable;
			model.Reset(loc.building.buildingParam);
			s_modelsContainer[0] = model;
			return Session.current.IsPlacable(user, loc.building.buildingParam.GetArea(loc.pos, loc.rotation), s_modelsContainer).succeeded;
		}

		protected RectArea GetInvolableArea()
		{
			var involableArea = this.session.GetInviolableArea(user);
			return involableArea.rect;
		}

		/// <summary>
		/// True when the inviolable area, grown one step in dir, still lies inside the user's area
		/// range.
		/// </summary>
		protected bool IsPossibleToExtend(Direction dir)
		{
			var expand = this.user.area.range;
			return expand.Contains(this.GetInvolableArea().GetExpandedArea(dir));
		}

		protected PriceModel GetPriceToExpandArea()
		{
			return this.session.areaSetting.areaPrices.GetNextPrice(GetInvolableArea());
		}

		/// <summary>
		/// Returns 1 when the team has no entry for that building type. Otherwise example: 12 such
		/// buildings over an inviolable area count of 48 gives 0.25.
		/// </summary>
		protected float GetAreaOccupancy()
		{
			var dictBuilding = this.buildings.teamBuildingTypes[this.user];
			var buildingOfAreaCount = dictBuilding.Get(Def<BuildingTypeDef>.Get(5));
			if (buildingOfAreaCount == null)
			{
				return 1;
			}

			return buildingOfAreaCount.Count / (float)GetInvolableArea().Count;
		}

		public virtual NpcAction Take()
		{
			var want = this.TakeImpl();
			return want;
		}

		/// <summary>
		/// A labelled batch of callbacks plus a rate; rate 0 marks Nothing.
		/// </summary>
		public class NpcAction {
			public string label;
			public List<System.Action> actions;
			public float rate;

			public NpcAction() {}

			public NpcAction(string label, System.Action action, float rate = 1f)
			{
				this.label = label;
				this.actions = new List<System.Action>() { action };
				this.rate = rate;
			}

			/// <summary>
			/// Keeps the given list reference, so later changes to that list show in this action.
			/// </summary>
			public NpcAction(string label, List<System.Action> actions, float rate)
			{
				this.label = label;
				this.actions = actions;
				this.rate = rate;
			}

			/// <summary>
			/// Example: rate 1 and label "collect coin" give "(1)collect coin".
			/// </summary>
			override public string ToString()
			{
				return string.Format("({0}){1}", this.rate, this.label);
			}
		}
	}
}
