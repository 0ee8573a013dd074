/*
 * Pays out coins computed from buildings across the user's whole town that pass the skill's type
 * and id filters. PrepareImpl computes the amount and records the matched buildings. ExecuteImpl
 * emits SKILL_INVOKE whose callback passes the amount to user.GetFee, and also sets the skill
 * duration and a CoinReward. Only m_coin is serialized, so m_targetBuildings is filled only on the
 * instance where PrepareImpl ran.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;
using President.Grid;

using President.Models.Defs;

namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinAllRangeCommercial, "街全体の指定建物から一定時間コインを大量にゲットする")]
	[MultiPlayAction(true)]
	public class GetCoinAreaBuildingIdsAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected XorLong m_coin;

		protected List<BuildingModel> m_targetBuildings = new List<BuildingModel> ();

		public PriceModel coin{
			get { 
				return new PriceModel ((long)m_coin, 0, 0);
			}
		}
		
		public GetCoinAreaBuildingIdsAction()
		{
			
		}
		
		public GetCoinAreaBuildingIdsAction(BuildingModel building)
			: base(building)
		{
		}
		
		public override bool PrepareImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var skill = building.activeSkill as GetCoinAreaBuildingIdsSkill;
			if(skill == null) {
				return false;
			}
			var param = skill.skillParam;
			
			var effectBuildings = user.buildings.Available();
			// A null or empty filter list applies no filter; when both lists are set, a building
			// must pass both.
			if (param.buildingTypes != null && param.buildingTypes.Any())
			{
				effectBuildings = effectBuildings.Where(x => param.buildingTypes.Any(y => y == x.def.type));
			}
			if (param.buildingIds != null && param.buildingIds.Any())
			{
				effectBuildings = effectBuildings.Where(x => param.buildingIds.Any(y => y == x.def));
			}
			var coinCount = 0;
			foreach (var effectbuilding in effectBuildings) {
				var bParam = effectbuilding.buildingParam;
				// With version 107 compatibility and effectPassive set, the building's own
				// GetIncreaseCoin replaces its param's value.
				var increaseCoin =  VersionContext.IsCompatibleWith (107) && skill.skillParam.effectPassive? effectbuilding.GetIncreaseCoin () : bParam.GetIncreaseCoin ();
				if (increaseCoin > 0) {
					// Example: increaseCoin 100, increaseTime 10 s, skill time 2 s and value 50
					// give 100 / (10 * 2) * 50 = 250.
					coinCount += (int)(increaseCoin / (bParam.increaseTime.TotalSeconds * skill.skillParam.time.TotalSeconds) * skill.skillParam.value);
				}
				m_targetBuildings.Add(effectbuilding);
			}
			m_coin = (XorLong)(long)(coinCount / currentSession.areaSetting.timeScale);

			// A total of zero or less after the timeScale division makes PrepareImpl report
			// failure.
			return (long)m_coin > 0; 
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var skill = building.activeSkill as GetCoinAreaBuildingIdsSkill;
			var context = new SkillInvokeContext(building, m_targetBuildings, () => {
				user.GetFee(this.coin, 1);},null);
			context.time = skill.skillParam.time;
			context.coinReward = new CoinReward() {
				value = (XorLong)(int)(long)coin.coin
			};

			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
		
	}
	
	static class GetCoinAreaBuildingIdsActionExtensions {
		public static GetCoinAreaBuildingIdsAction GetCoinAreaBuildingsSkill(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinAreaBuildingIdsAction(building));
		}
	}
}
