/*
 * Ends chosen abilities on target buildings as a skill effect, where each building may belong to
 * another user. The target map is held only in memory and has no serializable attribute.
 * ExecuteImpl wraps the ending in a skill-invoke context with two callbacks. One locks session
 * actions, grid input and UI input. The other ends the abilities and then unlocks those same
 * three. The context is emitted only for manageable users, and the session is marked dirty either
 * way.
 */
using UnityEngine;
using System.Collections.Generic;

using President;
using President.Grid;
using President.Models;
using President.Models.Skills;

namespace President.Models
{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.BuildingSkill_eraseSkillEffect)]
	public class EraseSkillEffectActiveSkillAction : ActiveSkillAction
	{
		protected Dictionary<BuildingModel, List<BuildingAbilityModel>> m_targetBuildingAbilitys = new Dictionary<BuildingModel, List<BuildingAbilityModel>>();

		public EraseSkillEffectActiveSkillAction() { }

		public EraseSkillEffectActiveSkillAction(BuildingModel building, Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys) : base(building)
		{
			m_targetBuildingAbilitys = targetBuildingAbilitys;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			var eraseSkillEffect = new System.Action(() => {
				foreach (var targetBuildingAbility in m_targetBuildingAbilitys) {
					// The owner is found by the building's user id through the session, so each
					// ability is finished on the model of the user who owns it.
					var targetUser = Session.current.SearchUserModelFromId(targetBuildingAbility.Key.user.id);
					foreach (var ability in targetBuildingAbility.Value) {
						targetUser.FinishAbility(targetBuildingAbility.Key, ability);
					}
				}
			});

			var item = new SkillInvokeContext(building, null, () => {
				System.Action buildingModelOperation = eraseSkillEffect;
				if (buildingModelOperation != null) {
					buildingModelOperation();
				}
				// The unlocks follow the erase, so input stays locked until every listed ability
				// has been finished.
				SingletonBehaviour<GridInput>.Instance.locker.Unlock();
				GameUI.Instance.UnlockInput();
				Session.current.ActionUnlock();
			}, delegate {
				Session.current.ActionLock();
				SingletonBehaviour<GridInput>.Instance.locker.Lock();
				GameUI.Instance.LockInput();
			});

			// For a non-manageable user nothing is emitted, so this action ends no abilities.
			if (IsManageable(user))
			{
				user.Emit(UserModel.EventType.SKILL_INVOKE, item);
			}

			currentSession.SetDirty();
			return true;
		}
	}

	static class EraseSkillEffectActiveSkillActionExtensions
	{
		public static EraseSkillEffectActiveSkillAction EraseSkillEffectSkillAction(this IHasUserExecutor user, BuildingModel building, Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys)
		{
			return UserActionExecutions.Execute(user, new EraseSkillEffectActiveSkillAction(building, targetBuildingAbilitys));
		}
	}
}
