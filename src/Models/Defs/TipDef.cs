namespace President.Models.Defs
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using President.App;

	[StaticSerializable]
	public class TipDef : Def<TipDef>, IStaticSerializable
	{
		[SerializableField("title")]
		protected TranslateModel m_title;

		[SerializableField("levelId")]
		protected Def<LevelDef>.Ref m_level;

		[SerializableField("description")]
		protected TranslateModel m_description;

		public string title			{ get { return m_title; } }
		public LevelDef level		{ get { return m_level.Value; } }
		public string description	{ get { return m_description; } }

		public static TipDef GetRandom()
		{
			var level = Main.Instance.playerPrefsModel.Level;

			IEnumerable<TipDef> list = GetAll();
			if (list.Any(x => x.level.id <= level))
			{
				list = list.Where(x => x.level.id <= level);
			}
			return UnityUtils.Choose(list);
		}

		#region Serializer
		static readonly DicKey __m_title = new DicKey("title");
		static readonly DicKey __m_level = new DicKey("levelId");
		static readonly DicKey __m_description = new DicKey("description");
		static readonly DicKey __m_id = new DicKey("id");
		static readonly DicKey __m_compatibleVersion = new DicKey("v");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			var __obj__ = default(IDeserializationRoot);

			__obj__ = dic.Push(__m_title);
			m_title = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(global::President.Models.TranslateModel), ( __obj__ ));
			dic.Pop();

			__obj__ = dic.Push(__m_level);
			m_level = ((__obj__ == null) || __obj__.isNull) ? null : new Def<LevelDef>.Ref(
#if DOMBACHC9E501E045F84A2184E183EAE2885
				new XorInt(Convert.ToInt32(__obj__.intValue), ctx)
#else
				(Def.Id)Convert.ToInt32(__obj__.intValue)
#endif
				);

			dic.Pop();

			__obj__ = dic.Push(__m_description);
			m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(global::President.Models.TranslateModel), ( __obj__ ));
			dic.Pop();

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
		#endregion Serializer
	}
}
