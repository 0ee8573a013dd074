/*
 * Pays out coins from buildings of the skill's listed types inside this building's effect area,
 * excluding the building itself. PrepareImpl sums each match's coin rate, scaled by the skill
 * duration and value, records the matches and stores the total divided by timeScale. ExecuteImpl
 * emits SKILL_INVOKE with those buildings, the duration, a CoinReward and a callback that passes
 * the amount to user.GetFee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;
using President.Grid;

using President.Models.Defs;

namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinRangeCommercial, "範囲内の指定Type建物から一定時間コインを大量にゲットする")]
	[MultiPlayAction(true)]
	public class GetCoinRangeBuildingTypeAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected XorLong m_coin;

		protected List<BuildingModel> m_targetBuildings = new List<BuildingModel> ();

		public PriceModel coin{
			get { 
				return new PriceModel ((long)m_coin, 0, 0);
			}
		}

		public GetCoinRangeBuildingTypeAction()
		{
			
		}
		
		public GetCoinRangeBuildingTypeAction(BuildingModel building)
			: base(building)
		{
		}
		
		public override bool PrepareImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			// There is no null check, so the building's active skill must be a
			// GetCoinRangeBuildingTypesSkill.
			var skill = building.activeSkill as GetCoinRangeBuildingTypesSkill;
			var coinCount = 0;
			foreach (var targetType in skill.skillParam.buildingTypes) {
				// Without version 101 compatibility, only this user's entry in userBuildings is
				// scanned; otherwise the whole user.buildings collection is.
				var buildings = (!VersionContext.IsCompatibleWith (101)) ? user.buildings.userBuildings [user].ToList () : user.buildings.ToList();
				Func<BuildingModel, bool> isNotThis = x => x != building;
				Func<BuildingModel, bool> isMatch = x => x.def.type == targetType;
				Func<BuildingModel, bool> isCollided = x => building.GetEffectArea ().IsCollided (x.GetArea ());
				var effectBuildings = buildings.Available().Where (isNotThis)
					.Where (isMatch)
					.Where (isCollided);

				foreach (var effectbuilding in effectBuildings) {
					var bParam = effectbuilding.buildingParam;
					var increaseCoin =  VersionContext.IsCompatibleWith (107) && skill.skillParam.effectPassive? effectbuilding.GetIncreaseCoin () : bParam.GetIncreaseCoin ();
					// Example: increaseCoin 60, increaseTime 30 s, skill time 1 s and value 10
					// give 60 / 30 * 10 = 20. There is no positive check here, and a type listed
					// twice counts its buildings twice.
					coinCount += (int)(increaseCoin / (bParam.increaseTime.TotalSeconds * skill.skillParam.time.TotalSeconds) * skill.skillParam.value);
					m_targetBuildings.Add(effectbuilding);
				}
			}
			m_coin = (XorLong)(long)(coinCount / currentSession.areaSetting.timeScale);
			// Success is judged on the total before the timeScale division.
			return coinCount > 0; 
		}
		
		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var skill = building.activeSkill as GetCoinRangeBuildingTypesSkill;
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
	
	static class GetCoinRangeBuildingTypeActionExtensions {
		public static GetCoinRangeBuildingTypeAction GetCoinBuildingTypesSkill(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinRangeBuildingTypeAction(building));
		}
	}
}
