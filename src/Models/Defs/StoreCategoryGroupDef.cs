namespace President.Models.Defs
{
	using System.Linq;

	[StaticSerializable]
	public class StoreCategoryGroupDef : Def<StoreCategoryGroupDef>, IStaticSerializable
	{
		[SerializableField("name")]
		protected TranslateModel m_name;

		[Optional, SerializableField("iconName")]
		protected TranslateModel m_iconName;

		[SerializableField("fileName")]
		protected TranslateModel m_fileName;

		[TemporaryOptional, SerializableField("type")]
		protected CategoryType m_type;

		#region Serializer
		static readonly DicKey __m_name = new DicKey("name");
		static readonly DicKey __m_iconName = new DicKey("iconName");
		static readonly DicKey __m_fileName = new DicKey("fileName");
		static readonly DicKey __m_type = new DicKey("type");
		static readonly DicKey __m_id = new DicKey("id");
		static readonly DicKey __m_compatibleVersion = new DicKey("v");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			var __obj__ = default(IDeserializationRoot);

			__obj__ = dic.Push(__m_name);
			m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(global::President.Models.TranslateModel), ( __obj__ ));
			dic.Pop();

			if (dic.TryPush(__m_iconName))
			{
				__obj__ = dic;
				m_iconName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(global::President.Models.TranslateModel), ( __obj__ ));
				dic.Pop();
			}

			__obj__ = dic.Push(__m_fileName);
			m_fileName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(global::President.Models.TranslateModel), ( __obj__ ));
			dic.Pop();

			if (dic.TryPush(__m_type))
			{
				__obj__ = dic;
				m_type = (global::President.Models.Defs.CategoryType)ObjSerializer.DeserializeEnum(ctx, typeof(global::President.Models.Defs.CategoryType), ( __obj__ ));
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

		public string name							{ get { return m_name; } }
		public string iconName						{ get { return m_iconName; } }
		public string fileName						{ get { return m_fileName; } }
		public CategoryType type					{ get { return m_type; } }
		public BuildingDef representativeBuilding	{
			get
			{
				var block = Def<StoreBuildingDef>.GetAll().FirstOrDefault(x => x.category.@group == this);
				return block != null ? block.building : null;
			}
		}
		public SpriteRepresentation title			{ get { return SpriteRepresentation.Common(fileName); } }
		public SpriteRepresentation title2			{
			get
			{
				var num = int.Parse(fileName.Substring(fileName.Length-1)) + 1;
				var fileName2 = fileName.Substring(0, fileName.Length -1) + num;
				return SpriteRepresentation.Common(fileName2);
			}
		}
		public SpriteRepresentation icon			{
			get
			{
				if (string.IsNullOrEmpty(m_iconName))
				{
					var building = representativeBuilding;
					return building != null ? building.icon : null;
				}
				return SpriteRepresentation.Common(m_iconName);
			}
		}
	}
}
