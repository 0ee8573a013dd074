/*
 * Models for in-app purchases. CanPurchaseResult carries a per-product result code and reason,
 * PurchaseListModel holds the shop list, and PurchaseModel describes one product. A PurchaseModel
 * is deserialized with its prices and crystal count, then SetMarketData overlays the store's
 * formatted price and title. Purchase hands the product to the native purchase flow after
 * configuring the network session from saved player prefs.
 */
namespace President.Models
{
    using President.App;
    using System.Collections.Generic;

    public class CanPurchaseResult
    {
        [SerializableField("productId")]
        protected string m_productId;
        [SerializableField("result")]
        protected XorInt m_result;
        [SerializableField("reason")]
        protected string m_reason;

		public CanPurchaseResult()
		{
		}

        public string productId
        {
            get { return m_productId; }
        }

        /// <summary>
        /// An integer code that this class passes on without interpreting, with reason carried
        /// alongside as text.
        /// </summary>
        public int result
        {
            get { return m_result; }
        }

        public string reason
        {
            get { return m_reason; }
        }
    }

	public class PurchaseListModel
	{
        [SerializableField("shopList")]
        protected List<PurchaseModel> m_shopList;

		public PurchaseListModel()
		{
		}

        public List<PurchaseModel> items
        {
            get
            {
                return m_shopList;
            }
        }
	}

	public class PurchaseModel
	{
        [SerializableField("productId")]
        protected string m_productId;
        [SerializableField("price")]
		protected XorInt m_price;
        [SerializableField("priceIncludeTax")]
        protected XorInt m_priceIncludeTax;
        [SerializableField("crystalNum")]
        protected XorInt m_crystalNum;
        [SerializableField("discount")]
        protected string m_descount;
        [SerializableField("name")]
        protected string m_name;
        [SerializableField("iconImg")]
        protected string m_iconImg;

		/// <summary>
		/// Not serialized; it stays null until SetMarketData supplies the store's price text.
		/// </summary>
		protected string m_priceText;

		public PurchaseModel()
		{
		}

        private static Logger logger = new Logger("ingame.model.purchase");

		public string productId
		{
			get
			{
				return m_productId;
			}
		}

        /// <summary>
        /// Returns the tax-inclusive amount rather than m_price.
        /// </summary>
        public int price
        {
            get
            {
                return m_priceIncludeTax;
            }
        }

		/// <summary>
		/// gold is the crystal count from the payload.
		/// </summary>
		public int gold
		{
			get
			{
				return m_crystalNum;
			}
		}

		public string priceText
		{
			get
			{
				return m_priceText;
			}
		}

		public bool isSupportCurrencyCode
		{
			get
			{
				// True only when the price text contains at least one of the listed currency
				// symbols. For example, "¥120" passes, while a null text fails.
				return m_priceText != null && m_priceText.IndexOfAny("¥$£￥€".ToCharArray()) >= 0;
			}
		}

		public SpriteRepresentation image
		{
			get
			{
                return SpriteRepresentation.Common(m_iconImg);
			}
		}

		public void Purchase(string requestPage)
		{
            // The saved token and the host are set on the native network layer first, so both are
            // in place when the native purchase request starts.
            PlayerPrefsModel playerPrefs = PlayerPrefsModel.Load();
            NetworkNative.setSidToken(playerPrefs.token);
            NetworkNative.setHost();
            // m_name is the store title if SetMarketData has run, and otherwise the name from the
            // payload.
            Native.RequestPurchase(m_name, productId, requestPage);
		}

        public void SetMarketData(PurchaseDetailModel detail)
        {
            // Overwrites the deserialized name with the store title.
            m_priceText = detail.price;
            m_name = detail.title;
        }
	}
}
