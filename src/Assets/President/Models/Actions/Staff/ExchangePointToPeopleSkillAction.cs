/*
 * Applies a building skill that sets the value of the building's exchange-point-to-people ability.
 * The constructor works out the rate once. It multiplies the skill parameter by the people
 * coefficient once per shot counted on the existing ability, then adds that ability's current
 * value. ExecuteImpl later writes that rate, with the action's time, into the building's ability,
 * adding an ability if the building has none. It then emits ability and skill-invoke events and
 * marks the session dirty. The extension method constructs and executes the action in one call.
 */
using UnityEngine;
using System.Linq;

using President;
using President.Grid;
using President.Models;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	[global::President.Models.PresidentAction(ActionType.BuildingSkill_exchangePointToPeople)]
	public class ExchangePointToPeopleSkillAction : ActiveSkillAction
	{
		[SerializableField("abilityHash")]
		protected string m_abilityHash;

		[SerializableField("rate")]
		protected long m_rate;

		/// <summary>
		/// Not a serialized field, so an action built through the parameterless constructor reaches
		/// ExecuteImpl with this null and takes the branch that creates a fresh ability.
		/// </summary>
		protected ExchangePointToPeopleAbilityModel m_ability;

		protected int count;

		public ExchangePointToPeopleSkillAction() { }

		public ExchangePointToPeopleSkillAction(global::President.Models.BuildingModel b, global::President.Models.Skills.ExchangePointToPeopleActiveSkill.BuildingsSkillParam param)
		: base(b)
		{
			m_rate = param.value;
			var abi = b.abilities.OfType<ExchangePointToPeopleAbilityModel>().FirstOrDefault();
			if (abi == null) {
				// With no existing ability, a new one is made here only to fix its hash;
				// ExecuteImpl adds this same object to the building later.
				m_ability = new ExchangePointToPeopleAbilityModel();
				m_abilityHash = m_ability.hash;
			}
			else {
				m_ability = abi;
				m_abilityHash = abi.hash;
				// A zero value skips ShotCount, so the loop below runs no times and the rate stays
				// param.value plus zero.
				if (abi.value != 0) {
					count = abi.ShotCount(b);
				} else {
					count = 0;
				}
				// Example: param.value 1000, coefficient 0.5, count 2 gives 1000 → 500 → 250; with
				// abi.value 100 the stored rate is 350. The cast to long truncates at every step.
				for (int i = 0; i < count; i++) {
					m_rate = (long)((double)m_rate * param.peopleCoefficient);
				}
				m_rate += abi.value;
			}
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			if (building != null) {
				// All ability changes and the BUILDING_ABILITY emit happen inside this Modify
				// scope, before it is disposed.
				using (user.buildings.Modify(building)) {
					var abi = building.abilities.OfType<ExchangePointToPeopleAbilityModel>().FirstOrDefault();
					if (abi == null)
					{
						if (m_ability == null) {
							abi = new ExchangePointToPeopleAbilityModel();
							abi.SetValue(time, m_rate);
							building.abilities.Add(abi);
						}
						else {
							m_ability.SetValue(time, m_rate);
							building.abilities.Add(m_ability);
						}
					} else
					{
						abi.SetValue(time, m_rate);
					}
					building.Emit(global::President.Models.BuildingModel.EventType.BUILDING_ABILITY, null);
				}

				user.Emit(global::President.Models.UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, null, null, null));
			}
			// Runs even when the building is not found, and the action still reports success.
			currentSession.SetDirty();
			return true;
		}
	}

	public static class ExchangePointToPeopleSkillActionExtensions
	{
		public static ExchangePointToPeopleSkillAction ExchangePointToPeople(this global::President.Models.IHasUserExecutor user, global::President.Models.BuildingModel b, global::President.Models.Skills.ExchangePointToPeopleActiveSkill.BuildingsSkillParam param)
		{
			return global::President.Models.UserActionExecutions.Execute(user, new ExchangePointToPeopleSkillAction(b, param));
		}
	}
}
