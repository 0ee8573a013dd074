using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    /// <summary>
    /// 人が止まるパッシブスキルのモデル
    /// </summary>
    [StaticSerializable, SubClass(PassiveSkillType.STAY_PEOPLE)]
    public class StayPeoplePassiveSkill : Models.Defs.BuildingPassiveSkill
    {
        /// <summary>
        /// スキルパラメーター
        /// </summary>
        [SerializableField("skillParam", "パッシブスキルパラメーター")]
        protected SkillParam m_skillParam;

        /// <summary>
        /// スキルパラメーター. (管理画面用)
        /// </summary>
        public override SkillParam skillParam { get { return m_skillParam; } }
    }
}
