/*
 * Holds one area extension level entry read from static data: a required condition, an optional
 * open flag, and an optional map position. Each coordinate defaults to 99 when its key is absent.
 * Deserialization fills the protected fields, and the read-only properties expose them.
 */
namespace President.Models.Defs
{
	[StaticSerializableAttribute()]
	public class AreaExtendLevelModel: IStaticSerializable
	{
		
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot d = null;
			// The condition entry is read with Push rather than TryPush, so it is expected in
			// every record; the three keys after it are optional and keep their defaults when
			// missing.
			d = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), d);
			dic.Pop();
			if (dic.TryPush(__m_open))
			{
				// A successful TryPush moves the root itself onto the entry, so the value is read
				// from dic and then popped back.
				d = dic;
				m_open = d.boolValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_x))
			{
				d = dic;
				m_x = new XorInt(d.intValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_y))
			{
				d = dic;
				m_y = new XorInt(d.intValue, ctx);
				dic.Pop();
			}
		}
		public Condition condition
		{
			get
			{
				return m_condition;
			}
		}
		public bool open
		{
			get
			{
				return m_open;
			}
		}
		public int x
		{
			get
			{
				return m_x;
			}
		}
		public int y
		{
			get
			{
				return m_y;
			}
		}
		[SerializableFieldAttribute("condition")]
		protected Condition m_condition;
		[SerializableFieldAttribute("open")]
		[OptionalAttribute()]
		protected bool m_open;
		[OptionalAttribute()]
		[SerializableFieldAttribute("x", "map position")]
		protected XorInt m_x = 99;
		[OptionalAttribute()]
		[SerializableFieldAttribute("y", "map position")]
		protected XorInt m_y = 99;
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_open = new DicKey("open");
		private static DicKey __m_x = new DicKey("x");
		private static DicKey __m_y = new DicKey("y");
		public AreaExtendLevelModel()
		{
		}
	}
}
