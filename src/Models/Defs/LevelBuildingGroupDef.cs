/*
 * Maps a player level and a building group to how many buildings of that group may be bought. Each
 * definition ties a levelId to a groupId and a base cost. Lookups go through LevelIndexer, keyed
 * by the level value and the group, which tag returns. The instance GetBuyableNum adds per-area
 * limits when the session is not multi, and the larger static overload subtracts what is already
 * placed or stored. A missing definition means no limit, reported as int.MaxValue.
 */
using UnityEngine;
using System.Linq;

namespace President.Models.Defs
{
    /// <summary>
    /// 作成数が変化するレベルを設定しているランク
    /// 1号館と2号館を別のランクとして管理している
    /// 砦Lv1　1号館について、作成可能数を7にしたい場合
    /// groupId : 1のLevelBuildingGroupを砦Lv1のLevelに設定する
    /// 
    /// 砦Lv10 1号館について、作成可能数を8にしたい場合
    /// groupId : 1のLevelBuildingGroupを砦Lv10のLevelに設定する
    /// </summary>
    [StaticSerializable]
    public class LevelBuildingGroupDef : Def<LevelBuildingGroupDef>, IStaticSerializable, ILevelable
    {
        [SerializableField("levelId")]
        protected LevelDef.Ref m_level;
        public LevelDef level { get { return m_level.Value; } }

        [SerializableField("groupId")]
        protected XorInt m_group;
        public int group { get { return m_group; } }
                
        [SerializableField("cost")]
        protected XorInt m_cost;
        public int cost { get { return m_cost; } }

        private static DicKey __m_level = new DicKey("levelId");
        private static DicKey __m_group = new DicKey("groupId");
        private static DicKey __m_cost = new DicKey("cost");
        private static DicKey __m_id = new DicKey("id");
        private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// ILevelable sees this definition's own id as its value and the linked level's value as
        /// its target.
        /// </summary>
        int ILevelable.GetValue()
        {
            return id;
        }
        long ILevelable.GetTargetValue()
        {
            return level.value;
        }

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            var node = dic.Push(__m_level);
            // A null levelId node leaves m_level null, so level and GetTargetValue must not be
            // used on such a definition.
            m_level = (node != null && !node.isNull) ? new LevelDef.Ref(new XorInt(System.Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();
            m_group = new XorInt(dic.Push(__m_group).intValue, ctx);
            dic.Pop();
            m_cost = new XorInt(dic.Push(__m_cost).intValue, ctx);
            dic.Pop();
            m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
            dic.Pop();
            if (dic.TryPush(__m_compatibleVersion))
            {
                m_compatibleVersion = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
        }

        public object tag
        {
            get { return this.group; }
        }

        public static int GetBuyableNum(IHasBuildingDef building, LevelDef level)
        {
            var lbg = Get(level, building);
            if (lbg != null) return lbg.GetBuyableNum();
            return int.MaxValue; //制限無し
        }

        /// <summary>
        /// Starts from cost and, outside multi sessions, adds GetGroupCostCount from each current
        /// area; areas without an areaBuyableLimit add 0. For example, cost 7 with areas adding 1
        /// and 0 gives 8, while a multi session gives 7.
        /// </summary>
        public int GetBuyableNum()
        {
            var areaBuyableLimit = 0;
            if (!Session.current.isMulti)
            {
                var areaModels = Session.current.areas.GetAll();
                var areaDefs = areaModels.Select(x => x.def);
                foreach (var areaDef in areaDefs)
                {
                    areaBuyableLimit += areaDef.areaBuyableLimit == null ? 0 : areaDef.areaBuyableLimit.GetGroupCostCount(this);
                }
            }

            return this.cost + areaBuyableLimit;
        }

        public static int GetBuyableNum( Buildings buildings, StorageBuildings storageBuildings, UserModel user, BuildingDef building, LevelDef level, System.Collections.Generic.List<OtherAreaBuildingModel> otherAreaBuildingList)
        {
            var blg = Get(level, building);
            if (blg == null)
            {
                return int.MaxValue;
            }
            // Only the first entry of otherAreaBuildingList with a matching groupId is counted;
            // later matches are ignored.
            int areaBuildingCost = 0;
            for (int ii = 0; ii < otherAreaBuildingList.Count; ii++)
            {
                var model = otherAreaBuildingList[ii];
                if (blg.group == model.groupId)
                {
                    areaBuildingCost = model.cost;
                    break;
                }
            }
            //そのエリアに建設されている表示する建物群で、同じゾーンスログループに属する建物の数
            int sameGroupBuildingNum = buildings.cost[user].GetCurrent(building) + storageBuildings.cost.GetCurrent(building) + areaBuildingCost;

            // Example: a limit of 8 with 5 placed, 1 stored and 3 in another area gives -1. That
            // is clamped to 0, so the result is never negative.
            int result = LevelBuildingGroupDef.GetBuyableNum(building, level) - sameGroupBuildingNum;
            if (result < 0) result = 0;

            return result;
        }

        /// <summary>
        /// Returns the level of the definition that GetNext finds, or null when GetNext finds none.
        /// </summary>
        public static LevelDef GetNextBuyableLevel(BuildingDef building, UserModel user, ILevelable level)
        {
            var lbg = GetNext(level, building);
            if (lbg != null) return lbg.level;
            return null;
        }

        /// <summary>
        /// Returns null when the building has no group. level must not be null, because its value
        /// keys the lookup.
        /// </summary>
        public static LevelBuildingGroupDef Get(LevelDef level, IHasBuildingDef building)
        {
            var group = building.GetGroup();
            if (group == null) return null;
            return Indexer<LevelIndexer>().Get<LevelBuildingGroupDef>(level.value, group);
        }
        public static LevelBuildingGroupDef Get(LevelDef level, int group)
        {
            return Indexer<LevelIndexer>().Get<LevelBuildingGroupDef>(level.value, group);
        }

        /// <summary>
        /// Asks LevelIndexer.GetNext with level.GetValue() and the building's group, and returns
        /// null when the building has no group.
        /// </summary>
        public static LevelBuildingGroupDef GetNext(ILevelable level, IHasBuildingDef building)
        {
            var group = building.GetGroup();
            if (group == null) return null;
            return Indexer<LevelIndexer>().GetNext<LevelBuildingGroupDef>(level.GetValue(), group);
        }

        
    }
}
