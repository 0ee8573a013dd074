using System.Collections;
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// The delivery orders (by hash) whose paper has been shown opening; kept in the player prefs
    /// so it opens once per order.
    /// </summary>
    public class ShippingItems : IEnumerable<string>
    {
        [SerializableField("items"), Optional]
        protected List<string> m_items = new List<string>();

        public ShippingItems()
        {
        }

        public bool Contains(ShippingModel shipping)
        {
            return shipping != null && m_items.Contains(shipping.hash);
        }

        public void Add(ShippingModel shipping)
        {
            if (shipping != null && !m_items.Contains(shipping.hash))
            {
                m_items.Add(shipping.hash);
            }
        }

        public void Remove(ShippingModel shipping)
        {
            if (shipping != null)
            {
                m_items.Remove(shipping.hash);
            }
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
