using System.Collections;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// The building parameters (ids) that came into storage since the player last opened it;
    /// kept in the player prefs.
    /// </summary>
    public class StorageNewArrivalItems : IEnumerable<int>
    {
        [SerializableField("items"), Optional]
        protected List<int> m_items = new List<int>();

        public StorageNewArrivalItems()
        {
        }

        public void Add(BuildingParameterDef param)
        {
            if (!m_items.Contains(param.id))
            {
                m_items.Add(param.id);
            }
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<int> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
