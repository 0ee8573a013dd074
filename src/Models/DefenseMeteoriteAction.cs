/*
 * Cancels pending meteorite strikes. The constructor takes references to every meteorite ability
 * present in the session at that moment. ExecuteImpl resolves those references and removes each
 * ability from the session.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_protectMeteorite, "隕石落下を阻止する")]
    public class DefenseMeteoriteAction : ActiveSkillAction
    {
        [SerializableField("deleteAbilityList")]
        protected List<CollectionManager<AreaAbilityModel>.Ref> m_deleteList;

        public DefenseMeteoriteAction()
        {
        }

        public DefenseMeteoriteAction(BuildingModel building) : base(building)
        {
            // The list is fixed when the action is created. Meteorite abilities added after that
            // are not affected.
            m_deleteList = currentSession.abilities.OfType<MeteoriteAbilityModel>().Select(x => new CollectionManager<AreaAbilityModel>.Ref(x)).ToList();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            // All references are resolved before any removal, so removing one ability cannot
            // disturb the lookup of the others.
            var deleteAbilityList = m_deleteList.Select(x => x.GetValue(currentSession.abilities)).ToArray();
            foreach (var deleteAbility in deleteAbilityList) {
                currentSession.abilities.Remove(deleteAbility);
            }
            return true;
        }
    }

    static class DefenseMeteoriteActionExtensions
    {
        public static DefenseMeteoriteAction DefenceMeteorite(this IHasUserExecutor user, BuildingModel building)
        {
            return user.Execute(new DefenseMeteoriteAction(building));
        }
    }
}
