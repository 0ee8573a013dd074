 /*
  * Creates a session-wide timed meteorite ability over a chosen rectangular area, lasting for the
  * skill building's configured time.
  */
 using President.Models.Skills;

namespace President.Models {
    /// <summary>
    /// ランダム隕石
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_createMeteorite, "ランダム隕石")]
    [MultiPlayAction(false)]
    public class RandomMeteoriteAction : ActiveSkillAction {
        [SerializableField("area")]
        protected RectArea m_area;
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        public RandomMeteoriteAction() {
            // 継承先でのデシリアライズ用コンストラクタ
        }

        public RandomMeteoriteAction(BuildingModel building, RectArea area) : base(building) {
            m_area = area;
            // The ability hash is fixed when the action is built, so every execution of this
            // action object uses the same hash.
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        public override bool ExecuteImpl(UserModel user) {
            var skillBuilding = GetValue(user.buildings);
            // The cast requires the building to exist and its active skill to be a
            // RandomMeteoriteSkill. For example, time 10 and a skill time of 5 give a meteorite
            // active from 10 to 15.
            var skill = skillBuilding.activeSkill as RandomMeteoriteSkill;
            var meteorite = new MeteoriteAbilityModel(time, time + skill.skillParam.time, m_area, m_abilityHash, user);
            Session.current.abilities.Add(meteorite);
            return true;
        }
    }

    static class RandomMeteoriteActionExtensions {
        public static RandomMeteoriteAction RandomMeteorite(this IHasUserExecutor user, BuildingModel building, RectArea area) {
            return user.Execute(new RandomMeteoriteAction(building, area));
        }
    }
}
