
/*
 * Completes a shipping container by paying gold instead of items. It posts the building hash, the
 * container hash and the gold amount, and reads back a ShippingModel.
 */
using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis.Shipping
{
    [EntryPoint("/user-building-shipping-containers/complete-with-gold")]
    public class ShipWithGold : Api<ShippingModel>
    {
        [PostParam("hash")]
        public string m_hash;

        [PostParam("shippingHash")]
        public string m_shippingHash;

        /// <summary>
        /// The second attribute argument describes this value as gold consumed in place of the
        /// items.
        /// </summary>
        [PostParam(
            "gold",
            "アイテムの代わりに消費するゴールド"
        )]
        public int m_gold;

        /// <summary>
        /// The gold value is posted exactly as passed, with no range check in this class.
        /// </summary>
        public ShipWithGold(BuildingModel building, ShippingModel shipp, int gold)
        {
            m_hash = building.hash;
            m_shippingHash = shipp.hash;
            m_gold = gold;
        }
    }
}
