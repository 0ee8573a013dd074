/*
 * Defines the ATTACK_MINE_DEFENSE_BUILDING passive skill, whose data is read from serialized
 * definitions. Deserialize fills its fields, including a nested parameter object that holds
 * damage, an area range and an effect file name. The skillParam override hands that object out as
 * the base SkillParam type, so shared building-skill code can read it.
 */
namespace President.Models.Skills.Passive
{
    [StaticSerializable]
    [SubClass(PassiveSkillType.ATTACK_MINE_DEFENSE_BUILDING)]
    public class AttackMineDefenseBuildingPassiveSkill : AttackDefensePassiveSkill, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // Populates every SerializableField member, including m_skillParam, from the
            // dictionary by its serialized key, such as skillParam.
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        /// <summary>
        /// 発動条件などのパラメーター
        /// </summary>
        public class AttackMineDefenseBuildingPassiveSkillParam : global::President.Models.Defs.BuildingPassiveSkill.SkillParam
        {
            /// <summary>ダメージ</summary>
            [SerializableField("damage", "ダメージ")]
            private int m_damage;
            public int damage
            {
                get
                {
                    return this.m_damage;
                }
            }

            /// <summary>範囲</summary>
            [Optional]
            [SerializableField("range", "範囲")]
            private int m_range = 1;
            /// <summary>
            /// When the definition leaves out range, the initializer value of 1 stays in place.
            /// </summary>
            public int range
            {
                get
                {
                    return this.m_range;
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
        protected AttackMineDefenseBuildingPassiveSkillParam m_skillParam = null;
        /// <summary>
        /// Returns null until deserialization has set m_skillParam.
        /// </summary>
        public override global::President.Models.Defs.BuildingPassiveSkill.SkillParam skillParam { get { return m_skillParam; } }
    }
}
