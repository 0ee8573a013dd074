/*
 * Models the gacha data read from responses. GachaListModel holds the list of GachaModel entries,
 * and each of them holds sets of GachaItemModel, ad images and optional bonus display data.
 * Numeric fields use XorInt and are read through int properties, and text fields use
 * TranslateModel read as strings. GachaModel derives its price, icon and flattened item list from
 * these fields and defines equality over the fields used for comparison.
 */
using President.Models.Defs;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// ガチャ建設用モデル
    /// </summary>
    public class GachaBuildingModel
    {
        /// <summary>
        /// May be null when the response omits it.
        /// </summary>
        [Optional]
        [SerializableField("building")]
        protected BuildingModel m_building;

        public GachaBuildingModel() { }
        public BuildingModel Building { get { return m_building; } }
    }

    /// <summary>
    /// ガチャ一覧用モデル
    /// </summary>
    public class GachaListModel
    {
        /// <summary>
        /// Read from the "gachaMasterList" key.
        /// </summary>
        [SerializableField("gachaMasterList")]
        protected List<GachaModel> m_gachas;

        public GachaListModel() { }
        public List<GachaModel> gachas { get { return m_gachas; } }
    }

    /// <summary>
    /// ガチャモデル
    /// </summary>
    public class GachaModel : IEquatable<GachaModel>
    {
        /// <summary>
        /// Stored as XorInt and converted to and from int by the property.
        /// </summary>
        [SerializableField("id", "ガチャのID")]
        protected XorInt m_id; public int id { get { return m_id; } set { m_id = value; } }

        [TemporaryOptional]
        [SerializableField("storeCategoryGroupId", "表示カテゴリ")]
        protected XorInt m_categoryGroupId = 13;
        public int categoryGroupId { get { return m_categoryGroupId; } }

        [SerializableField("name", "名前")]
        protected TranslateModel m_gachaName; public string gachaName { get { return m_gachaName; } }

        [SerializableField("description", "説明")]
        protected TranslateModel m_description; public string description { get { return m_description; } }

        [SerializableField("needGold", "ガチャに必要なゴールド")]
        protected XorInt m_needGold; public int needGold { get { return m_needGold; } }

        [SerializableField("needItem", "ガチャに必要なアイテム")]
        [Optional]
        protected ItemModel m_needItem; public ItemModel needItem { get { return m_needItem; } }

        [SerializableField("num", "ガチャで得られる建物数：ｎ連ガチャ")]
        protected XorInt m_num; public int num { get { return m_num; } }

        [SerializableField("execButtonImg", "バナー用画像")]
        protected TranslateModel m_buttonImg; public string buttonImg { get { return m_buttonImg; } }

        [SerializableField("bannerImg", "バナー用画像")]
        protected TranslateModel m_bannerImg; public string bannerImg { get { return m_bannerImg; } }

        [SerializableField("startDateTime", "開始日時")]
        protected DateTime m_startDateTime; public DateTime startDateTime { get { return m_startDateTime; } }

        [SerializableField("endDateTime", "終了日時")]
        protected DateTime m_endDateTime; public DateTime endDateTime { get { return m_endDateTime; } }

        [SerializableField("gachaItems", "中身")]
        [TemporaryOptional, Obsolete]
        protected List<GachaItemModel> m_gachaItems;
        /// <summary>
        /// Built on each access from gachaSets and never from the obsolete m_gachaItems field; if
        /// gachaSets is null, SelectMany throws ArgumentNullException.
        /// </summary>
        public IEnumerable<GachaItemModel> gachaItems { get { return gachaSets.SelectMany(set => set.items); } }

        [TemporaryOptional]
        [SerializableField("gachaItemSets", "ガチャセット")]
        protected List<GachaItemSetModel> m_gachaSets; public List<GachaItemSetModel> gachaSets { get { return this.m_gachaSets; } }

        [SerializableField("gachaAds", "ドラムに貼り付ける画像")]
        protected List<GachaAdModel> m_gachaAds; public List<GachaAdModel> gachaAds { get { return this.m_gachaAds; } }

        [Optional]
        [SerializableField("gachaBonus")]
        protected GachaItemModel m_bonus; public GachaItemModel bonus { get { return m_bonus; } }

        [Optional]
        [SerializableField("gachaBonusPos")]
        protected Vector2 m_bonusPos = Vector2.zero; public Vector3 bonusPos { get { return this.m_bonusPos; } }

        [Optional]
        [SerializableField("gachaBonusScale")]
        protected Vector2 m_bonusScale = Vector2.one;
        /// <summary>
        /// z is fixed at 1 so that a 2D scale leaves depth unchanged; the default gives (1, 1, 1).
        /// </summary>
        public Vector3 bonusScale { get { return new Vector3(this.m_bonusScale.x, this.m_bonusScale.y, 1); } }

        /// <summary>
        /// Creates a new PriceModel on each call from needGold, plus a one-item list holding
        /// needItem when it exists and null otherwise; both long amounts are zero.
        /// </summary>
        public PriceModel price { get { return new PriceModel(0L, this.needGold, 0L, this.needItem != null ? new List<ItemModel>() { this.needItem } : null); } }

        /// <summary>
        /// Any non-null needItem makes this an item gacha, even when its count is 0.
        /// </summary>
        public bool isItemGacha { get { return this.needItem != null; } }
        /// <summary>
        /// The item icon is used only when an item with a positive count is required; otherwise,
        /// including a count of 0, the fixed cash UI sprite is returned.
        /// </summary>
        public SpriteRepresentation icon
        {
            get
            {
                if (this.needItem != null && this.needItem.count > 0)
                    return this.needItem.item.icon;
                else
                    return SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001");
            }
        }

        /// <summary>
        /// Compares id, needGold, needItem through Same, buttonImg and the number of sets, then the
        /// set ids by position. Two null needItems count as equal, and exactly one null makes the
        /// result false. A null other throws on other.id.
        /// </summary>
        public bool Equals(GachaModel other)
        {
            if (this.id != other.id || this.needGold != other.needGold ||
                ((this.needItem != null || other.needItem != null) && (this.needItem == null || !this.needItem.Same(other.needItem))) ||
                this.buttonImg != other.buttonImg || this.gachaSets.Count != other.gachaSets.Count)
                return false;
            // Set order matters: ids [1, 2] and [2, 1] differ at index 0, so the models are
            // unequal.
            if (gachaSets.Where((t, i) => (t.id != other.gachaSets[i].id)).Any())
                return false;
            return true;
        }
    }

    /// <summary>
    /// ガチャセットモデル
    /// </summary>
    public class GachaItemSetModel
    {
        /// <summary>
        /// One set inside a gacha; its text fields are TranslateModel and are read as strings.
        /// </summary>
        [SerializableField("name")]
        protected TranslateModel m_name;
        [SerializableField("id")]
        protected int m_id;
        [SerializableField("fileName")]
        protected TranslateModel m_fileName;
        [SerializableField("description")]
        protected TranslateModel m_description;
        [SerializableField("items")]
        protected List<GachaItemModel> m_items;
        [SerializableField("startAt", "開始日時")]
        protected System.DateTime m_startDateTime;
        [SerializableField("endAt", "終了日時")]
        protected System.DateTime m_endDateTime;
        [Optional]
        [SerializableField("descriptionPos")]
        protected Vector2 m_descriptionPos = Vector2.zero;
        [Optional]
        [SerializableField("descriptionScale")]
        protected Vector2 m_descriptionScale = Vector2.one;

        public string name { get { return m_name; } }
        public int id { get { return m_id; } }
        public string filename { get { return m_fileName; } }
        public string description { get { return m_description; } }
        /// <summary>
        /// Widened to Vector3 with z set to 0.
        /// </summary>
        public Vector3 descriptionPos { get { return this.m_descriptionPos; } }
        /// <summary>
        /// z is set to 1f, so the default scale is (1, 1, 1).
        /// </summary>
        public Vector3 descriptionScale { get { return new Vector3(this.m_descriptionScale.x, this.m_descriptionScale.y, 1f); } }
        public List<GachaItemModel> items { get { return m_items; } }
        public System.DateTime startDateTime { get { return m_startDateTime; } }
        public System.DateTime endDateTime { get { return m_endDateTime; } }
    }

    /// <summary>
    /// ガチャ中身モデル
    /// </summary>
    public class GachaItemModel
    {
        /// <summary>
        /// One entry inside a gacha set: building, count per set, rarity and display layout.
        /// </summary>
        [SerializableField("gachaId", "ガチャID")]
        protected XorInt m_gachaId;
        [SerializableField("buildingId", "建物ID")]
        protected XorInt m_buildingId;
        [SerializableField("count", "１セット数")]
        protected XorInt m_count;
        [SerializableField("rarityType", "レアリティ")]
        protected XorInt m_rarityType;
        /// <summary>
        /// Used for the right-side display order.
        /// </summary>
        [TemporaryOptional]
        [SerializableField("featuredOrder", "右側表示に使用する順番")]
        protected XorInt m_featuredOrder;

        [Optional]
        [SerializableField("position")]
        protected Vector2 m_position = Vector2.zero;

        [Optional]
        [SerializableField("scale")]
        protected Vector2 m_scale = Vector2.one;

        /// <summary>
        /// Defaults to true, so the building image is shown unless the response turns it off.
        /// </summary>
        [Optional]
        [SerializableField("showBuildingImage")]
        protected bool m_showBuildingImage = true;

        public int gachaId { get { return m_gachaId; } }
        public int buildingId { get { return m_buildingId; } }
        /// <summary>
        /// Looks up the definition through Def&lt;BuildingDef&gt;.Get on each access; nothing is
        /// cached here.
        /// </summary>
        public BuildingDef building { get { return Def<BuildingDef>.Get(m_buildingId);} }
        public int count { get { return m_count; } }
        public int rarityType { get { return m_rarityType; } }
        public int featuredOrder { get { return m_featuredOrder; } }
        public Vector3 position { get { return this.m_position; } }
        public Vector3 scale { get { return new Vector3(this.m_scale.x, this.m_scale.y, 1); } }
        public bool showBuildingImage { get { return this.m_showBuildingImage; } }
    }

    /// <summary>
    /// Links a gacha id to the file name of the ad image placed on its drum.
    /// </summary>
    public class GachaAdModel
    {
        [SerializableField("gachaId", "ガチャID")]
        protected XorInt m_gachaId; public int gachaId { get { return m_gachaId; } }
        [SerializableField("adFileName", "バナー用画像")]
        protected TranslateModel m_adFileName; public string adFileName { get { return m_adFileName; } }
    }
}
