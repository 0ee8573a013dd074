using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// エリアの定義
	/// One district of the world map: its grid bounds, its place on the map (x, y), the art and
	/// sounds shown for it, what releasing and extending it cost, and which buildings it accepts.
	/// </summary>
	[Describe("エリアの定義")]
	public class AreaDef : Def<AreaDef>
	{
		/// <summary>
		/// The four sides an area can border another on. The values index the arrow slots of
		/// AreaDirectionArrowTab.
		/// </summary>
		public enum Direction
		{
			Up = 0,
			Right = 1,
			Left = 2,
			Down = 3,
		}

		/// <summary>
		/// The kind of inner area (an area inside a building) this is; NONE for a normal area.
		/// </summary>
		public enum InnerAreaType
		{
			NONE,
			COMMERCIAL,
			SPA,
		}

		/// <summary>
		/// 配置制限
		/// Which buildings may be placed in the area.
		/// </summary>
		public class BuildingRestrictions
		{
			public enum BuildingRestrictionType
			{
				NONE,
				DEGNATE_BUILDING_SIZE,
			}

			public enum SizeConditionType
			{
				EQUAL,
				NOT_EQUAL,
				MORE_THAN,
				LESS_THAN,
			}

			[SerializableField("type", "制限の種類")]
			protected BuildingRestrictionType m_buildingRestrictionType;

			[SerializableField("sizeCondition", "大きさの比較方法"), Optional]
			protected SizeConditionType m_sizeConditionType;

			[SerializableField("size", "大きさ"), Optional]
			protected XorInt m_size = 0;

			public BuildingRestrictionType buildingRestrictionType { get { return m_buildingRestrictionType; } }

			public SizeConditionType sizeConditionType { get { return m_sizeConditionType; } }

			public int size { get { return m_size; } }

			/// <summary>
			/// A designated size is compared with the longer side of the building's shape; MORE_THAN
			/// and LESS_THAN include the size itself (以上 / 以下).
			/// </summary>
			public bool isPlacable(IBuildingModel source)
			{
				switch (buildingRestrictionType)
				{
					case BuildingRestrictionType.DEGNATE_BUILDING_SIZE:
						var shape = source.def.shape;
						var buildingSize = (int)Mathf.Max(shape.x, shape.y);
						switch (sizeConditionType)
						{
							case SizeConditionType.EQUAL:
								return buildingSize == size;
							case SizeConditionType.NOT_EQUAL:
								return buildingSize != size;
							case SizeConditionType.MORE_THAN:
								return buildingSize >= size;
							case SizeConditionType.LESS_THAN:
								return buildingSize <= size;
							default:
								return true;
						}
					default:
						return true;
				}
			}
		}

		[SerializableField("name", "エリア名")]
		protected TranslateModel m_name;

		[SerializableField("x", "ワールドマップ上の位置")]
		protected XorInt m_x;

		[SerializableField("y", "ワールドマップ上の位置")]
		protected XorInt m_y;

		[SerializableField("maxSize", "拡張できる最大の範囲")]
		protected RectArea m_maxSize;

		[SerializableField("initialSize", "初期の範囲")]
		protected RectArea m_initialSize;

		[SerializableField("point", "解放に必要なポイント"), Optional]
		protected XorInt m_point = 0;

		[SerializableField("extendPointBase", "拡張に必要なポイントの基本値"), Optional]
		protected XorInt m_extendPointBase = 0;

		[SerializableField("extendPointCoefficient", "拡張回数ごとに加算されるポイント"), Optional]
		protected XorInt m_extendPointCoefficient = 0;

		[SerializableField("extendLevels", "拡張の条件"), Optional]
		protected List<AreaExtendLevelModel> m_extendLevels = new List<AreaExtendLevelModel>();

		[SerializableField("innerAreaType", "内部エリアの種類"), Optional]
		protected InnerAreaType m_innerAreaType = InnerAreaType.NONE;

		[SerializableField("buildingRestrictions", "配置制限"), Optional]
		protected BuildingRestrictions m_buildingRestrictions;

		[SerializableField("areaBuyableLimit", "エリアごとの購入上限の加算"), Optional]
		protected List<AreaBuyableLimitModel> m_areaBuyableLimit;

		[SerializableField("open", "開放されているか"), Optional]
		protected bool m_open = true;

		[SerializableField("releasedAt", "公開日時"), Optional]
		protected DateTime m_releasedAt;

		[SerializableField("isNewVersion", "新しいワールドマップの表示"), Optional]
		protected bool m_isNewVersion;

		[SerializableField("logoImage", "ロゴ画像"), Optional]
		protected string m_logoImage;

		[SerializableField("logoCommonImage", "アイコン画像"), Optional]
		protected string m_logoCommonImage;

		[SerializableField("logoPosition"), Optional]
		protected Vector2 m_logoPosition = Vector2.zero;

		[SerializableField("logoScale"), Optional]
		protected Vector2 m_logoScale = Vector2.one;

		[SerializableField("lockPosition"), Optional]
		protected Vector2 m_lockPosition = Vector2.zero;

		[SerializableField("peoplePosition"), Optional]
		protected Vector2 m_peoplePosition = Vector2.zero;

		[SerializableField("ulLogoPosition"), Optional]
		protected Vector2 m_ulLogoPosition = Vector2.zero;

		[SerializableField("ulLogoScale"), Optional]
		protected Vector2 m_ulLogoScale = Vector2.one;

		[SerializableField("mobPosition"), Optional]
		protected Vector2 m_mobPosition = Vector2.zero;

		[SerializableField("mobScale", "客の大きさ(%)"), Optional]
		protected XorInt m_mobScale = 100;

		[SerializableField("soundFileNames", "BGM"), Optional]
		protected List<string> m_soundFileNames;

		public string name { get { return m_name; } }

		public int x { get { return m_x; } }

		public int y { get { return m_y; } }

		public RectArea maxSize { get { return m_maxSize; } }

		public RectArea initialSize { get { return m_initialSize; } }

		public int point { get { return m_point; } }

		public int extendPointBase { get { return m_extendPointBase; } }

		public int extendPointCoefficient { get { return m_extendPointCoefficient; } }

		public InnerAreaType innerAreaType { get { return m_innerAreaType; } }

		public BuildingRestrictions buildingRestrictions { get { return m_buildingRestrictions; } }

		public List<AreaBuyableLimitModel> areaBuyableLimit { get { return m_areaBuyableLimit; } }

		public bool IsNewVersion { get { return m_isNewVersion; } }

		public SpriteRepresentation logoImage { get { return string.IsNullOrEmpty(m_logoImage) ? null : SpriteRepresentation.Logo(m_logoImage); } }

		public SpriteRepresentation logoCommonImage { get { return string.IsNullOrEmpty(m_logoCommonImage) ? null : SpriteRepresentation.Common(m_logoCommonImage); } }

		/// <summary>
		/// The art of the area that has to be downloaded before it is shown.
		/// </summary>
		public IEnumerable<AssetLocation> assetLocation
		{
			get
			{
				// The logo collection is part of the scene and has no bundle to download.
				if (logoCommonImage != null)
				{
					yield return logoCommonImage.location;
				}
			}
		}

		public Vector3 logoPosition { get { return m_logoPosition; } }

		public Vector3 logoScale { get { return m_logoScale; } }

		public Vector3 lockPosition { get { return m_lockPosition; } }

		public Vector3 peoplePosition { get { return m_peoplePosition; } }

		public Vector3 ulLogoPosition { get { return m_ulLogoPosition; } }

		public Vector3 ulLogoScale { get { return m_ulLogoScale; } }

		public Vector3 mobPosition { get { return m_mobPosition; } }

		public int mobScale { get { return m_mobScale; } }

		public List<string> soundFileNames { get { return m_soundFileNames; } }

		/// <summary>
		/// Whether the area can be entered or released at all.
		/// </summary>
		public bool IsOpened()
		{
			return m_open;
		}

		/// <summary>
		/// Whether the area is shown on the world map yet (an absent release time counts as
		/// released).
		/// </summary>
		public bool IsReleased()
		{
			return m_releasedAt <= TimeProvider.time;
		}

		/// <summary>
		/// The tile layout of the area.
		/// </summary>
		public AreaFieldTypeDef GetArea()
		{
			return AreaFieldTypeDef.GetArea(this);
		}

		/// <summary>
		/// The areas one step up, down, left or right on the world map.
		/// </summary>
		public IEnumerable<AreaDef> GetNeighborings()
		{
			return GetAll().Where(a => Math.Abs(a.x - x) + Math.Abs(a.y - y) == 1);
		}

		/// <summary>
		/// The conditions for extending the area up to the column maxX or the row maxY. A caller
		/// asks for one of them and passes -1 for the other; a step keyed by a column leaves its
		/// row at the unset default, and the other way round.
		/// </summary>
		public IEnumerable<Condition> GetExtendConditions(int maxX, int maxY)
		{
			return m_extendLevels
				.Where(l => (maxX >= 0 && l.x == maxX) || (maxY >= 0 && l.y == maxY))
				.Select(l => l.condition);
		}
	}
}
