using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    /// <summary>
    /// The store items that are new to the player (made buyable by the last level-up) and not
    /// looked at yet; kept in the player prefs.
    /// </summary>
    public class StoreNewArrivalItems : IEnumerable<string>
    {
        /// <summary>
        /// One key per item: its kind and its id, as items of different kinds share ids.
        /// </summary>
        [SerializableField("items"), Optional]
        protected List<string> m_items = new List<string>();

        public StoreNewArrivalItems()
        {
        }

        /// <summary>
        /// The new items are these from now on.
        /// </summary>
        public void Reset(IEnumerable<IStoreItem> items)
        {
            m_items = items.Where(x => x != null).Select(x => KeyOf(x)).Distinct().ToList();
        }

        public void Remove(IStoreItem item)
        {
            if (item != null)
            {
                m_items.Remove(KeyOf(item));
            }
        }

        public bool Contains(IStoreItem item)
        {
            return item != null && m_items.Contains(KeyOf(item));
        }

        static string KeyOf(IStoreItem item)
        {
            var def = item as Def;
            return item.GetType().Name + ":" + (def != null ? def.id.ToString() : item.name);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
