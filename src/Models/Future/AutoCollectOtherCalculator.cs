/*
 * Schedules and performs automatic collection from coin and item-producing buildings inside the
 * effect area of a building with an AutoCollectOtherBuildingAbilityModel ability. GetNextEvent
 * pairs each such ability building with every eligible target and schedules the pair whose target
 * has the earliest collectableTime. Take then handles that pair. Offline, it credits the user
 * directly for production up to the ability's completion or now, whichever is earlier. Online, it
 * locks the target and emits SHOT_COLLECT.
 */
namespace President.Models.Future
{
    using President.Models.Defs;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class AutoCollectOtherCalculator : Takable<AutoCollectOtherCalculator.PairBuilding>
	{
		public static readonly TimeSpan COOL_TIME = TimeSpan.FromSeconds(3);
		UserModel m_user;

		public AutoCollectOtherCalculator(UserModel user) {
			m_user = user;
		}

		protected override void Take(PairBuilding pair) {
			if (this.isOffline) {
				var ability = pair.abilityModel.abilities.OfType<AutoCollectOtherBuildingAbilityModel>().First();
				// usedAt is capped at the ability's end: if the ability completed at 10:00 and now
				// is 10:05, only production up to 10:00 is credited.
				var usedAt = TimeProvider.authorizedProvider.GetTime() > ability.completedAt
					? ability.completedAt : TimeProvider.authorizedProvider.GetTime();

				// HACK : Coin Building과 BuildingCollect의 관계성이 없고, 통상 BuildingCollect로서의 기능을 가진 Coin Building이 많기 때문에.. 별도의 처리함.
				if (pair.collectModel.IsCoinSupplier())
				{
					m_user.CollectOffline(pair.collectModel, usedAt - pair.collectModel.collectedAt);
				}
				else
				{
					var generateItem = pair.collectModel.GetGenerateItems().First();
					var collectTime = pair.collectModel.GetConclusiveItemCount();

					int numOfCollectableGenerateItem
						= pair.collectModel.GetNumOfCollectableGenerateItemOffline(usedAt - pair.collectModel.collectedAt, m_user);

					// A zero count is logged and then handled like the online path, so the locked
					// target drops out of GetNextEvent's unlocked filter.
					if (numOfCollectableGenerateItem == 0)
					{
                            Takable<AutoCollectOtherCalculator.PairBuilding>.logger.Error("Offline CollectItem Count 0.\nCheck:{0}, GenerateItemCount:{1}, spanTime:{2}",
                                pair.collectModel, pair.collectModel.GetGenerateItemCount(), usedAt - pair.collectModel.collectedAt);

						pair.collectModel.Lock();
						pair.collectModel.Emit(BuildingModel.EventType.SHOT_COLLECT, null);
					}
					else
					{
						// The new collected time moves forward by generateItem.time scaled by the
						// fraction of a cycle collected: 2 of 4 items with a 60-second time gives
						// collectedAt plus 30 seconds.
						m_user.CollectItemOffline(pair.collectModel, generateItem.item.Reference, numOfCollectableGenerateItem,
							pair.collectModel.collectedAt + generateItem.time.Mul((float)numOfCollectableGenerateItem / pair.collectModel.GetGenerateItemCount()));
					}
				}
			}
			else {
				pair.collectModel.Lock();
				pair.collectModel.Emit(BuildingModel.EventType.SHOT_COLLECT, null);
			}
		}

		protected override Event GetNextEvent() {
			HashSet<PairBuilding> pairBuildings = new HashSet<PairBuilding>();

			foreach (var abilityModel in m_user.buildings.abilitiedBuildings[m_user].Available())
			{
				if (!abilityModel.abilities.Where(y => y is AutoCollectOtherBuildingAbilityModel).Any())
				{
					continue;
				}

				var coinSupplyModel = m_user.buildings.coinBuildings.GetAll();
				var normalCollectModels = m_user.buildings.generatingBuildings.GetAll();
				// Targets must allow product-generate skills, be unlocked, belong to the same user
				// or team, and overlap this ability's effect area.
				var collectModels = coinSupplyModel.Concat(normalCollectModels).Available()
					.Where(x => !x.def.type.disableProductGenerateSkill)
					.Where(x => !x.IsLocked())
					.Where(x => m_user.IsSameUserOrTeam(x.user))
					.Where(x => abilityModel.GetEffectArea().IsCollided(x.GetArea()));

				if (!this.isOffline)
				{
					// Promoting buildings are excluded only online; offline they stay eligible.
					collectModels = collectModels.Where(x => !x.isPromoting);
				}

				if (!collectModels.Any()) continue;

				foreach (var collectModel in collectModels) {
					if (collectModel.isGenerateItem) {
						var generateItem = collectModel.GetGenerateItems().First();
						// Inventory must have room for the larger of half a cycle's output
						// (integer division) and the current collectable count: 10 per cycle with
						// 3 collectable checks room for 5.
						var count = Mathf.Max(collectModel.GetGenerateItemCount() / 2, collectModel.GetNumOfCollectableGenerateItem());
						if (!m_user.items.Addable(generateItem.item, (uint)count)) {
							continue;
						}

					}
					pairBuildings.Add(new PairBuilding(abilityModel, collectModel));
				}
			}

			if (!pairBuildings.Any()) return Never;

			// The event time is the target's collectableTime as is, so it can already be in the
			// past.
			var m = pairBuildings.MinOrDefault(x => x.collectModel.collectableTime);
			return new Event(m.collectModel.collectableTime, m);
		}

		/// <summary>
		/// Links the building holding the ability with the building it collects from; both are set
		/// only by the constructor.
		/// </summary>
		public class PairBuilding
		{
			public BuildingModel abilityModel { get; private set; }
			public BuildingModel collectModel { get; private set; }

			public PairBuilding(BuildingModel ability, BuildingModel collect) {
				this.abilityModel = ability;
				this.collectModel = collect;
			}
		}
	}
}
