/*
 * Starts a building's attacker-generation skill. ExecuteImpl marks the start of the skill's cool
 * time, then either reuses the building's generate-attacker ability or creates one from the active
 * skill's parameters. It resets the ability's generation state and emits a skill-invoke event. The
 * ability hash is fixed when the action is constructed and reused at execution.
 */
using System.Linq;
using President.Grid;
using President.Models.Skills;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_startGenerateAttacker)]
	[MultiPlayAction(false)]
	public class StartGenerateAttackerActiveSkillAction : ActiveSkillAction
	{
		[SerializableField("abilityHash")]
		protected string m_abilityHash;

		public StartGenerateAttackerActiveSkillAction()
		{
		}

		public StartGenerateAttackerActiveSkillAction(BuildingModel building) : base(building)
		{
			var ability = building.abilities
				.OfType<GenerateAttackerAbilityModel>()
				.FirstOrDefault();
			// With no existing ability, a new hash is generated now, and ExecuteImpl gives that
			// stored hash to the ability it creates.
			if (ability == null)
			{
				m_abilityHash = HashGenerator.defaultGenerator.Generate();
			}
			else
			{
				m_abilityHash = ability.hash;
			}
		}
		
		public override bool ExecuteImpl(UserModel user)
		{
			var target = GetValue(user.buildings);
			// An unresolved building makes the action fail before any cool time or ability change.
			if (target == null)
			{
				return false;
			}

			target.SetActiveSkillCoolTimeStart(TimeProvider.time);
			GenerateAttackerAbilityModel ability;
			using (user.buildings.Modify(target))
			{
				ability = target.generateAttackerAbility;
				if (ability == null)
				{
					var ss = target.activeSkill as GenerateAttackerActiveSkill;
					ability = new GenerateAttackerAbilityModel(
							this.time, DateTimeUtil.Never,
							m_abilityHash,
							ss.skillParam.attacker,
							ss.skillParam.level);
					target.abilities.Add(ability);
				}

				// MinValue and a zero count restart generation, for a newly created ability and
				// for one that already existed.
				ability.lastGenerateAt = System.DateTime.MinValue;
				ability.generateAttackerCount = 0;
			}

			var context = new SkillInvokeContext(
				target, null, () => { }, null);
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	internal static class StartGenerateAttackerActiveSkillActionExtensions
	{
		public static StartGenerateAttackerActiveSkillAction StartGenerateAttacker(
			this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(
				new StartGenerateAttackerActiveSkillAction(building));
		}
	}
}
