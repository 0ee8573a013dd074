/*
 * Holds a static data record tying a building to a coin amount and an optional follow-up building.
 * Its fields are filled by a deserializer that reads keyed entries from a dictionary-like root.
 * Records are looked up per building through a building indexer, and an extension method reports
 * whether any such record exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Defs
{
    [StaticSerializable]
    public class BuildingDeleteCoinDef : Def<BuildingDeleteCoinDef>, IStaticSerializable, IBelongsToBuilding
    {
        [SerializableField("buildingId")] protected Def<BuildingDef>.Ref m_building;

        [SerializableField("coin")] protected long m_coin;

        [Optional]
        [SerializableField("nextBuildingId")] protected Def<BuildingDef>.Ref m_nextBuilding;

#pragma warning disable 649
        private static DicKey __m_building = new DicKey("buildingId");
        private static DicKey __m_coin = new DicKey("coin");
        private static DicKey __m_nextBuilding = new DicKey("nextBuildingId");
        private static DicKey __m_id = new DicKey("id");
        private static DicKey __m_compatibleVersion = new DicKey("v");
#pragma warning restore 649

        /// <summary>
        /// Each Push enters a key and each Pop returns to the parent, so they must stay paired.
        /// Optional keys use TryPush; on success dic itself sits on the entry, which is why tmp is
        /// set to dic.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot tmp = null;
            tmp = dic.Push(__m_building);
            // A null or absent buildingId leaves m_building null.
            m_building = tmp != null && !tmp.isNull ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            tmp = dic.Push(__m_coin);
            m_coin = tmp.longValue; dic.Pop();
            if (dic.TryPush(__m_nextBuilding))
            {
                tmp = dic;
                m_nextBuilding = tmp != null && !tmp.isNull ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            }
            tmp = dic.Push(__m_id);
            m_id = new XorInt(tmp.intValue, ctx); dic.Pop();
            if (dic.TryPush(__m_compatibleVersion))
            {
                tmp = dic;
                m_compatibleVersion = new XorInt(tmp.intValue, ctx); dic.Pop();
            }
        }

        /// <summary>
        /// Has no null check, so a null m_building makes this access throw.
        /// </summary>
        public BuildingDef building { get { return m_building.Value; } }
        public long coin { get { return m_coin; } }
        /// <summary>
        /// Returns null when nextBuildingId was absent or null.
        /// </summary>
        public BuildingDef nextBuilding { get { return m_nextBuilding != null ? m_nextBuilding.Value : null; } }

        public static IEnumerable<BuildingDeleteCoinDef> GetBuilding(BuildingDef building)
        {
            return Indexer<BuildingIndexer>().Get<BuildingDeleteCoinDef>(building);
        }
    }

    static class BuildingDeleteCoinDefExtensions
    {
        public static bool NeedCoin(this BuildingDef building)
        {
            // Returns false for a null building without querying the indexer. Otherwise it returns
            // true if at least one record refers to the building.
            return building != null && BuildingDeleteCoinDef.GetBuilding(building).Any();
        }
    }
}
