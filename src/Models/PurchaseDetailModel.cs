/*
 * Product details keyed by product id, with a price string that already includes the currency, a
 * title, a description and a currency code. PurchaseModel.SetMarketData copies the price and title
 * from this model onto a shop entry.
 */
namespace President.Models
{
    public class PurchaseDetailModel
    {
        /// <summary>
        /// The serialized key is sku, and the property exposes it as productId.
        /// </summary>
        [SerializableField("sku", "productId")]
        protected string m_productId;
        [SerializableField("price", "通貨表記込みの値段")]
        protected string m_price;
        [SerializableField("title", "タイトル")]
        protected string m_title;
        [SerializableField("description", "詳細")]
        protected string m_description;
        [SerializableField("currency_code", "通貨表記")]
        protected string m_currencyCode;

        public PurchaseDetailModel()
        {
        }

        public string productId
        {
            get { return m_productId; }
        }

        public string price
        {
            get { return m_price; }
        }

        public string title
        {
            get { return m_title; }
        }

        public string description
        {
            get { return m_description; }
        }

        public string currencyCode
        {
            get { return m_currencyCode; }
        }
    }
}
