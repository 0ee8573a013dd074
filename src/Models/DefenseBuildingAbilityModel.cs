/*
 * Defense ability state tagged DEFENSE_BUILDING through SubClass. On top of the inherited start,
 * finish and hash, it serializes a last defense action time, a defender count and a reported flag.
 * Each is a plain read/write property with no validation, so callers own every update.
 */
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.DEFENSE_BUILDING)]
    public class DefenseBuildingAbilityModel : AttackerBuildingAbilityModel
    {
        [SerializableField("lastDefenseActionAt", "最後に防衛アクションを実行した時刻"), TemporaryOptional]
        private DateTime m_lastDefenseActionAt = DateTime.MinValue;

        [SerializableField("createDefenderCount", "生成したディフェンダー数"), TemporaryOptional]
        private int m_createDefenderCount;

        [TemporaryOptional, SerializableField("reported", "通報されたか")]
        private bool m_reported;

        public DefenseBuildingAbilityModel()
        {
        }

        public DefenseBuildingAbilityModel(DateTime start, DateTime finish, string hash)
            : base(start, finish, hash)
        {
        }

        public int createDefenderCount
        {
            get
            {
                return this.m_createDefenderCount;
            }
            set
            {
                this.m_createDefenderCount = value;
            }
        }

        public DateTime lastDefenseActionAt
        {
            get
            {
                return this.m_lastDefenseActionAt;
            }
            set
            {
                this.m_lastDefenseActionAt = value;
            }
        }

        public bool reported
        {
            get
            {
                return this.m_reported;
            }
            set
            {
                this.m_reported = value;
            }
        }
    }
}
