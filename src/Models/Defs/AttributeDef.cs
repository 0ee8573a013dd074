/*
 * Defines an attribute entry that carries only the inherited id and an optional compatibility
 * version, both read from static data. The id key is required, while the v key may be absent.
 */
namespace President.Models.Defs
{
	[StaticSerializableAttribute()]
	public class AttributeDef: Def<AttributeDef>, IStaticSerializable
	{
		
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot d = null;
			d = dic.Push(__m_id);
			m_id = new XorInt(d.intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				d = dic;
				m_compatibleVersion = new XorInt(d.intValue, ctx);
				dic.Pop();
			}
		}
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");
		public AttributeDef()
		{
		}
	}
}
