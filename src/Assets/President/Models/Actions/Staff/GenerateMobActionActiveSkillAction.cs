/*
 * Spawns mobs at a building as a skill effect through a coroutine on the app's main behaviour, and
 * emits the skill-invoke event without waiting for spawning to end. The stored parameter carries
 * two variants. Process picks the single variant only in the player's own city during single play,
 * and the friend variant otherwise. It clears normal mobs, then adds one mob chosen by Choose per
 * step with a pause between steps. The extension method constructs and executes the action in one
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using President;
using President.Models;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	[global::President.Models.MultiPlayAction(true)]
	[global::President.Models.PresidentAction(ActionType.BuildingSkill_generateMob)]
	public class GenerateMobActiveSkillAction : global::President.Models.ActiveSkillAction
	{
		[SerializableField("param", "")]
		protected global::President.Models.Skills.GenerateMobActiveSkill.BuildingsSkillParam m_param;

		public GenerateMobActiveSkillAction() { }

		public GenerateMobActiveSkillAction(global::President.Models.BuildingModel building, global::President.Models.Skills.GenerateMobActiveSkill.BuildingsSkillParam param)
		: base(building)
		{
			m_param = param;
		}

		public override bool ExecuteImpl(global::President.Models.UserModel user)
		{
			var building = GetValue(user.buildings);

			// mob生成
			global::President.SingletonBehaviour<global::President.App.Main>.Instance.StartCoroutine(Process(m_param, building));

            // StartCoroutine runs Process up to its first yield, so by this emit at most the first
            // mob has been added; the rest follow over later frames.
            var item = new global::President.Grid.SkillInvokeContext(building, null, null, null);
            user.Emit(global::President.Models.UserModel.EventType.SKILL_INVOKE, item);
			
			return true;
		}

		public IEnumerator Process(global::President.Models.Skills.GenerateMobActiveSkill.BuildingsSkillParam pp, global::President.Models.BuildingModel building)
		{
			var param = !global::President.Models.Session.current.isMyCityAndSinglePlay ? pp.friendParam : pp.singleParam;
			var mobController = Singleton<MobController>.I;
			// Normal mobs are removed even when count is zero and no new mob is spawned.
			mobController.RemoveNormalMob();
			for (int i = 0; i < param.count; i++) {
				var mob = param.mobs.Choose();
				Singleton<MobController>.I.AddMob(new List<global::President.Models.Defs.MobDef>{ mob }, building, null);
				// The wait follows every mob, the last included, so the coroutine ends one
				// interval after the final spawn.
				yield return new WaitForSeconds(param.interval);
			}
		}
	}

	public static class GenerateMobActionActiveSkillActionExtensions
	{
		public static GenerateMobActiveSkillAction GenerateMob(this global::President.Models.IHasUserExecutor user, global::President.Models.BuildingModel building, global::President.Models.Skills.GenerateMobActiveSkill.BuildingsSkillParam param)
		{
			return global::President.Models.UserActionExecutions.Execute(user, new GenerateMobActiveSkillAction(building, param));
		}
	}
}
