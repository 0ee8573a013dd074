/*
 * Wraps a StockStoreModel so it can be offered as a building store item. Name, icon, building,
 * level and quantity are read through from the wrapped model on each access. The price has all
 * three numeric arguments at zero and charges only the items list, which holds the growth item in
 * the amount of the building's growthCost.
 */
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;
using President;
using President.ViewModels;
using UnityEngine.Events;


namespace Assets.President.ViewModels
{
    public class StockStoreItemModel : IStoreItem,IBuildingStoreItem,IHasConsumeItem {

        private StockStoreModel m_model;

        public StockStoreItemModel(StockStoreModel model)
        {
            m_model = model;
        }
        #region IStoreItem

        public string name { get { return m_model.buildingDef.name; } }
        /// <summary>
        /// The required level is always the LevelDef with key 1, whatever the wrapped model holds.
        /// </summary>
        public LevelDef requiredLevel { get { return Def<LevelDef>.Get(1); } }
        public SpriteRepresentation icon { get { return m_model.buildingDef.icon; } }
        public string webInfoUrl { get { return null; } }
        public SpriteRepresentation webInfoImage { get { return null; } }
        /// <summary>
        /// The user argument is ignored, and a new PriceModel is built on every call from a freshly
        /// built items list.
        /// </summary>
        public PriceModel GetPrice(UserModel user = null) { return new PriceModel(0L, 0, 0L, items); }

        #endregion

        #region IBuildingStoreItem

        public BuildingDef building { get { return m_model.buildingDef; } }
        public int level { get { return m_model.level; } }

        #endregion
        public List<ItemModel> items
        {
            get
            {
                // Each get returns a new one-entry list, so callers can change it without
                // affecting later reads. For example, a growthCost of 3 gives a single ItemModel
                // of the growth item with count 3.
                var growthDef = ConstantsDef.Instance.growthItem;
                int price = m_model.buildingDef.growthCost;
                var itemlist = new List <ItemModel>();
                itemlist.Add(new ItemModel(growthDef,price));
                return itemlist;
            }
        }

        public int quantity { get { return m_model.quantity; } }
    }

}
