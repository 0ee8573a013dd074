/*
 * Finishes listed abilities on target buildings, each owned by whichever user the session finds
 * for it, as a skill effect. The map of buildings to abilities is not serialized and lives only in
 * memory. ExecuteImpl builds a skill-invoke context with two callbacks. One locks session actions,
 * grid input and UI input. The other finishes every listed ability and then releases the same
 * three locks. Only a manageable user gets the emitted context, and the session is set dirty in
 * both cases.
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
	[PresidentAction(ActionType.BuildingSkill_eraseSkillEffectRange)]
	public class EraseSkillEffectRangeActiveSkillAction : ActiveSkillAction
	{
		protected Dictionary<BuildingModel, List<BuildingAbilityModel>> m_targetBuildingAbilitys = new Dictionary<BuildingModel, List<BuildingAbilityModel>>();

		public EraseSkillEffectRangeActiveSkillAction() { }

		public EraseSkillEffectRangeActiveSkillAction(BuildingModel building, Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys) : base(building)
		{
			m_targetBuildingAbilitys = targetBuildingAbilitys;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			var eraseSkillEffect = new System.Action(() => {
				foreach (var targetBuildingAbility in m_targetBuildingAbilitys) {
					// Each building's owner is looked up by user id through the session, so the
					// abilities are finished on that owner's model rather than the acting user's.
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
				// Locks are released only after the erase loop has run, keeping input blocked
				// while abilities are finished.
				SingletonBehaviour<GridInput>.Instance.locker.Unlock();
				GameUI.Instance.UnlockInput();
				Session.current.ActionUnlock();
			}, delegate {
				Session.current.ActionLock();
				SingletonBehaviour<GridInput>.Instance.locker.Lock();
				GameUI.Instance.LockInput();
			});

			// Without a manageable user the context is dropped and no ability is finished here.
			if (IsManageable(user))
			{
				user.Emit(UserModel.EventType.SKILL_INVOKE, item);
			}

			currentSession.SetDirty();
			return true;
		}
	}

	static class EraseSkillEffectRangeActiveSkillActionExtensions
	{
		public static EraseSkillEffectRangeActiveSkillAction EraseSkillEffectRangeSkillAction(this IHasUserExecutor user, BuildingModel building, Dictionary<BuildingModel, List<BuildingAbilityModel>> targetBuildingAbilitys)
		{
			return UserActionExecutions.Execute(user, new EraseSkillEffectRangeActiveSkillAction(building, targetBuildingAbilitys));
		}
	}
}
