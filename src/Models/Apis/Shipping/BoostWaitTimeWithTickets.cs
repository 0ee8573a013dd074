/*
 * Asks the server to shorten a shipping container's wait by spending the given ticket items. The
 * request identifies the building and the container by their hashes.
 */
using System.Collections.Generic;


using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis.Shipping
{
    [EntryPoint("/user-building-shipping-containers/update-with-ticket")]
    public class BoostWaitTimeWithTickets : Api<ShippingModel>
    {
        [PostParam("hash")]
        public string m_hash;

        [PostParam("shippingHash")]
        public string m_shippingHash;

        [PostParam("items")]
        public List<ItemModel> m_items;

        /// <summary>
        /// Both building and ship must be non-null because their hash is read here. The items list
        /// is kept by reference, not copied.
        /// </summary>
        public BoostWaitTimeWithTickets(BuildingModel building, ShippingModel ship, List<ItemModel> items)
        {
            m_hash = building.hash;
            m_shippingHash = ship.hash;
            m_items = items;
        }
    }
}
