/*
 * Holds the saved parameters of a building passive skill that spawns attackers: which attackers
 * appear, their levels and counts, the interval between spawns, the effect duration and a staff
 * definition. The skill returns this parameter object from skillParam, overriding a base getter
 * that returns null. GetTotalAttackerCount and GetNextAttacker both treat the attackers list as
 * one continuous sequence. A running spawn index from zero up to the total selects the entry whose
 * block of counts contains that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills.Passive
{
    [SubClass(PassiveSkillType.ATTACK_DEFENSE_BUILDING)]
    public class AttackDefenseBuildingPassiveSkill : AttackDefensePassiveSkill
    {
        public class AttackDefenseBuildingSkillParam : BuildingPassiveSkill.SkillParam
        {
            [TemporaryOptional]
            [SerializableField("staff", "スペシャリスト演出")]
            protected Def<StaffDef>.Ref m_staff;
            /// <summary>
            /// The default is two entries with two attackers each, both at level 1 through the
            /// AttackerParam(id, count) constructor, so GetTotalAttackerCount returns 4 unless the
            /// list is replaced.
            /// </summary>
            [TemporaryOptional]
            [SerializableField("attackers", "出現するアタッカー(複数指定)")]
            protected List<AttackerParam> m_attackers = new List<AttackerParam> { new AttackerParam(10101, 2)
                                                                                , new AttackerParam(10102, 2) };

            [SerializableField("interval", "出現するアタッカーのインターバル")]
            [TemporaryOptional]
            protected TimeSpan m_interval = TimeSpan.FromSeconds(5);
            [TemporaryOptional]
            [SerializableField("effectTime", "効果時間")]
            protected TimeSpan m_effectTime = TimeSpan.FromSeconds(30);



            /// <summary>
            /// Gets the attackers.
            /// </summary>
            /// <value>The attackers.</value>
            public List<AttackerParam> attackers
            {
                get
                {
                    return m_attackers;
                }
            }


            /// <summary>
            /// Gets the interval.
            /// </summary>
            /// <value>The interval.</value>
            public TimeSpan interval
            {
                get
                {
                    return m_interval;
                }
            }


            /// <summary>
            /// Gets the time of the effect.
            /// </summary>
            /// <value>The time of the effect.</value>
            public TimeSpan effectTime
            {
                get
                {
                    return m_effectTime;
                }
            }

            public StaffDef staff
            {
                get
                {
                    return m_staff.Value;
                }
            }

            /// <summary>
            /// 総出場数取得
            /// </summary>
            /// <returns>The total attacker count.</returns>
            public int GetTotalAttackerCount()
            {
                // Adds up count across every entry, so an empty list gives 0.
                return m_attackers.Select(x => x.count).Sum();
            }

            /// <summary>
            /// 次に出すアタッカー
            /// </summary>
            /// <returns>The next attacker.</returns>
            /// <param name="count">Count.</param>
            public AttackerParam GetNextAttacker(int count)
            {
                // Walks the entries in list order and subtracts each count until count lands
                // inside one. With counts 2 and 2, an index of 0 or 1 returns the first entry, and
                // an index of 3 becomes 1 after the first entry and returns the second.
                foreach (var a in m_attackers)
                {
                    if (count < a.count)
                    {
                        return a;
                    }

                    count -= a.count;
                }

                // Reached when count is at least the sum of all counts, or when the list is empty.
                return null;
            }
        }

        /// <summary>
        /// このスキルで出てくるアタッカー
        /// </summary>
        public class AttackerParam
        {
            [SerializableField("id", "出現するアタッカー")]
            protected Def<AttackerDef>.Ref m_def;
            [SerializableField("level", "出現するアタッカーのレベル")]
            protected XorInt m_level;
            [SerializableField("count", "出現するアタッカー数")]
            protected XorInt m_count;

            public AttackerParam()
            {
            }

            /// <summary>
            /// Level is always set to 1 here; only the id and the count come from the arguments.
            /// </summary>
            public AttackerParam(int id, int count)
            {
                m_def = new Def<AttackerDef>.Ref(id);
                m_level = 1;
                m_count = count;
            }

            public AttackerDef def
            {
                get
                {
                    return m_def.Value;
                }
            }

            public int level
            {
                get
                {
                    return m_level;
                }
            }

            public int count
            {
                get
                {
                    return m_count;
                }
            }
        }

        [SerializableField("skillParam", "パッシブスキルパラメーター")]
        protected AttackDefenseBuildingSkillParam m_skillParam;

        /// <summary>
        /// Returns the derived parameter type as the base SkillParam, so callers must cast it to
        /// reach attackers, interval, effectTime or staff.
        /// </summary>
        public override BuildingPassiveSkill.SkillParam skillParam
        {
            get
            {
                return m_skillParam;
            }
        }
    }
}
