/*
 * Abstract base for purchasable store definitions: it holds the category, required level, coin,
 * point and gold amounts, and optional web-info and sale-start text loaded from data. Subclasses
 * supply name and icon and may override items and GetPrice, as StoreLandDef does to price land
 * from the user's state; GetRawPrice keeps using the stored amounts.
 */
namespace President.Models.Defs
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class StoreDef<T> : Def<T>, IStoreItem, IStoreDef where T : Def
	{
		[SerializableField("storeCategoryId")]
		protected Def<StoreCategoryDef>.Ref m_category;
		[SerializableField("levelId")]
		protected Def<LevelDef>.Ref m_requiredLevel;
		[SerializableField("coin", "初期価格")]
		protected XorInt m_coin;
		[SerializableField("point")]
		protected XorInt m_point;
		[SerializableField("gold"), TemporaryOptional]
		protected XorInt m_gold;
		[SerializableField("webInfoUrl"), Optional]
		protected string m_webInfoUrl;
		[SerializableField("webInfoImage"), Optional]
		protected string m_webInfoImage;
		[SerializableField("saleStartAt"), Optional]
		protected string m_saleStartAt;

		public abstract string name							{ get; }
		public abstract SpriteRepresentation icon			{ get; }

		public StoreCategoryDef category					{ get { return m_category.Value; } }
		public LevelDef requiredLevel						{ get { return m_requiredLevel.SafeValue; } }
		public string webInfoUrl							{ get { return m_webInfoUrl; } }
		public SpriteRepresentation webInfoImage			{
			get { return !string.IsNullOrEmpty(m_webInfoImage) ? SpriteRepresentation.Common(m_webInfoImage) : null; }
		}

		public DateTime saleStartAt
		{
			// Null or empty text falls back to 1970/01/01 00:00:00. Parsing uses ja-JP rules with
			// AssumeLocal, so text without an offset is read as local time, and malformed text
			// makes DateTime.Parse throw.
			get {
				var text = m_saleStartAt;
				if (text == null || text == string.Empty) {
					text = "1970/01/01 00:00:00";
				}

				var provider = new System.Globalization.CultureInfo("ja-JP");
				var time = DateTime.Parse(text, provider, System.Globalization.DateTimeStyles.AssumeLocal);

				return time;
			}
		}

		/// <summary>
		/// Without an override every instance returns the same static empty list, so it must not be
		/// modified.
		/// </summary>
		public virtual List<ItemModel> items				{ get { return s_emptyItem; } }
		static readonly List<ItemModel> s_emptyItem = new List<ItemModel>();

		public StoreDef() {}
		public StoreDef(Def<StoreCategoryDef>.Ref category, Def<LevelDef>.Ref level, int coin, int point, int gold)
		{
			m_category		= category;
			m_requiredLevel	= level;
			// Plain ints are wrapped as XorInt here; the parameterless constructor leaves these
			// fields for deserialization to fill.
			m_coin			= (XorInt)coin;
			m_point 		= (XorInt)point;
			m_gold			= (XorInt)gold;
		}


		public override void Validate()
		{
			base.Validate();

			int count = 0;
			if ((int)m_coin > 0) count++;
			if ((int)m_point > 0) count++;
			if ((int)m_gold > 0) count++;
			var typeSet = new HashSet<ItemDef>();
			if (items != null)
			{
				foreach (var item in items)
				{
				}
			}
		}


		public virtual PriceModel GetPrice(UserModel user)
		{
			// PriceModel takes its amounts in coin, gold, point order, not the field declaration
			// order.
			return new PriceModel(m_coin, m_gold, m_point, items);
		}

		public PriceModel GetRawPrice()
		{
			return new PriceModel(m_coin, m_gold, m_point, items);
		}

		int IStoreDef.id {
			get {
				return id;
			}
		}
	}
}
