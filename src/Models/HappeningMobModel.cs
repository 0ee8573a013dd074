/*
 * Holds one deserialized mob entry of a happening: mob definition, type, rate and count. Rate and
 * count are stored as XorFloat and XorInt and converted on every read.
 */
using President.Models.Defs;

namespace President.Models
{
    public class HappeningMobModel
    {
        [SerializableField("mobId")]
        private Def<MobDef>.Ref m_mob;
        public MobDef mob { get { return m_mob.Value; } }
        
        [SerializableField("type")]
        private HappeningMobType m_type;
        public HappeningMobType type { get { return m_type; } }

        [SerializableField("rate")]
        private XorFloat m_rate;
        public float rate { get { return (float)m_rate; } }

        [SerializableField("count")]
        private XorInt m_count;
        public int count { get { return (int)m_count; } }
    }
}
