/*
 * Defines the ATTACK_REPORT_DEFENSE_BUILDING passive skill and loads it the same way as other
 * static-serializable skills. Deserialize fills its fields, including a nested parameter object
 * that holds a list of defense type names and an effect file name. skillParam returns that object
 * as the base SkillParam type.
 */
using System.Collections.Generic;

namespace President.Models.Skills.Passive
{
    [StaticSerializable]
    [SubClass(PassiveSkillType.ATTACK_REPORT_DEFENSE_BUILDING)]
    public class AttackReportDefenseBuildingPassiveSkill : AttackDefensePassiveSkill, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // Fills m_skillParam and the other SerializableField members from the dictionary by
            // their keys.
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        /// <summary>
        /// 発動条件などのパラメーター
        /// </summary>
        public class AttackReportDefenseBuildingSkillParam : global::President.Models.Defs.BuildingPassiveSkill.SkillParam
        {
            /// <summary>
            /// 防衛するタイプのリスト
            /// </summary>
            [SerializableField("defenseTypes", "防衛タイプ(一致するものが防衛対象)")]
            private List<string> m_defenseTypes;
            /// <summary>
            /// Returns the deserialized list itself, so changes a caller makes also change this
            /// parameter's data; it is null if nothing was set.
            /// </summary>
            public List<string> defenseTypes
            {
                get
                {
                    return this.m_defenseTypes;
                }
            }

            /// <summary>
            /// 発動時に出すエフェクト
            /// </summary>
            [TemporaryOptional]
            [SerializableField("effectFileName", "発動時のエフェクト")]
            private string m_effectFileName = "CB_UI_FX_warning_A_001";
            public string effectFileName
            {
                get
                {
                    return this.m_effectFileName;
                }
            }
        }

        /// <summary>パッシブスキルの発動時に必要なパラメーター</summary>
        [SerializableField("skillParam", "パッシブスキルパラメーター")]
        protected AttackReportDefenseBuildingSkillParam m_skillParam = null;
        public override global::President.Models.Defs.BuildingPassiveSkill.SkillParam skillParam { get { return m_skillParam; } }
    }
}
