/*
 * Defines item records built from API data. ItemDef holds the fields every item shares and derives
 * price, icon and type flags from them. Each subclass fixes its TYPE by overriding type and fills
 * the fields in its own Deserialize. The SuperClass attribute names the "type" key, and each
 * subclass carries a SubClass attribute with the TYPE it stands for. Every Deserialize walks the
 * source node with paired Push and Pop calls, reads keys in a fixed order and treats canFillByGold
 * and "v" as optional. ItemDefExtensions adds a check against a list held by ConstantsDef.
 */
using System;
using System.Collections.Generic;
using President.Models;
using System.Linq;

namespace President.Models.Defs
{
    /// <summary>
	/// APIから返却されるアイテム情報
    /// </summary>
    [SuperClass(typeof(TYPE), "type", SuperClassAttribute.Type.STRING)]
	public class ItemDef : Def<ItemDef>, IHasPrice
	{
		/// <summary>
		/// TYPE values are tied to the "type" key through the SuperClass attribute; EVENT and TRAIN
		/// both count as event items in isEvent.
		/// </summary>
		public enum TYPE
		{
			DEFAULT,
			CAPSULE,
			SPECIALIST,
			TICKET,
			EVENT,
			TRAIN,
		}
		
		[SerializableField("name")]
        protected TranslateModel m_name;
        public string name { get { return m_name; } }
		
		[SerializableField("saleCoin")]
        protected XorInt m_saleCoin;
        public int saleCoin { get { return m_saleCoin; } }
		
		[SerializableField("gold")]
        protected XorFloat m_gold;
        public float gold { get { return m_gold; } }

		/// <summary>
		/// Builds a new PriceModel on each read, with the gold amount in the middle argument and
		/// zero in the other two. The cast to int drops the fraction, so a gold of 12.7 gives 12
		/// and -0.5 gives 0.
		/// </summary>
		public PriceModel price { get { return new PriceModel(0, (int)(float)m_gold, 0); } }

		[SerializableField("fileName")]
		protected TranslateModel m_image;
		protected SpriteRepresentation m_sprite;
		/// <summary>
		/// Creates the sprite from m_image on the first read and caches it in m_sprite. If
		/// SpriteRepresentation.Item returns null, the next read tries again.
		/// </summary>
		public SpriteRepresentation icon
		{
			get
			{
				var spr = m_sprite ?? SpriteRepresentation.Item(m_image);
				return m_sprite = spr;
			}
		}

		[SerializableField("description")]
        protected TranslateModel m_description;
        public string description { get { return m_description; } }
		
		/// <summary>
		/// 資源量で購入出来るかどうか
		/// </summary>
		[SerializableField("canFillByGold")]
		[Optional]
        protected bool m_canFillByGold = true;
        /// <summary>
        /// m_canFillByGold starts as true, and every Deserialize below overwrites it only when the
        /// canFillByGold key is present, so items without the key can be filled by gold.
        /// </summary>
        public bool canFillByGold { get { return m_canFillByGold; } }

		/// <summary>
		/// The base class returns DEFAULT and the subclasses override it; every flag below is
		/// derived from this value rather than from stored data.
		/// </summary>
		public virtual TYPE type { get { return TYPE.DEFAULT; } }
		public bool isCapsule { get { return this.type == TYPE.CAPSULE; } }
		public bool isTicket { get { return this.type == TYPE.TICKET; } }
		/// <summary>
		/// True for SPECIALIST items, which is the type SpecialistItemDef reports.
		/// </summary>
		public bool isAttacker { get { return this.type == TYPE.SPECIALIST; } }
		/// <summary>
		/// Only capsules are usable, and only while Session.current.isFriendView is true. The
		/// session is read on every call, so the result can change between reads of the same item.
		/// </summary>
		public bool usable { get { return Session.current.isFriendView && (type == TYPE.CAPSULE); } }

        /// <summary>
        /// TRAIN items count as events too, so this is true for both EVENT and TRAIN.
        /// </summary>
        public bool isEvent { get { return type == TYPE.EVENT || type == TYPE.TRAIN; } }
        public bool isTrain { get { return type == TYPE.TRAIN; } }

        /// <summary>
        /// Scans every definition from GetAll on each call and returns a new list, which is empty
        /// when no item has the given type.
        /// </summary>
        public static List<ItemDef> getFromType(ItemDef.TYPE itemType)
        {
            return GetAll().Where(x => x.type == itemType).ToList();
        }
	}

	#region サブクラス
	/// <summary>
	/// Capsule items carry only the shared fields; the DicKey names match the SerializableField
	/// names declared on ItemDef.
	/// </summary>
	[SubClass(TYPE.CAPSULE)]
	[StaticSerializable]
	public class CapsuleItemDef : ItemDef, IStaticSerializable
	{
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_saleCoin = new DicKey("saleCoin");
		private static DicKey __m_gold = new DicKey("gold");
		private static DicKey __m_image = new DicKey("fileName");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_canFillByGold = new DicKey("canFillByGold");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		/// <summary>
		/// Each Push descends into the named child and must be matched by a Pop before the next
		/// key, or later reads happen under the wrong node. TryPush is used for optional keys, and
		/// Pop runs only when it succeeded. A missing canFillByGold keeps the default of true, and
		/// a missing "v" leaves m_compatibleVersion as it was. Required keys use Push directly, and
		/// each integer and float is wrapped together with ctx.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_name));
			dic.Pop();
			m_saleCoin = new XorInt(dic.Push(__m_saleCoin).intValue, ctx);
			dic.Pop();
			m_gold = new XorFloat(dic.Push(__m_gold).floatValue, ctx);
			dic.Pop();
			m_image = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_image));
			dic.Pop();
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_description));
			dic.Pop();
			if (dic.TryPush(__m_canFillByGold))
			{
				m_canFillByGold = dic.boolValue;
				dic.Pop();
			}
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}

		public override TYPE type { get { return TYPE.CAPSULE; } }
	}
	
	/// <summary>
	/// Default items read the same keys in the same order as CapsuleItemDef and differ only in the
	/// type they report.
	/// </summary>
	[SubClass(TYPE.DEFAULT)]
	[StaticSerializable]
	public class DefaultItemDef : ItemDef, IStaticSerializable
	{
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_saleCoin = new DicKey("saleCoin");
		private static DicKey __m_gold = new DicKey("gold");
		private static DicKey __m_image = new DicKey("fileName");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_canFillByGold = new DicKey("canFillByGold");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_name));
			dic.Pop();
			m_saleCoin = new XorInt(dic.Push(__m_saleCoin).intValue, ctx);
			dic.Pop();
			m_gold = new XorFloat(dic.Push(__m_gold).floatValue, ctx);
			dic.Pop();
			m_image = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_image));
			dic.Pop();
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_description));
			dic.Pop();
			if (dic.TryPush(__m_canFillByGold))
			{
				m_canFillByGold = dic.boolValue;
				dic.Pop();
			}
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}

		public override TYPE type { get { return TYPE.DEFAULT; } }
	}
	
	[SubClass(TYPE.SPECIALIST)]
	[StaticSerializable]
	public class SpecialistItemDef : ItemDef, IStaticSerializable
	{
		public override TYPE type { get { return TYPE.SPECIALIST; } }

		[SerializableField( "attackerId", "アタッカーID" )]
		protected AttackerDef.Ref m_attacker;
		public AttackerDef attacker { get { return m_attacker.Value; } }

		private static DicKey __m_attacker = new DicKey("attackerId");
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_saleCoin = new DicKey("saleCoin");
		private static DicKey __m_gold = new DicKey("gold");
		private static DicKey __m_image = new DicKey("fileName");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_canFillByGold = new DicKey("canFillByGold");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// The attackerId key is read before the shared fields. When its node is null or holds
			// null, m_attacker stays null, so the property above must not be read for such an
			// item. Otherwise the integer becomes a reference through Convert.ToInt32 and XorInt.
			// The shared fields then follow in the usual Push/Pop order.
			var node = dic.Push(__m_attacker);
			m_attacker = (node != null && !node.isNull) ? new AttackerDef.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_name));
			dic.Pop();
			m_saleCoin = new XorInt(dic.Push(__m_saleCoin).intValue, ctx);
			dic.Pop();
			m_gold = new XorFloat(dic.Push(__m_gold).floatValue, ctx);
			dic.Pop();
			m_image = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_image));
			dic.Pop();
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_description));
			dic.Pop();
			if (dic.TryPush(__m_canFillByGold))
			{
				m_canFillByGold = dic.boolValue;
				dic.Pop();
			}
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}
	}
	
	/// <summary>
	/// Ticket items add a TimeSpan value on top of the shared fields.
	/// </summary>
	[StaticSerializable]
	[SubClass(TYPE.TICKET)]
	public class TicketItemDef : ItemDef, IStaticSerializable
	{
		public override TYPE type { get { return TYPE.TICKET; } }
		
		[SerializableField( "value")]
		protected TimeSpan m_value;
		public TimeSpan value { get { return m_value; } }

		private static DicKey __m_value = new DicKey("value");
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_saleCoin = new DicKey("saleCoin");
		private static DicKey __m_gold = new DicKey("gold");
		private static DicKey __m_image = new DicKey("fileName");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_canFillByGold = new DicKey("canFillByGold");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// The value key is read first through DeserializeTimeSpan and cast to TimeSpan; the
			// shared fields follow in the same order as in the other subclasses.
			m_value = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), dic.Push(__m_value));
			dic.Pop();
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_name));
			dic.Pop();
			m_saleCoin = new XorInt(dic.Push(__m_saleCoin).intValue, ctx);
			dic.Pop();
			m_gold = new XorFloat(dic.Push(__m_gold).floatValue, ctx);
			dic.Pop();
			m_image = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_image));
			dic.Pop();
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_description));
			dic.Pop();
			if (dic.TryPush(__m_canFillByGold))
			{
				m_canFillByGold = dic.boolValue;
				dic.Pop();
			}
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// Event items read only the shared keys and report EVENT.
	/// </summary>
	[StaticSerializable]
	[SubClass(TYPE.EVENT)]
	public class EventItemDef : ItemDef, IStaticSerializable
	{
		private static DicKey __m_name = new DicKey("name");
		private static DicKey __m_saleCoin = new DicKey("saleCoin");
		private static DicKey __m_gold = new DicKey("gold");
		private static DicKey __m_image = new DicKey("fileName");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_canFillByGold = new DicKey("canFillByGold");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_name));
			dic.Pop();
			m_saleCoin = new XorInt(dic.Push(__m_saleCoin).intValue, ctx);
			dic.Pop();
			m_gold = new XorFloat(dic.Push(__m_gold).floatValue, ctx);
			dic.Pop();
			m_image = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_image));
			dic.Pop();
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_description));
			dic.Pop();
			if (dic.TryPush(__m_canFillByGold))
			{
				m_canFillByGold = dic.boolValue;
				dic.Pop();
			}
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}

		public override TYPE type { get { return TYPE.EVENT; } }
	}
	#endregion

    #region Extentions
    public static class ItemDefExtensions
    {
        /// <summary>
        /// True when the item appears in ConstantsDef.Instance.disableMultiItems. The list is
        /// consulted on every call, so the answer follows whatever ConstantsDef currently holds.
        /// </summary>
        public static bool IsMetalBar(this ItemDef item)
        {
            return ConstantsDef.Instance.disableMultiItems.Contains(item);
        }
    }
    #endregion
}
