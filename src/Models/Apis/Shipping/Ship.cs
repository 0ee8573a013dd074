
/*
 * Completes one shipping container. It posts the building hash and the container hash and reads
 * the updated ShippingModel back.
 */
using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis.Shipping
{
    [EntryPoint("/user-building-shipping-containers/complete")]
    public class Ship : Api<ShippingModel>
    {
        [PostParam("hash")]
        public string m_hash;

        [PostParam("shippingHash")]
        public string m_shippingHash;

        /// <summary>
        /// Both arguments must be non-null, since only their hash values are read and posted.
        /// </summary>
        public Ship(BuildingModel building, ShippingModel shipp)
        {
            m_hash = building.hash;
            m_shippingHash = shipp.hash;
        }
    }
}
