namespace President.Models.Defs
{
	using UnityEngine;

	#region ThemeDef
	[StaticSerializable]
	public class ThemeDef : Def<ThemeDef>, IStaticSerializable
	{

		public bool isGachaTheme	{ get { return id != 1; } }

		#region Serializer
		static readonly DicKey __m_id = new DicKey("id");
		static readonly DicKey __m_compatibleVersion = new DicKey("v");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			var __obj__ = default(IDeserializationRoot);

			__obj__ = dic.Push(__m_id);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_id = new XorInt(__obj__.intValue, ctx);
#else
			m_id = __obj__.intValue;
#endif

			dic.Pop();

			if (dic.TryPush(__m_compatibleVersion))
			{
				__obj__ = dic;
#if DOMBACHC9E501E045F84A2184E183EAE2885
				m_compatibleVersion = new XorInt(__obj__.intValue, ctx);
#else
				m_compatibleVersion = __obj__.intValue;
#endif

				dic.Pop();
			}
		}
		#endregion // Serializer
	}
	#endregion // ThemeDef
}
