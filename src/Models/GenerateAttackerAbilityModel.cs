/*
 * Attacker-generation ability tagged GENERATE_ATTACKER through SubClass. It stores which
 * AttackerDef to generate, as a Def reference, together with a level. It also tracks the last
 * generation time and how many attackers were made. Callers may write the generation bookkeeping,
 * while attacker and level are set only through the full constructor or field defaults.
 */
using President.Models.Defs;
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.GENERATE_ATTACKER)]
    public class GenerateAttackerAbilityModel : AttackerBuildingAbilityModel
    {
        [SerializableField("lastGenerateAt", "最後にアタッカーを生成した時刻"), TemporaryOptional]
        private DateTime m_lastGenerateAt = DateTime.MinValue;

        [SerializableField("generateAttackerCount", "生成したアタッカー数"), TemporaryOptional]
        private int m_generateAttackerCount;

        [TemporaryOptional, SerializableField("attackerId", "attackerId")]
        protected Def<AttackerDef>.Ref m_attackerId = new Def<AttackerDef>.Ref(1);

        [SerializableField("level"), Optional]
        protected int m_level = 1;

        public GenerateAttackerAbilityModel()
        {
        }

        /// <summary>
        /// attacker must be non-null because its Reference is read. Only the reference is kept, and
        /// the attacker getter returns its Value.
        /// </summary>
        public GenerateAttackerAbilityModel(DateTime start, DateTime finish, string hash, AttackerDef attacker, int level)
            : base(start, finish, hash)
        {
            this.m_attackerId = attacker.Reference;
            this.m_level = level;
        }

        public int generateAttackerCount
        {
            get
            {
                return this.m_generateAttackerCount;
            }
            set
            {
                this.m_generateAttackerCount = value;
            }
        }

        public DateTime lastGenerateAt
        {
            get
            {
                return this.m_lastGenerateAt;
            }
            set
            {
                this.m_lastGenerateAt = value;
            }
        }

        public AttackerDef attacker
        {
            get
            {
                return this.m_attackerId.Value;
            }
        }

        public int level
        {
            get
            {
                return this.m_level;
            }
        }
    }
}
