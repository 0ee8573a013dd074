/*
 * Describes one building type as loaded from data. It holds a translated name, colors for viewer
 * mode, effect and placement, a feeling type, and a set of yes or no flags such as road, water,
 * bridge, head office, branch, movable, storable and public. Each field is filled by field
 * deserialization and exposed unchanged through a read-only property. A few properties derive
 * their result: the placement color falls back to the view color, skill boost use inverts its
 * stored flag, and attachability combines two flags.
 */
using System;
using UnityEngine;


namespace President.Models.Defs
{
	/// <summary>
	/// ビルタイプ定義情報
	/// </summary>
	[StaticSerializable]
	public partial class BuildingTypeDef : Def<BuildingTypeDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// Members with no explicit value take the previous one plus one, so PUBLIC is 2, BRIDGE is
		/// 7 and PRODUCTION is 15. The gaps, for example between PREVENTION 14 and PARK 17, leave
		/// some numbers unnamed.
		/// </summary>
		public enum buildingTypeId
		{ 
			COMMERCE = 1,
			PUBLIC,
			ELECTRICITY,
			HOUSE,
			ROAD,
			WATERWAY,
			BRIDGE,
			PREVENTION = 14,
			PRODUCTION,
			PARK = 17,
			WATAR = 19,
			RAILWAY = 24,
			MALLROAD = 1001,
		}

		[SerializableField("name", "説明")]				
		protected TranslateModel		 m_name;
		[SerializableField("viewColor", "視聴者モード用")]		
		protected ColorModel			 m_color;
		[SerializableField("effectColor", "イメージ影響色")]	
		protected ColorModel			 m_effectColor;
		[Optional][SerializableField("placementColor", "建物読込中色")]	
		protected ColorModel			 m_placementColor;
		[Optional][SerializableField("type", "イメージタイプ")]
		protected FeelingType			 m_type;
		[SerializableField("isRoad", "道路かどうか")]
		protected bool			 		m_isRoad;
		[SerializableField("isWater", "水路かどうか")]
		protected bool			 		m_isWater;
		[SerializableField("isBridge", "橋かどうか")]
		protected bool			 		m_isBridge;
		[SerializableField("isObject", "isObject?")]
		protected bool			 		m_isObject;
		[SerializableField("isHead", "本社かどうか")]
		protected bool			 		m_isHead;
		[SerializableField("isBranch", "支社かどうか")]
		protected bool			 		m_isBranch;
		[SerializableField("moveable", "移動可能かどうか")]
		protected bool			 		m_isMoveable;
		/// <summary>
		/// Still read from data but marked obsolete, so any code that reads the property gets a
		/// compiler warning.
		/// </summary>
		[TemporaryOptional][Obsolete][SerializableField("sellable", "売却可能かどうか")]
		protected bool			 		m_sellable;
		[SerializableField("storable", "倉庫に収納可能かどうか")]
		protected bool			 		m_storable;
		[Optional][SerializableField("continuable", "連続で建築可能かどうか")]
		protected bool					m_continuable;
		[SerializableField("isPrevention", "防災施設かどうか")]
		protected bool			 		m_isPrevention;
		[SerializableField("isPark", "公園かどうか")]
		protected bool			 		m_isPark;
		[SerializableField("isPublic", "公共施設かどうか")]			
		protected bool			 		m_isPublic;
		[TemporaryOptional][SerializableField("isTeamShare", "共有建物か")]
		protected bool			 		m_isShared;
		[TemporaryOptional][SerializableField("isFlag", "フラグ建物か")]
		protected bool					m_isFlag;
		[TemporaryOptional][SerializableField("disableSkillBoost", "スキル時短可能な建物か")]
		protected bool					m_disableSkillBoost;
		[TemporaryOptional][SerializableField("disableProductGenerateSkill", "生産施設対象の効果がかかるか")]
		protected bool 					m_disableProductGenerateSkill;

		public string					name										=> m_name;
		public Color					color										=> m_color.color;
		public ColorModel				effectColor									=> m_effectColor;
		/// <summary>
		/// When the optional placement color is absent the field stays null, and the view color is
		/// used instead.
		/// </summary>
		public ColorModel				placementColor								=> m_placementColor ?? m_color;
		public FeelingType				type										=> m_type;
		public bool						isRoad										=> m_isRoad;
		public bool						isWater										=> m_isWater;
		public bool						isBridge									=> m_isBridge;
		public bool						isObject									=> m_isObject;
		public bool						isHead										=> m_isHead;
		public bool						isBranch									=> m_isBranch;
		public bool						isMoveable									=> m_isMoveable;
		[Obsolete]
		public bool						sellable									=> m_sellable; //Obsolete
		public bool						storable									=> m_storable;
		public bool						continuable									=> m_continuable;
		public bool						isPrevention								=> m_isPrevention;
		public bool						isPark										=> m_isPark;
		public bool						isPublic									=> m_isPublic;
		public bool 					isShared									=> m_isShared;
		public bool 					isFlag										=> m_isFlag;
		/// <summary>
		/// Inverts the stored flag: data that sets disableSkillBoost to false makes this property
		/// true.
		/// </summary>
		public bool 					usableSkillBoost							=> !m_disableSkillBoost;
		public bool 					disableProductGenerateSkill					=> m_disableProductGenerateSkill;
		//接続可能な建物か
		public bool attachable => this.m_isHead || this.m_isBranch;
	}
}
