/*
 * Decides whether a store building, or any building that contains one, is blocked by a server-sent
 * list of store ids and category group ids. StoreLimitItemModel holds the two id lists, which
 * start empty so lookups on a fresh instance find nothing instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 陳列物の制限チェック用クラス
    /// </summary>
    public class StoreLimitModel
    {
        [SerializableField("block")]
        protected StoreLimitItemModel m_block = new StoreLimitItemModel();

        public StoreLimitItemModel block
        {
            get { return m_block; }
        }

        /// <summary>
        /// A store matches by its own id or by its category's group id, so a store whose group id
        /// is listed is blocked even when its own id is not.
        /// </summary>
        public bool isBlocked(StoreBuildingDef s)
        {
            return block.stores.Contains(s.id) || block.categories.Contains(s.category.group.id);
        }

        public bool isBlocked(BuildingDef b)
        {
            return b.GetStores().Any(s => isBlocked(s));
        }
    }

    public class StoreLimitItemModel
    {
        [SerializableField("category")]
        protected List<int> m_categories = new List<int>();
        [SerializableField("storeBuildingId")]
        protected List<int> m_stores = new List<int>();

        public List<int> categories
        {
            get { return m_categories; }
        }

        public List<int> stores
        {
            get { return m_stores; }
        }
    }
}
