/*
 * Defines a store entry that sells a building and prices its coin cost by how many of that
 * building the user already owns. GetPrice combines that coin price with the gold and point prices
 * and the item list. The static Get methods find entries by building through BuildingIndexer or by
 * required level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace President.Models.Defs
{
    [StaticSerializable, Indexed(IndexerType = typeof(BuildingIndexer))]
    public class StoreBuildingDef : StoreDef<StoreBuildingDef>, IHasBuildingParameter, IBelongsToBuilding, IBuildingStoreItem
    {
        [SerializableField("coinBase", "上昇ベース")]
        protected XorInt m_coinBase;

        [SerializableField("coinArg1", "上昇係数")]
        protected XorFloat m_increaseRate;

        [SerializableField("coinArg2", "直線係数")]
        protected XorFloat m_straightRate;

        [SerializableField("coinArg3", "最大値")]
        protected XorInt m_coinMax;

        [SerializableField("buildingId")]
        protected Def<BuildingDef>.Ref m_building;

        [SerializableField("quantity"), Optional]
        protected int m_quantity = 1;

        [SerializableField("items"), Optional]
        protected List<ItemModel> m_items = new List<ItemModel>();

        #region IHasBuildingParameter Members

        BuildingParameterDef IHasBuildingParameter.buildingParam
        {
            get { return this.building.defaultParam; }
        }
        #endregion

        #region IStoreItem Members

        public override string name
        {
            get { return m_building.Value.name; }
        }

        #endregion

        public BuildingDef building
        {
            get { return m_building.Value; }
        }

        public int quantity
        {
            get { return m_quantity; }
        }

        /// <summary>
        /// In an area whose setting marks an NPC battle, the item list is replaced by an empty one,
        /// so GetPrice then carries no items.
        /// </summary>
        public override List<ItemModel> items
        {
            get
            {
                if (Session.current.areaSetting != null && Session.current.areaSetting.npcBattle){
                    return new List<ItemModel>();
                }
                return m_items;
            }
        }

        public override SpriteRepresentation icon
        {
            get { return building.icon; }
        }

        public override PriceModel GetPrice(UserModel user)
        {
            return new PriceModel(GetCoinPrice(user), m_gold, m_point, items);
        }

        /// <summary>
        /// Counts placed and stored copies together. None costs m_coin and one costs m_coinBase;
        /// beyond that, the square of count minus one scales both the rate term and the straight
        /// term. For example, count 3 with base 100, rate 0.5, straight 10 and max 1000 gives a
        /// square of 4, then 100 + 200 + 40 = 340, clamped to 0..1000 and rounded.
        /// </summary>
        int GetCoinPrice(UserModel user)
        {
            int count = user.buildings.userBuildingCount[user].Count(building) + user.storageBuildings.Count(building);
            if (count == 0)
            {
                return m_coin;
            }
            else if (count == 1)
            {
                return m_coinBase;
            }
            else
            {
                int value = (count - 1) * (count - 1);
                return (int)Mathf.Round(Mathf.Clamp(m_coinBase + value * m_coinBase * m_increaseRate + value * m_straightRate, 0, m_coinMax));
            }
        }

        #region Indexer

        public static IEnumerable<StoreBuildingDef> Get(BuildingDef building)
        {
            return Indexer<BuildingIndexer>().Get<StoreBuildingDef>(building);
        }

        /// <summary>
        /// Scans every StoreBuildingDef instead of using an index.
        /// </summary>
        public static IEnumerable<StoreBuildingDef> Get(LevelDef level)
        {
            return Def<StoreBuildingDef>.GetAll().Where(x => x.requiredLevel == level);
        }
        #endregion
        /// <summary>
        /// Returns false only while saleStartAt lies after the current local time from
        /// TimeProvider.
        /// </summary>
        public bool isSale
        {
            get
            {
                if (this.saleStartAt > TimeProvider.time.ToLocalTime())
                {
                    return false;
                }
                return true;
            }
        }
    }
}
