/*
 * Drives non-player users and offline catch-up. NpcCalculator schedules each NPC's next move after
 * an initial delay from the area start, then at a randomly varied interval after its last move. On
 * each move it picks one eligible strategy by weighted chance, runs its actions and restarts that
 * strategy's cool-down. OfflineCalculationContext swaps in a manual clock and advances a session
 * from one calculator event to the next, up to a target time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.Models.Npc;
using UnityEngine;

namespace President.Models.Future
{
	public class NpcCalculator : ProxyableCalculator<Strategy>
	{
		private List<StrategyInstance> m_tempStrategies = new List<StrategyInstance>();
		/// <summary>
		/// Time each strategy last acted. Take reads this for every strategy in npcStrategy, so
		/// Setup must seed it before the first Take.
		/// </summary>
		private Dictionary<Strategy, DateTime> m_lastElectedAt = new Dictionary<Strategy, DateTime>();
		#region Parameters

		private NpcParameter m_parameter;

		#endregion

		#region -------

		private NpcContext m_context;
		#endregion

		private DateTime m_lastOperatedAt;

		public NpcCalculator()
		{

		}

		private static Selector<BuildingPlacing>[] s_basicPlacings = new Selector<BuildingPlacing>[]
		{
			new RejectIfNotPlacable().Weighted(1),
			new RejectIfRequireRoad().Weighted(1),
			new CloseToHouseIfPeopleSupplyer(100).Weighted(1),
			new ReceiveMaximumPeople(1000).Weighted(1),
			new SelectOpenedPosition(1, 50).Weighted(0.1f),
		};

		private static List<Strategy> s_strategies = new List<Strategy>
		{
			new RandomPlotStrategy
			(
				new Selector<IHasBuildingParameter>[]
				{
					new RejectIfResourceIsFull().Weighted(1),
					new SelectIfResourceIsNotEnough().Weighted(1),
					new SelectIfNoCommercial().Weighted(1),
				}.Create(),
				s_basicPlacings.Create()
			),
			new CompleteStrategy(),
			new CollectStrategy().DurationStrategy(5),
			new ConnectRoadStrategy
			(
				new Selector<BuildingPlacing>[]
				{
					new RejectIfNotPlacable().Weighted(1),
					new ConnectedToRoad(4).Weighted(1),
					new SelectOpenedPosition(1, 50).Weighted(0.1f),
				}.Create()
			).WeightedStrategy(1),
			new OptimizePlaceStrategy
			(
				new Selector<BuildingModel>[]
				{
					new FixUnavailableResource().Weighted(1),
					new FixUnsuppliedBuilding().Weighted(1),
					new FixUnsuppliedHouse().Weighted(1),
					new RejectIfRoadBuildingModelSelector().Weighted(1),
					new RejectIfUnmoveableBuildingModelSelector().Weighted(1),
				}.Create(),
				s_basicPlacings.Create()
			).DurationStrategy(8),
			new ExpandAreaStrategy().WeightedStrategy(0.1f),
			new PlaceFromStorageStrategy
			(
				new Selector<IHasBuildingParameter>[]
				{
					new RejectIfResourceIsFull().Weighted(1),
					new SelectIfResourceIsNotEnough().Weighted(1),
					new SelectIfNoCommercial().Weighted(1),
				}.Create(),
				s_basicPlacings.Create()
			),
			new BuyoutStrategy().WeightedStrategy(0.2f),
			new PromotionStrategy(),
			new FixRoadStrategy(),
			new InvokeActiveSkillStrategy(),
			new StoredOperationStrategy(),
		};
		public static List<Strategy> defaultStrategies
		{
			get { return s_strategies; }
		}
		public override void Setup(UserModel user)
		{
			m_parameter = NpcParameter.CreateOverride(user.npcParameter, ConstantsDef.Instance.defaultNpcParameter);

			base.Setup(user);
			m_context = new NpcContext(user);
			m_lastOperatedAt = user.area.operatedAt;
			foreach (var strategy in m_parameter.npcStrategy)
			{
				// new DateTime() is DateTime.MinValue, so the elapsed time is huge and every
				// strategy passes the cool-down filter on the first Take.
				m_lastElectedAt[strategy] = new DateTime();
			}
		}

		protected override Event GetNextEvent()
		{
			if (Session.current.isFinished)
				return Never;
			if (Session.current.isReadyForFinish)
				return Never;
			if (!m_user.isNpc)
				return Never;
			// Until startAt + npcDelay has passed since the last operation, the next move is
			// pinned to exactly that moment.
			if (
				Session.current.areaSetting.startAt + ConstantsDef.Instance.npcDelay > m_lastOperatedAt
			)
			{
				return new Event(Session.current.areaSetting.startAt + ConstantsDef.Instance.npcDelay);
			}

			var fluctuation = m_parameter.npcDurationError;
			// The interval is scaled by a random factor in [1 - error, 1 + error]. For example,
			// npcDuration 10 and npcDurationError 0.2 give 8 to 12 seconds after the last
			// operation.
			var duration = m_parameter.npcDuration * (1f + UnityEngine.Random.Range(-fluctuation, fluctuation));

			return new Event(m_lastOperatedAt + TimeSpan.FromSeconds(duration));
		}

		protected override void Take(Strategy context)
		{
			using (m_context.Begin())
			{
				// Stamped before choosing a strategy, so the next interval counts from this
				// attempt even if no strategy ends up acting.
				m_lastOperatedAt = TimeProvider.time;
				m_tempStrategies.Clear();

				// Strategies still inside their cool-down are excluded. For example, one with
				// minimumDuration 5 that was last elected 3 seconds ago is skipped.
				var strategies = m_parameter.npcStrategy
					.Where(x => (TimeProvider.time - m_lastElectedAt[x]).TotalSeconds > x.minimumDuration)
					.Select(x => new StrategyInstance(x));
				m_tempStrategies.AddRange(strategies);
				// Candidates are drawn by weight without replacement until one returns something
				// other than Strategy.Nothing, so at most one strategy acts per Take.
				while (m_tempStrategies.Count > 0)
				{
					var target = m_tempStrategies.ChooseByRates(false);
					if (target == null)
						break;
					m_tempStrategies.Remove(target);
					var strategy = target.strategy.Take();
					if (strategy == Strategy.Nothing)
						continue;

					// Only the strategy that actually acted restarts its cool-down.
					m_lastElectedAt[target.strategy] = TimeProvider.time;
					strategy.actions.ForEach(x => x());

					break;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the global default TimeProvider with a manual clock that starts at `from`.
	/// Disposing it unsets that clock again, so it belongs in a using block around the forwarding.
	/// </summary>
	public class OfflineCalculationContext : IDisposable
	{
		ManualTimeProvider m_provider;
		DateTime m_from;
		DateTime m_to;

		public OfflineCalculationContext(DateTime from, DateTime to)
		{
			m_from = from;
			m_to = to;
			m_provider = new ManualTimeProvider(from, TimeProvider.defaultProvider);
			TimeProvider.SetDefaultProvider(m_provider);

		}

		void IDisposable.Dispose()
		{
			TimeProvider.UnsetDefaultProvider();
		}

		public void Forward(Session session)
		{
			var forwarder = Forwarding(session);
			while (forwarder.MoveNext()) ;
		}

		static Logger logger = new Logger("offcalc");

		/// <summary>
		/// Ticks the session at `from`, then repeatedly moves the clock to the calculator's next
		/// event and ticks again, while events fall at or before `to`. It yields after each tick so
		/// callers can spread the work over frames; Forward drains it in one go.
		/// </summary>
		public System.Collections.IEnumerator Forwarding(Session session)
		{
			session.calculator.offlineLock.Lock();

			session.OnTick(m_from);

			// Caps the loop at 500 ticks.
			int cnt = 500;
			while (session.calculator.nextEventAt <= m_to && cnt-- > 0)
			{
				// The clock only moves forward. An event due earlier than the current time is
				// ticked at the current time.
				if (TimeProvider.time < session.calculator.nextEventAt)
				{
					m_provider.SetTime(session.calculator.nextEventAt);
				}

				session.OnTick(TimeProvider.time);

				yield return 0;
			}
			session.calculator.offlineLock.Unlock();
			// cnt becomes negative only when the 500-tick cap stopped the loop while events up to
			// `to` were still due.
			if (cnt < 0)
			{
				logger.Error("loop");
			}
		}
	}

}
