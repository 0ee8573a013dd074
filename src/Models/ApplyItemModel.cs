/*
 * Pairs an item definition reference with a count, serialized as "itemId" and "count".
 */
using President.Models.Defs;

namespace President.Models
{
    public class ApplyItemModel : ModelBase
    {
        [SerializableField("itemId")]
        private Def<ItemDef>.Ref m_item;

        [SerializableField("count")]
        private XorInt m_count;

        /// <summary>
        /// Leaves both fields at their defaults; the item getter then depends on an unset
        /// reference.
        /// </summary>
        public ApplyItemModel() {}

        public ApplyItemModel(ItemDef item, int count)
        {
            // item must be non-null; only its Reference is stored, and count is converted
            // implicitly to XorInt.
            m_item = item.Reference;
            m_count = count;
        }

        public ItemDef item
        {
            get
            {
                // Resolves the definition on each read rather than caching it.
                return m_item.Value;
            }
        }

        public int count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
    }
}
