/*
 * Holds one building's recycle data as serialized fields: the building id, a count, a level and an
 * enable value stored as XorInt, plus a list of reward items.
 */
using System.Collections.Generic;

namespace President.Models
{
    public class RecycleModel
    {
        [SerializableField("buildingId")] protected XorInt m_buildingId;
        [SerializableField("count")] protected XorInt m_count;
        [SerializableField("level")] protected XorInt m_level;
        [SerializableField("enable")] protected XorInt m_enable;

        [SerializableField("recycleItems")] protected List<Reward> m_recycleItems;

        /// <summary>
        /// Each getter returns its XorInt as a plain int, while recycleItems hands back the stored
        /// list itself.
        /// </summary>
        public int buildingId { get { return m_buildingId; } }
        public int count { get { return m_count; } }
        public int level { get { return m_level; } }
        public int enable { get { return m_enable; } }
        public List<Reward> recycleItems { get { return m_recycleItems; } }
    }
}
