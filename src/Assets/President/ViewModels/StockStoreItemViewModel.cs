/*
 * Adds stock-specific display values on top of the base building store item view model. They are
 * read from the same StockStoreItemModel that is handed to the base constructor.
 */
using UnityEngine;
using UnityEngine.Events;

using President.Models;
using President.Models.Defs;


namespace Assets.President.ViewModels
{
	public class StockStoreItemViewModel : global::President.ViewModels.BuildingStoreItemViewModel
    {
        private StockStoreItemModel m_model;
        public StockStoreItemViewModel(
            UserModel user, StockStoreItemModel data, Features features)
            : base(user, data, features)
        {
            m_model = data;
        }

        /// <summary>
        /// The remaining quantity is placed inside fixed Japanese text, so a quantity of 3 gives
        /// "残り3つ".
        /// </summary>
        public string buyableCount{ get { return "残り" + m_model.quantity + "つ"; } }

        public bool hasInfoButton { get { return true; } }

        public int level { get { return m_model.level; } }

        /// <summary>
        /// True only when the current level equals the level of the building's last parameter
        /// entry.
        /// </summary>
        public bool isLevelMax { get { return m_model.building.lastParam.level == m_model.level; } }
    }
}
