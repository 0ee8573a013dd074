/*
 * Builds the state for the repair screen of a broken building. The constructor asks the building
 * for its repair price once and creates a RankUpTabViewModel per required item. Each item tab is
 * always created enabled. The building keeps its own def after repair, so the before and after
 * names match. The before icon uses the broken variant while the after icon is the normal one.
 * Coin and item getters read the stored price and the user's current coin each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.Models;
using UnityEngine;


namespace President.ViewModels
{
    public class RepairViewModel : ViewModel
    {
        private BuildingModel                   m_beforeBuilding;
        private BuildingDef                     m_afterBuildingDef;
        private UserModel                       m_user;
        private PriceModel                      m_price;
        public Action<BuildingDef, BuildingModel>   OnClickBuildingInfo;

        public Command OnClose = new Command(() => { });
        public Command OnClickRepair = new Command(() => { });

        public RepairViewModel(BuildingModel build, UserModel user)
        {
            m_beforeBuilding = build;
            m_afterBuildingDef = m_beforeBuilding.def;
            m_user = user;

            // Computed once; a price change after construction is not reflected here.
            m_price = m_beforeBuilding.RepairPrice();

            // Repair has no blocking checks, so each item tab is passed true.
            var itemNeeds = m_price.items.Select(x => new RankUpTabViewModel(x, m_beforeBuilding, m_user, true)).ToList();
            needItemLists = itemNeeds;
        }

        public float itemProgress { get { return needItemLists.Select(item => item.currentCount).Sum(); } }
        public float maxItemProgress { get { return needItemLists.Select(item => item.maxCount).Sum(); } }
        public long currentCoin { get { return m_user.coin; } }
        /// <summary>
        /// The price's coin value is cast to long to match the user's coin.
        /// </summary>
        public long needCoin { get { return (long)m_price.coin; } }

        /// <summary>
        /// Checks the price's items directly; it matches needItemLists being non-empty since one
        /// tab is built per item.
        /// </summary>
        public bool reqItem { get { return m_price.items.Any(); } }

        public bool isCoinCost { get { return true; } }
        public bool isPayableCost { get { return currentCoin >= needCoin; } }


        private void OnClickAfterInfo()
        {
            OnClickBuildingInfo.SafeInvoke(m_afterBuildingDef, null);
        }

        public string beforeBuildingName { get { return m_beforeBuilding.def.name; } }
        public string afterBuildingName { get { return m_afterBuildingDef.name; } }
        public SpriteRepresentation beforeBuildingSprite { get { return m_beforeBuilding.def.GetBrokenIcon(); } }
        public SpriteRepresentation afterBuildingSprite { get { return m_afterBuildingDef.icon; } }

        public List<RankUpTabViewModel> needItemLists { get; private set; }

        public int totalItemCount
        {
            get
            {
                // Loops rather than using LINQ but gives the same total as maxItemProgress, as an
                // int.
                int num = 0;
                foreach (var item in needItemLists)
                {
                    num += item.maxCount;
                }
                return num;
            }
        }

        public int currentItemCount
        {
            get
            {
                int num = 0;
                foreach (var item in needItemLists)
                {
                    num += item.currentCount;
                }
                return num;
            }
        }
    }
}
