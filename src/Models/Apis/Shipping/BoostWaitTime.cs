/*
 * Spends gold to shorten the wait of one shipment: the building's hash and the shipment's hash
 * name the container together, and the reply is the updated ShippingModel.
 */
using President.Networking;

namespace President.Models.Apis.Shipping
{
    /// <summary>
    /// Request model of /user-building-shipping-containers/update-with-gold
    /// 建物待機時間短縮のリクエストモデル
    /// </summary>
    [EntryPoint ("/user-building-shipping-containers/update-with-gold")]
	public class BoostWaitTime : Api<ShippingModel>
    {
        [PostParam ("hash")]
        public string m_hash;

        [PostParam ("shippingHash")]
		public string m_shippingHash;
        
        [PostParam ("gold")]
        public int m_gold;
        
        /// <summary>
        /// Both building and shipp are dereferenced here, so passing null for either throws.
        /// </summary>
        public BoostWaitTime (BuildingModel building, ShippingModel shipp, int gold)
        {
			m_hash = building.hash;
			m_shippingHash = shipp.hash;
			m_gold = gold;
        }
    }
}
