/*
 * Base for active skills that only take effect while other nearby buildings still have active
 * skills cooling down. GetTargetBuildingList finds those buildings, and HasEffect needs at least
 * one of them as well as the base check.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Skills{
	public abstract class BoostActiveSkillCoolTime : President.Models.Defs.BuildingActiveSkill {

		protected BoostActiveSkillCoolTime() {}

		protected override string GetDescription() {
			return(string.Format(this.descDef.description));
		}

		public override bool HasEffect(UserModel user, BuildingModel building) {
			return(
				GetTargetBuildingList(user, building).Any() &&
				base.HasEffect(user, building));
		}

		/// <summary>
		/// In team multiplayer the candidates are the user's team buildings that have an active
		/// skill. Otherwise they are the session's active-skill buildings for the user. Boost
		/// skills are filtered out, so one boost never targets another boost building.
		/// </summary>
		protected IEnumerable<BuildingModel> GetTargetBuildingList(UserModel user, BuildingModel building){
			return(
				Session.current.isTeamMulti ?
				user.buildings.teamBuildings[user]
				.Where(x => x.HasActiveSkill() &&
				       !(x.activeSkill is BoostActiveSkillCoolTime) && 
				       x.activeSkill.IsActive())
				.Where(x => !x.IsCoolTimeDone (x.GetCoolTimeRate ()))
				.Where(x => x.activeSkill.IsInvocable(user,x))
					.Where(x => building.GetEffectArea().IsCollided(x.GetArea()))
					: 	
					Session.current.buildings.activeSkillBuildings[user].Where(x => !(x.activeSkill is BoostActiveSkillCoolTime) && x.activeSkill.IsActive())
					.Where(x => !x.IsCoolTimeDone(x.GetCoolTimeRate())).Where(x => x.activeSkill.IsInvocable(user,x))
					.Where(x => building.GetEffectArea().IsCollided(x.GetArea()))

				);
			}
		}
	}
