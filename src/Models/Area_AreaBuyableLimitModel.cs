/*
 * AreaBuyableLimitModel holds the extra purchase limit that each group gains when an area is
 * unlocked, read from "groupId" and "cost". Despite its name, m_store holds the group id.
 */
using System.Collections.Generic;
using System.Linq;


using President.Models.Defs;

namespace President.Models
{
    [Describe("エリア解放毎に追加される購入制限数")]
    public class AreaBuyableLimitModel
    {
        [SerializableField("groupId")]
        protected XorInt m_store;

        [SerializableField("cost")]
        protected XorInt m_cost;

        public int group
        {
            get { return m_store.value; }
        }

        public int cost
        {
            get { return m_cost; }
        }
    }

    public static class AreaBuyableLimitModelExtentions
    {
        /// <summary>
        /// Returns the cost of the first entry whose group matches the definition's group, or 0
        /// when none matches. For example, entries for groups 3 and 5 with group 5 at cost 2 return
        /// 2 for group 5 and 0 for group 4.
        /// </summary>
        public static int GetGroupCostCount(this List<AreaBuyableLimitModel> buyableLimitGroups, LevelBuildingGroupDef group)
        {
            var model = buyableLimitGroups.Where(x => x.group == group.group).FirstOrDefault();
            return model == null ? 0 : model.cost;
        }
    }
}
