/*
 * Fetches every shipping container of one building, identified only by its hash. The reply is read
 * as a list of ShippingModel.
 */
using System.Collections.Generic;


using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis.Shipping
{
    [EntryPoint("/user-building-shipping-containers/show")]
    public class ShippingList : Api<List<ShippingModel>>
    {
        [PostParam("hash")]
        public string m_hash;

        /// <summary>
        /// The building must be non-null, since its hash is read.
        /// </summary>
        public ShippingList(BuildingModel building)
        {
            m_hash = building.hash;
        }
    }
}
