namespace President.Models.Defs
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[StaticSerializable]
	public class StoreLandDef : StoreDef<StoreLandDef>, IStaticSerializable, IStoreDef
	{
		protected bool		m_limited;
		[SerializableField("size")]
		protected XorInt	m_range;

		public override string			name		{ get { return ConstantsDef.Instance.storeLandName; } }
		public bool						limited		{ get { return m_limited; } }
		public int						range		{ get { return m_range; } }
		public override SpriteRepresentation	icon		{ get { return SpriteRepresentation.Building("CB_Icon_Land_A_01_001"); } }

		public StoreLandDef() {}
		public StoreLandDef(
				Def<StoreCategoryDef>.Ref	category,
				Def<LevelDef>.Ref			level,
				bool					limited)
			: base(category, level, 0, 0, 0)
		{
			m_limited		= limited;
		}

		public override PriceModel GetPrice(UserModel user)
		{
			// 拡張予定地用。拡張予定地に手を加えた数分ポイントで購入可能
			var count = user.GetCountOfExtend(user.area.range);
			var area = user.area.def;
			var point = count * area.extendPointCoefficient + area.extendPointBase;
			return new PriceModel(0, 0, point);
		}

		public static IEnumerable<StoreLandDef> GetAll(UserModel user)
		{
			if (!user.area.range.Contains(user.area.def.maxSize))
			{
				// 通常土地
				yield return ConstantsDef.Instance.landDef;
			}
			else
			{
				// 拡張予定地
				yield return ConstantsDef.Instance.limitedLandDef;
			}
		}

		#region Serializer
		static readonly DicKey __m_range = new DicKey("size");
		static readonly DicKey __m_category = new DicKey("storeCategoryId");
		static readonly DicKey __m_requiredLevel = new DicKey("levelId");
		static readonly DicKey __m_coin = new DicKey("coin");
		static readonly DicKey __m_point = new DicKey("point");
		static readonly DicKey __m_gold = new DicKey("gold");
		static readonly DicKey __m_webInfoUrl = new DicKey("webInfoUrl");
		static readonly DicKey __m_webInfoImage = new DicKey("webInfoImage");
		static readonly DicKey __m_saleStartAt = new DicKey("saleStartAt");
		static readonly DicKey __m_id = new DicKey("id");
		static readonly DicKey __m_compatibleVersion = new DicKey("v");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			var __obj__ = default(IDeserializationRoot);

			__obj__ = dic.Push(__m_range);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_range = new XorInt(__obj__.intValue, ctx);
#else
			m_range = __obj__.intValue;
#endif

			dic.Pop();

			__obj__ = dic.Push(__m_category);
			m_category = ((__obj__ == null) || __obj__.isNull) ? null : new Def<StoreCategoryDef>.Ref(
#if DOMBACHC9E501E045F84A2184E183EAE2885
				new XorInt(Convert.ToInt32(__obj__.intValue), ctx)
#else
				(Def.Id)Convert.ToInt32(__obj__.intValue)
#endif
				);

			dic.Pop();

			__obj__ = dic.Push(__m_requiredLevel);
			m_requiredLevel = ((__obj__ == null) || __obj__.isNull) ? null : new Def<LevelDef>.Ref(
#if DOMBACHC9E501E045F84A2184E183EAE2885
				new XorInt(Convert.ToInt32(__obj__.intValue), ctx)
#else
				(Def.Id)Convert.ToInt32(__obj__.intValue)
#endif
				);

			dic.Pop();

			__obj__ = dic.Push(__m_coin);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_coin = new XorInt(__obj__.intValue, ctx);
#else
			m_coin = __obj__.intValue;
#endif

			dic.Pop();

			__obj__ = dic.Push(__m_point);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_point = new XorInt(__obj__.intValue, ctx);
#else
			m_point = __obj__.intValue;
#endif

			dic.Pop();

			if (dic.TryPush(__m_gold))
			{
				__obj__ = dic;
#if DOMBACHC9E501E045F84A2184E183EAE2885
				m_gold = new XorInt(__obj__.intValue, ctx);
#else
				m_gold = __obj__.intValue;
#endif

				dic.Pop();
			}

			if (dic.TryPush(__m_webInfoUrl))
			{
				__obj__ = dic;
				m_webInfoUrl = (( __obj__.isString ))?( __obj__.stringValue ):( (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), ( __obj__ )) );
				dic.Pop();
			}

			if (dic.TryPush(__m_webInfoImage))
			{
				__obj__ = dic;
				m_webInfoImage = (( __obj__.isString ))?( __obj__.stringValue ):( (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), ( __obj__ )) );
				dic.Pop();
			}

			if (dic.TryPush(__m_saleStartAt))
			{
				__obj__ = dic;
				m_saleStartAt = (( __obj__.isString ))?( __obj__.stringValue ):( (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), ( __obj__ )) );
				dic.Pop();
			}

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
