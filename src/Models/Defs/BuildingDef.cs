/*
 * Holds the static definition of one building type. Deserialize fills it field by field from a
 * serialized dictionary, and getters derive from it what the game reads: display name and image,
 * costs, shape, skills, classification flags and rendering assets. Several getters read live state
 * through Session.current or the tutorial controller, so they give meaningful results only once a
 * session exists. Flags such as isRail and isStation are computed from passiveSkills on first read
 * and then kept. The icon and the asset locations from GetMaterialAsset and GetBaseAsset are
 * cached too, and PurgeLocationCache clears only the two asset caches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using President.Tutorial;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using System.Text.RegularExpressions;
using System.IO;

namespace President.Models.Defs
{
	/// <summary>
	/// Each serialized field below has a matching DicKey in the SymbolID region, and Deserialize
	/// looks fields up by that key string, so a renamed SerializableField name must be renamed in
	/// its DicKey as well.
	/// </summary>
	[StaticSerializable]
	public class BuildingDef : Def<BuildingDef>, IHasValidatables, IStaticSerializable, IHasBuildingDef, IHasPrice, IHasShape
	{
		[SerializableField("name", "建物名")]
		protected TranslateModel m_name;

		[SerializableField("fileName", "スプライト名")]
		protected GraphicsResourceRepresentation m_image;

		[Optional]
		[SerializableField("description", "説明")]
		protected TranslateModel m_description;

		[Optional]
		[SerializableField("note", "注意書き")]
		protected TranslateModel m_note;

		[SerializableField("themeId", "雰囲気")]
		protected Def<ThemeDef>.Ref m_theme;

		[SerializableField("buildingTypeId", "タイプ(影響等の計算に使う)")]
		protected Def<BuildingTypeDef>.Ref m_type;

		[SerializableField("shapeX", "サイズ")]
		protected XorInt m_shapeX;

		[SerializableField("shapeY", "サイズ")]
		protected XorInt m_shapeY;

		[SerializableField("cost", "建物制限にかかるコスト")]
		protected XorInt m_cost;

		[SerializableField("stockCost", "デッキ設定時に発生するコスト")]
		[Optional]
		protected XorInt m_stockCost;

		/// <summary>
		/// Optional fields keep their initializer when the key is absent, because Deserialize only
		/// assigns inside a successful TryPush; so growthCost stays 1 here.
		/// </summary>
		[SerializableField("growthCost", "PVE時に建てる時のコスト")]
		[Optional]
		protected XorInt m_growthCost = 1;

		[SerializableField("isSpecial")]
		protected bool m_isSpecial;

		/// <summary>
		/// Stays true unless the data sets it, for the same reason as growthCost.
		/// </summary>
		[SerializableField("canMulti")]
		[TemporaryOptional]
		protected bool m_canMulti = true;

		[SerializableField("disposable")]
		[TemporaryOptional]
		protected bool m_disposable = false;

		[SerializableField("soundName", "タップしたときの音声名")]
		protected TranslateModel m_sound;

		[SerializableField("activeSkill", "アクティブスキル")]
		[Optional]
		protected BuildingActiveSkill m_activeSkill;

		[Optional]
		[SerializableField("passiveSkills", "パッシブスキル")]
		protected List<BuildingPassiveSkill> m_passiveSkills = new List<BuildingPassiveSkill>();

		[SerializableField("placableTypeInfo", "置けるTileTypeリスト")]
		[TemporaryOptional]
		protected List<Def<FieldTypeDef>.Ref> m_placableFieldType;

		[SerializableField("collectType", "")]
		[Optional]
		protected CollectType m_collectType;

		/// <summary>
		/// Caches for GetMaterialAsset and GetBaseAsset, keyed by the packed int each method builds
		/// from its arguments.
		/// </summary>
		Dictionary<int, AssetLocation> m_materialAssets = new Dictionary<int, AssetLocation>();
		Dictionary<int, AssetLocation> m_baseAssets = new Dictionary<int, AssetLocation>();
		public BuildingDef ()
		{
		}
		
		#region SymbolID accessors
		
		private static DicKey __m_name = new DicKey ("name");
		private static DicKey __m_image = new DicKey ("fileName");
		private static DicKey __m_description = new DicKey ("description");
		private static DicKey __m_note = new DicKey ("note");
		private static DicKey __m_theme = new DicKey ("themeId");
		private static DicKey __m_type = new DicKey ("buildingTypeId");
		private static DicKey __m_shapeX = new DicKey ("shapeX");
		private static DicKey __m_shapeY = new DicKey ("shapeY");
		private static DicKey __m_cost = new DicKey ("cost");
		private static DicKey __m_stockCost = new DicKey ("stockCost");
		private static DicKey __m_growthCost = new DicKey ("growthCost");
		private static DicKey __m_isSpecial = new DicKey ("isSpecial");
		private static DicKey __m_canMulti = new DicKey ("canMulti");
		private static DicKey __m_disposable = new DicKey ("disposable");
		private static DicKey __m_sound = new DicKey ("soundName");
		private static DicKey __m_activeSkill = new DicKey ("activeSkill");
		private static DicKey __m_passiveSkills = new DicKey ("passiveSkills");
		private static DicKey __m_placableFieldType = new DicKey ("placableTypeInfo");
		private static DicKey __m_collectType = new DicKey ("collectType");
		/// <summary>
		/// These two keys fill the inherited m_id and m_compatibleVersion; "v" is read only when
		/// present.
		/// </summary>
		private static DicKey __m_id = new DicKey ("id");
		private static DicKey __m_compatibleVersion = new DicKey ("v");
		
		#endregion

		BuildingDef IHasBuildingDef.def { get { return this; } }

		/// <summary>
		/// Required fields use Push and fail on a missing key, while optional ones use TryPush.
		/// Every successful Push or TryPush is matched by a Pop before the next field, so the
		/// cursor returns to the building's own dictionary each time.
		/// </summary>
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic)
		{
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_name);
				m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_image);
				m_image = (GraphicsResourceRepresentation)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(GraphicsResourceRepresentation), _);
				dic.Pop();
			}
		
			// After a successful TryPush, dic itself points at the child node, which is why it is
			// passed on directly instead of a separate pushed value.
			if (dic.TryPush(__m_description)) {
			IDeserializationRoot _;
				_ = dic;
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_note)) {
			IDeserializationRoot _;
				_ = dic;
				m_note = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_theme);
				// A missing or null node gives a null Ref, so theme and type would then fail when
				// read through the getters.
				m_theme = (_ != null && !_.isNull) ? (new Def<ThemeDef>.Ref(new XorInt(Convert.ToInt32(_.intValue), ctx))) : null;
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_type);
				m_type = (_ != null && !_.isNull) ? (new Def<BuildingTypeDef>.Ref(new XorInt(Convert.ToInt32(_.intValue), ctx))) : null;
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_shapeX);
				m_shapeX = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_shapeY);
				m_shapeY = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_cost);
				m_cost = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_stockCost)) {
			IDeserializationRoot _;
				_ = dic;
				m_stockCost = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_growthCost)) {
			IDeserializationRoot _;
				_ = dic;
				m_growthCost = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_isSpecial);
				m_isSpecial = _.boolValue;
				dic.Pop();
			}
		
			if (dic.TryPush(__m_canMulti)) {
			IDeserializationRoot _;
				_ = dic;
				m_canMulti = _.boolValue;
				dic.Pop();
			}
		
			if (dic.TryPush(__m_disposable)) {
			IDeserializationRoot _;
				_ = dic;
				m_disposable = _.boolValue;
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_sound);
				m_sound = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_activeSkill)) {
				IDeserializationRoot _;
				_ = dic;
				m_activeSkill = (BuildingActiveSkill)ObjSerializer.DeserializeObject(ctx, typeof(BuildingActiveSkill), _);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_passiveSkills)) {
			IDeserializationRoot _;
				_ = dic;
				IDeserializationRoot __ = (_);
				// A null list node leaves m_passiveSkills null rather than empty. Otherwise the
				// list is pre-sized to listCount and each element is pushed by index, read, then
				// popped.
				if (__.isNull) {
					m_passiveSkills = null;
				} else {
					int __count = __.listCount;
					m_passiveSkills = (new List<BuildingPassiveSkill>(__count));
					for (int i = 0; i < __count; i++) {
						__.Push(i);
						BuildingPassiveSkill ___ = ((BuildingPassiveSkill)ObjSerializer.DeserializeObject(ctx, typeof(BuildingPassiveSkill), __));
						__.Pop();
						m_passiveSkills.Add (___);
					}
				}
				dic.Pop();
			}
		
			if (dic.TryPush(__m_placableFieldType)) {
			IDeserializationRoot _;
				_ = dic;
				IDeserializationRoot __ = (_);
				if (__.isNull) {
					m_placableFieldType = null;
				} else {
					int __count = __.listCount;
					m_placableFieldType = (new List<Def<FieldTypeDef>.Ref>(__count));
					for (int i = 0; i < __count; i++) {
						__.Push(i);
						// Each element becomes a Ref by id, and a null element is kept as a null
						// entry in the list.
						Def<FieldTypeDef>.Ref ___ = (__ != null && !__.isNull) ? (new Def<FieldTypeDef>.Ref(new XorInt(Convert.ToInt32(__.intValue), ctx))) : null;
						__.Pop();
						m_placableFieldType.Add (___);
					}
				}
				dic.Pop();
			}
		
			if (dic.TryPush(__m_collectType)) {
			IDeserializationRoot _;
				_ = dic;
				m_collectType = (CollectType)ObjSerializer.DeserializeEnum(ctx, typeof(CollectType), _);
				dic.Pop();
			}
		
			{
				IDeserializationRoot _;
				_ = dic.Push(__m_id);
				m_id = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		
			if (dic.TryPush(__m_compatibleVersion)) {
			IDeserializationRoot _;
				_ = dic;
				m_compatibleVersion = new XorInt(_.intValue, ctx);
				dic.Pop();
			}
		}
		
		/// <summary>
		/// For mining buildings the name comes from the mining level matching the player's current
		/// depth, or from depth 0 if the player has no mining record yet; all other buildings use
		/// the translated m_name.
		/// </summary>
		public string name { get {
				if (isMining && Session.current != null && Session.current.minings != null) {
					var model = Session.current.minings.Get(MiningDef.Get(this));
					if (model == null) {
						return MiningLevelDef.GetByDepth(
							MiningDef.Get(this),
							0
						).name;
					} else {
						var levelDef = MiningDef.Get(this).GetLevel(model.depth);
						return levelDef.name;
					}
				}
				return (string)m_name; }}
		/// <summary>
		/// Same depth lookup as name, but it falls back to the serialized m_image when the level
		/// defines no image of its own.
		/// </summary>
		public GraphicsResourceRepresentation image { get {
				if (isMining && Session.current != null && Session.current.minings != null) {
					var model = Session.current.minings.Get(MiningDef.Get(this));
					if (model == null) {
						return MiningLevelDef.GetByDepth(
							MiningDef.Get(this),
							0
						).image ?? m_image;
					} else {
						var levelDef = MiningDef.Get(this).GetLevel(model.depth);
						return levelDef.image ?? m_image;
					}
				}
				return m_image; }}
		public string description { get {
			return (string)m_description; }}
		public string note { get {
			return (string)m_note; }}
		public ThemeDef theme { get {
			return m_theme.Value; }}
		public int typeId { get {
			return m_type.id; }}
		public BuildingTypeDef type { get {
			return m_type.Value; }}
		public TemporaryBoundBuilding GetTemporary ()
		{
			return new TemporaryBoundBuilding (this);
		}
		public Vector2 shape { get {
			return new Vector2 (m_shapeX, m_shapeY); }}
		public int cost { get {
			return m_cost; }}
		public int stockCost { get {
			return m_stockCost; }}
		public int growthCost { get {
			return m_growthCost; }}
		/// <summary>
		/// A fixed value that reads no field of this definition.
		/// </summary>
		public int supplierRange { get {
				return 1000;
			}}
		public bool isSpecial { get {
			return m_isSpecial; }}
		public bool canMulti { get {
			return m_canMulti; }}
		public bool disposable { get {
			return m_disposable; }}
		public string sound { get {
			return (string)m_sound; }}
		/// <summary>
		/// A default BuildingActiveSkillParamDef for this building takes precedence over the
		/// serialized m_activeSkill.
		/// </summary>
		public BuildingActiveSkill activeSkill { get {
				var a = BuildingActiveSkillParamDef.GetDefault (this);
				if (a != null) {
					return a.activeSkill;
				}
				return m_activeSkill; }}
		public List<BuildingPassiveSkill> passiveSkills { get {
			return m_passiveSkills; }}
		/// <summary>
		/// Builds a new list on every call, and an empty one when no placeable types were loaded,
		/// so callers never get null.
		/// </summary>
		public List<FieldTypeDef> placableFieldType { get {
				return m_placableFieldType != null ? m_placableFieldType.Select (x => x.Value).ToList () : Enumerable.Empty<FieldTypeDef> ().ToList ();
			}}
		public CollectType collectType {
			get {
				return m_collectType;
			}
		}
		public enum BuildingTypeId
		{
			COMMERCE = 1,
			ELECTRICITY = 3,
			HOUSE = 4,
			WATER = 19,
			RAILWAY = 24,
			STATION = 25,
			STATION_HEAD = 33,
			STATION_MOVE = 34,
		}

		public enum CollectType
		{
			COIN = 0,
			CHIP = 1,
		}

		public bool isFlag { get {
				return type.isFlag; }
		}

		public bool shared { get {
				return type.isShared; }
		}

		public List<BuildingDeleteItemDef> needItems { get {
				return BuildingDeleteItemDef.GetBuilding (this).ToList ();
			}}
		
		public List<BuildingDeleteCoinDef> needCoins { get {
				return BuildingDeleteCoinDef.GetBuilding (this).ToList ();
			}}

		public bool isMining { get {
				return MiningDef.Get (this) != null;
			}}

		public bool isRemodel { get {
				return BuildingRemodelDef.Get (this).Any ();
			}}

	public List<ItemDef> miningItems { get {
			return isMining ? MiningDef.Get (this).miningItems : Enumerable.Empty<ItemDef> ().ToList (); }}

	public bool isMoveable { get {
				// Multipalyでheadを触るとホストが落ちるためheadは一時的にpassiveMovableから除外
				if (type.isHead && Session.current.isMulti) {
					return false;
				}

				return type.isMoveable;
			}}

	public PriceModel price {
			get {
				return new PriceModel (GetTemporary ().GetCoin (), 0, 0);
			}
		}

		/// <summary>
		/// The checks run in order: mining refuses first, then the tutorial forces the type's
		/// continuable flag even in multiplayer, then multiplayer allows. Otherwise a user level id
		/// above 10 is enough, so level 11 allows it regardless of type.
		/// </summary>
		public bool canPlaceContinuously { get {
				// 鉱山は建物ごとに工程が違うので置いてはいけない
				if (isMining) {
					return false;
				}
				
				if (TutorialController.Instance.processing) {
					return type.continuable;
				}

				// MultiPlay時は常に連続設置を可能にする。
				if (Session.current.isMulti) {
					return true;
				}

				return Session.current.user.level.id > 10 || type.continuable;
			}}

		/// <summary>
		/// Bridges and waterways share the road type flag but are excluded here, so callers that
		/// want all of them use isKindOfRoad.
		/// </summary>
		public bool isRoad { get {
				return type.isRoad && !isBridge && !isWaterway;
			}}

		public bool isKindOfRoad { get {

				return isRoad || isBridge || isWaterway || isRail;
			}}
		private bool? m_isRail;
		public bool isRail { get {

				// Computed once from passiveSkills and stored in the nullable field, so changes to
				// the skill list after the first read are not reflected.
				return m_isRail ?? (m_isRail = passiveSkills.OfType<RailwayRailPassiveSkill>().Any()).Value;
			}}
		private bool? m_isStation;
		public bool isStation { get {

				return m_isStation ?? (m_isStation = passiveSkills.OfType<RailwayStationPassiveSkill>().Any()).Value;
			}}
		private bool? m_isStoppableStation;
		public bool isStoppableStation { get {

				// First runs only when isStation is true and the type is not moveable, so at least
				// one RailwayStationPassiveSkill exists at that point.
				return m_isStoppableStation ?? (m_isStoppableStation = isStation && (type.isMoveable || passiveSkills.OfType<RailwayStationPassiveSkill>().First().stationParam.stoppable)).Value;
			}}
		private bool? m_isRailwayDepot;
		public bool isRailwayDepot { get {

				return m_isRailwayDepot ?? (m_isRailwayDepot = passiveSkills.OfType<RailwayDepotPassiveSkill>().Any()).Value;
			}}

		public bool isSocialExchange { get {
				return passiveSkills.OfType<SocialExchangePassiveSkill>().Any ();
			}}

		public bool isBridge { get {
				return type.isBridge;
			}}

		public bool isWaterway { get {
				return type.isWater;
			}}

		public bool isObject { get {
				return type.isObject;
			}}

		public bool isBuyoutSupplier { get {
				return type.isBranch || type.isHead;
			}}

		public bool isStorable { get {
				return type.storable;
			}}

		public bool isReleasable { get {
				return isReleasableItem || isReleasableCoin;
			}}

	public bool isReleasableItem { get {
				return this.NeedItem ();
			}}

	public bool isReleasableCoin { get {
				return this.NeedCoin ();
			}}

		private SpriteRepresentation m_icon;

		public SpriteRepresentation icon { get {
				// Built once from the image at first access; for a mining building this fixes the
				// icon to whatever depth image was current then.
				return m_icon ?? (m_icon = SpriteRepresentation.Building(image.lowerLeftName));
			}}
		
		public override IEnumerable<IValidatable> validatables {
			get {
				return passiveSkills.Cast<IValidatable>();
			}
		}
		
		public override void Validate ()
		{
			var validLayer = lastParam;
			for (int i = defaultParam.level; i <= validLayer.level; i++) {
				var param = Def<BuildingParameterDef>.GetAll().Where (x => x.building == this && x.level == i);
			}

			if (activeSkill != null) {
			}

			if (!passiveSkills.IsNullOrEmpty()) {
				foreach (var item in passiveSkills.OfType<PlantItemPassiveSkill>()) {
					var param = BuildingParameterDef.Get (this, item.level);
					var productItems = BuildingProductItemDef.Get(param);

				}
			}
			{
				var root = Application.dataPath;
				var path = Path.Combine (root, "./President/ExternalResources/BuildingIcon/");
			}
			{
				var root = Application.dataPath;
				var path = Path.Combine (root, "./President/ExternalResources/Sound/SE/");
			}
		}
		
		/// <summary>
		/// Splits names shaped as two chars, underscore, two chars, underscore, rest, one char and
		/// four final chars. Only when the second part starts with "pd" is the single char before
		/// the last four replaced by type. For example, "AB_pd_Farm10001" with type "3" becomes
		/// "AB_pd_Farm30001". A name that does not match yields empty groups and is returned
		/// unchanged.
		/// </summary>
		public string GetGenerateBuildingSpriteName(string type, bool rotation, bool isLower) {
			var name = image.GetName(rotation, isLower);
			Regex regexObj = new Regex(@"^(.{2})_(.{2})_(.*).{1}(.{4})$");
			if (!regexObj.Match(name).Groups[2].ToString().StartsWith("pd")) {
				return name;
			}
			return regexObj.Match(name).Groups[1]
				+ "_"
				+ regexObj.Match(name).Groups[2]
				+ "_"
				+ regexObj.Match(name).Groups[3]
				+ type
				+ regexObj.Match(name).Groups[4];
		}

		/// <summary>
		/// Buildings whose default parameter has a generate item get a level-specific sprite. Level
		/// 0 passes "1" as the replacement char to GetGenerateBuildingSpriteName, level 2 passes
		/// "3".
		/// </summary>
		private string GetNormalAssetName(bool rotation, int level, bool isLower) {
			//設置中か完成した時の画像の取得
			if (defaultParam.HasGenerateItem ()) {
				return GetGenerateBuildingSpriteName((level+1).ToString(), rotation, isLower);
			} else {
				return image.GetName (rotation, isLower);
			}

		}
		/// <summary>二種の画像から必要なものを返す</summary>
		public AssetLocation GetMaterialAsset(bool completed, bool rotation, int level, bool isLower, bool connectRoad = false)
		{
			AssetLocation ass = null;
			// Bit 0 is completed, bit 1 rotation, bit 2 connectRoad, and level starts at bit 3.
			// For example, completed, no rotation, connectRoad and level 2 give 1+0+4+16 = 21.
			// isLower is not in the key, so the first result cached for a key is returned for
			// either isLower value.
			var row =  ((completed ? 1 : 0) + (rotation ? 2 : 0) + (connectRoad ? 4 : 0) + (level << 3));

			if (!m_materialAssets.TryGetValue (row, out ass)) {
				m_materialAssets [row] = ass = _GetMaterialAsset(completed, rotation, level, isLower, connectRoad);
			}
			return ass;
		}

		/// <summary>
		/// Branch order decides the asset: rail is tested before road, so a rail building whose
		/// type is also road gets the rail material. Only non-road buildings reach the completed
		/// test.
		/// </summary>
		AssetLocation _GetMaterialAsset(bool completed, bool rotation, int level, bool isLower, bool connectRoad)
		{
			if (isRail) {
				// 1700 側のロジックを使ってはいけない
				// 配置中の線路の prefab はこちらで使うため
				var suffix = connectRoad ? "CR" : string.Empty;
				return AssetLocation.MaterialBundle ("BuildingMaterial", this.image.GetRoadMaterialName (isLower, suffix));
			} else if (isRoad || isBridge) {
				return AssetLocation.MaterialBundle ("BuildingMaterial", this.image.GetRoadMaterialName (isLower));
			} else if (isWaterway) {
				return AssetLocation.MaterialBundle ("BuildingMaterial", "CB_rv_AllSet_B_01_001");
			} else if (!completed) {
				var shape = GetTemporary ().GetRawShape ();
				// Unfinished buildings share a construction image chosen by footprint, keyed as
				// x*10+y, so a 2 by 3 shape uses key 23.
				return AssetLocation.MaterialBundle ("BuildingMaterial", Singleton<ConstantBuildingImages>.Instance.GetStill ((int)(shape.x * 10 + shape.y)).GetName (rotation, isLower));
			} else {
				return AssetLocation.MaterialBundle ("BuildingMaterial", GetNormalAssetName (rotation, level, isLower));
			}
		}

		string RoadAssetName (int connectivity, bool isLower, string suffix="")
		{
			return this.image.GetRoadName (connectivity, isLower, suffix);
		}

		string WaterwayAssetName (int connectivity, bool isLower)
		{
			return Singleton<ConstantBuildingImages>.Instance.GetWaterway (connectivity).GetName (false, isLower);
		}

		string BrokenAssetName (Vector2 shape, bool rotate, bool isLower)
		{
			return Singleton<ConstantBuildingImages>.Instance.GetBroken (new int[] { (int)shape.x, (int)shape.y }).GetName (rotate, isLower);
		}

		public SpriteRepresentation GetBrokenIcon ()
		{
			var shape = GetTemporary ().GetRawShape ();
			return SpriteRepresentation.Building (Singleton<ConstantBuildingImages>.Instance.GetBroken (new int[] { (int)shape.x, (int)shape.y }).lowerLeftName);
		}
		
		public AssetLocation GetBaseAsset (bool completed, bool rotation, int level, bool isLower, int roadConnectivity = 0, int railConnectivity = 0, int waterwayConnectivity = 0)
		{
			AssetLocation ass = null;
			// Bits 0 and 1 hold completed and rotation. Road, rail and waterway connectivity take
			// four bits each, at shifts 2, 6 and 10, so each must stay within 0 to 15, and level
			// starts at bit 14. For example, completed with road 5 and rail 1 gives 1 + 20 + 64 =
			// 85.
			var row = ((completed ? 1 : 0) + (rotation ? 2 : 0) + (roadConnectivity << 2) + (railConnectivity << 6) + (waterwayConnectivity << 10) + (level << 14));
			if (!m_baseAssets.TryGetValue (row, out ass)) {
				m_baseAssets [row] = ass = _GetBaseAsset (completed, rotation, level, isLower, roadConnectivity, railConnectivity, waterwayConnectivity);
			}
			return ass;
		}

		AssetLocation _GetBaseAsset (bool completed, bool rotation, int level, bool isLower, int roadConnectivity, int railConnectivity, int waterwayConnectivity) {
			if (isRail) {
				var suffix = roadConnectivity <= 0 ? string.Empty : "CR";
				// A rail piece that touches a road at all uses the "CR" variant of its
				// rail-connectivity asset.
				return AssetLocation.PrefabBundle ("BuildingBase", RoadAssetName (railConnectivity, isLower, suffix));
			} else if (isRoad || isBridge) {
				return AssetLocation.PrefabBundle ("BuildingBase", RoadAssetName (roadConnectivity, isLower));
			} else if (isWaterway) {
				return AssetLocation.PrefabBundle ("BuildingBase", WaterwayAssetName (waterwayConnectivity, isLower));
			} else if(!completed) {					
				var shape = GetTemporary().GetRawShape();
				return AssetLocation.PrefabBundle ("BuildingBase", Singleton<ConstantBuildingImages>.Instance.GetStill ((int)(shape.x * 10 + shape.y)).GetName (rotation, isLower));
			} else {
				return AssetLocation.PrefabBundle ("BuildingBase", GetNormalAssetName(rotation, level, isLower));
			}
		}
		
		public AssetLocation GetBrokenMaterialAsset (bool rotation, bool isLower)
		{
			return AssetLocation.PrefabBundle ("BuildingMaterial", BrokenAssetName (GetTemporary ().GetRawShape (), rotation, isLower));
		}
		
		public AssetLocation GetBrokenBaseAsset (bool rotation, bool isLower)
		{
			return AssetLocation.PrefabBundle ("BuildingBase", BrokenAssetName (GetTemporary ().GetRawShape (), rotation, isLower));
		}
		
		/// <summary>
		/// Buildings with a generate item need their completed assets for levels 0 to 4. Other
		/// buildings enumerate connectivity values 0 to 15, passed as road and waterway
		/// connectivity for non-rail buildings, with rail fixed at 1, or 0 for rail buildings.
		/// </summary>
		public IEnumerable<STuple<AssetLocation, AssetLocation>> GetRequiredAssets (bool rotation, bool isLower)
		{
			// generateItemを持っているか否か
			if (defaultParam.HasGenerateItem ()) {
				for (int i = 0; i < 5; i++) {
					yield return STuple.Create (GetBaseAsset (true, rotation, i, isLower), GetMaterialAsset (true, rotation, i, isLower, false));	
				}
			} else {
				for (int i = 0; i < 16; i++) {
					yield return STuple.Create (GetBaseAsset (true, rotation, 0, isLower, isRail ? 0 : i, isRail ? 0 : 1, i), GetMaterialAsset (true, rotation, 0, isLower, false));
				}
			}



		}

		public IEnumerable<STuple<AssetLocation, AssetLocation>> allAssets {
			get {
				// The first pass asks for rotated assets (i == 0) and the second for unrotated
				// ones, both at the global BuildingModel.isLower setting.
				for (int i = 0; i < 2; ++i) {
					foreach (var desc in GetRequiredAssets(i == 0, BuildingModel.isLower))
						yield return desc;
				}
			}
		}
		
		public BuildingParameterDef defaultParam { get {
			return BuildingParameterDef.GetDefault(this); }}
		
		public BuildingParameterDef lastParam { get {
			return BuildingParameterDef.GetLast(this); }}		
		
		public BuildingParameterDef levelParam (int level)
		{
			return BuildingParameterDef.Get (this, level);
		}

		public bool hasBuyableLimit {
			get {
				return Session.current.user.HasBuyableLimit (this, Session.current, null);
			}
		}
		

		public int buyableLimit {
			get {
				return LevelBuildingGroupDef.GetBuyableNum (this, Session.current.user.level);
			}
		}
		
		/// <summary>
		/// Without a buyable limit the count is reported as 1; otherwise it is the user's remaining
		/// allowance from the session.
		/// </summary>
		public int buyableCount {			
			get {
				if (hasBuyableLimit) {					
					return Session.current.user.GetBuyableNum (this, Session.current, null);
				}
				return 1;
			}
		}
		
		public bool IsRescuableHappening (HappeningType type)
		{
			// Only a happening active skill can rescue, and only for its own happening type; this
			// uses the activeSkill getter, so a default param override counts.
			if (activeSkill is HappeningBuildingActiveSkill) {
				var happeningSkill = activeSkill as HappeningBuildingActiveSkill;
				return happeningSkill.skillParam.happeningType == type;
			}
			return false;
		}

	/// <summary>
	/// Replacing the dictionaries makes the next GetMaterialAsset or GetBaseAsset call rebuild its
	/// location; the icon and the cached rail and station flags are left as they are.
	/// </summary>
	public void PurgeLocationCache() {
			this.m_materialAssets = new Dictionary<int, AssetLocation> ();
			this.m_baseAssets = new Dictionary<int, AssetLocation> ();
		}
	}
}
