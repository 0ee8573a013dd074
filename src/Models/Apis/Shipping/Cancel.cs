/*
 * Cancels one shipment, naming it by the building's hash together with the shipment's hash, and
 * receives the resulting ShippingModel.
 */
using President.Networking;

namespace President.Models.Apis.Shipping
{
    /// <summary>
    /// Request model of /user-building-shipping-containers/cancel
    /// 出荷のリクエストモデル
    /// </summary>
    [EntryPoint ("/user-building-shipping-containers/cancel")]
    public class Cancel : Api<ShippingModel>
    {
        [PostParam ("hash")]
        public string m_hash;

        [PostParam ("shippingHash")]
		public string m_shippingHash;
        
        /// <summary>
        /// Both arguments are dereferenced, so a null building or shipp throws.
        /// </summary>
        public Cancel (BuildingModel building, ShippingModel shipp)
        {
			m_hash = building.hash;
			m_shippingHash = shipp.hash;
        }
    }
}
