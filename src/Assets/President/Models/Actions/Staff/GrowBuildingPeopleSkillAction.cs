/*
 * Applies a grow-building-people skill by setting a rate on the building's grow ability, and adds
 * that ability when the building has none. The constructor works out the rate and keeps a
 * reference to the ability. ExecuteImpl then applies it inside a Modify scope and emits the
 * ability and skill-invoke events. The extension method builds and executes the action in one
 * call.
 */
using President;
using President.Models.Skills;
using President.Models;
using System.Linq;
using President.Grid;
using Message;
namespace Assets.President.Models.Actions.Staff
{
	[PresidentActionAttribute(ActionType.BuildingSkill_growBuildingPeople)]

	[MultiPlayAction(true)]
	public class GrowBuildingPeopleSkillAction : ActiveSkillAction
	{
		[SerializableField("abilityHash")]
		protected string m_abilityHash;

		[SerializableField("rate")]
		protected int m_rate;

		protected GrowBuildingAbilityModel m_ability;

		public GrowBuildingPeopleSkillAction()
		{
		}

		public GrowBuildingPeopleSkillAction(BuildingModel b, GrowBuildingPeopleActiveSkill.BuildingsSkillParam param) : base(b)
		{
			m_rate = param.value;

			var ability = b.abilities.OfType<GrowBuildingAbilityModel>().FirstOrDefault();
			
			if(ability == null)
			{
				m_ability = new GrowBuildingPeopleAbilityModel ();
				m_abilityHash = m_ability.hash;
			}
			else
			{
				m_ability = ability;
				m_abilityHash = ability.hash;
				// An existing ability's value stacks onto the new rate, so a param.value of 10 on
				// a building whose ability holds 5 gives m_rate 15.
				m_rate += (int)ability.value;
			}
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			if(building != null) 
			{
				using (user.buildings.Modify(building)) 
				{
					var ability = building.abilities.OfType<GrowBuildingAbilityModel>().FirstOrDefault();

					if(ability == null)
					{
						// m_ability has no SerializableField attribute, so it is null when the
						// action came from the parameterless constructor; in that case a fresh
						// ability is created.
						if(m_ability == null) {
							ability = new GrowBuildingPeopleAbilityModel ();
							ability.SetValue (time, m_rate);
							building.abilities.Add (ability);
						} else {
							m_ability.SetValue (time, m_rate);
							building.abilities.Add (m_ability);
						}
					}
					else 
					{
						ability.SetValue (time, m_rate);
					}

					building.Emit(BuildingModel.EventType.BUILDING_ABILITY);
				}
				user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building));
			}

			// The session is marked dirty and true is returned even when the building reference no
			// longer resolves and nothing was changed.
			currentSession.SetDirty ();
			return true;
		}
	}
	public static class GrowBuildingActiveSkillActionExtensions
	{
		public static GrowBuildingPeopleSkillAction GrowBuildingPeople(this IHasUserExecutor user, BuildingModel b, GrowBuildingPeopleActiveSkill.BuildingsSkillParam param)
		{
			return user.Execute<GrowBuildingPeopleSkillAction> (new GrowBuildingPeopleSkillAction (b, param));
		}
	}
}
