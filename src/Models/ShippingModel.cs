/*
 * Serialized delivery order holding a mob reference, a translated description, an item list,
 * rewards, a start time and a daily flag. It also gives a total price summed from its items, which
 * satisfies IHasPrice.
 */
namespace President.Models
{
	using System;
	using System.Collections.Generic;

	using President.Models.Defs;

	public class ShippingModel : ModelBase, IHasPrice
	{
		[SerializableField("mobId")]
		protected Def<MobDef>.Ref m_mob;

		[SerializableField("description")]
		protected TranslateModel m_description;

		[SerializableField("items")]
		protected List<DeliveryItemModel> m_items;

		[SerializableField("rewards")]
		protected List<Reward> m_rewards;

		[SerializableField("startedAt")]
		protected DateTime m_startedAt;

		[SerializableField("isDaily"), TemporaryOptional]
		protected bool m_isDaily;

		public MobDef mob
		{
			get
			{
				return m_mob.Value;
			}
		}

		public string description
		{
			get
			{
				// Compiles only through a conversion from TranslateModel to string, and that
				// conversion runs on every read.
				return m_description;
			}
		}

		public List<DeliveryItemModel> items
		{
			get
			{
				return m_items;
			}
		}

		public List<Reward> rewards
		{
			get
			{
				return m_rewards;
			}
		}

		public DateTime startedAt
		{
			get
			{
				return m_startedAt;
			}
		}

		public bool isDaily
		{
			get
			{
				return m_isDaily;
			}
		}

		public PriceModel price
		{
			get
			{
				// Starts from a new PriceModel and replaces it with each item's Add result. With
				// no items the freshly built PriceModel comes back unchanged, and a null item list
				// throws at the foreach.
				var price = new PriceModel();
				foreach(var item in items)
				{
					price = price.Add(item.price);
				}
				return price;
			}
		}
	}
}
