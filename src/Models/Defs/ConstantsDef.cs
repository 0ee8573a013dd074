/*
 * Holds the game's global tuning constants as one data-defined record and fills it from a
 * serialized dictionary. Most values sit in a field tagged with SerializableField, are exposed
 * through a read-only property, and have a matching static DicKey holding the same key string.
 * Deserialize walks those keys in a fixed order, moving onto each node, converting it and moving
 * back. Keys read with Push must be present, while keys read with TryPush leave the field at its
 * initializer when absent. After loading, OnDeserialize derives a lookup set from one list, and
 * Instance hands callers the record SafeGet(1) returns or a bare fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using President.Models.Future;

namespace President.Models.Defs {

/// <summary>
/// Derives from Def&lt;ConstantsDef&gt; and implements IStaticSerializable for the field-by-field
/// Deserialize below and IDeserializationHandler for the post-load OnDeserialize hook; both
/// interface methods are implemented explicitly, so they are reachable only through those interface
/// types.
/// </summary>
[StaticSerializable]
  public class ConstantsDef : Def<ConstantsDef>, IStaticSerializable, IDeserializationHandler {
    
    
    /// <summary>
    /// Pairs a support threshold with an effect coefficient; the ConstantsDef.Deserialize below has
    /// no keys for these two fields, so nothing in this file fills them.
    /// </summary>
    public class Rank {
      /// <summary>ランクが変動する支持率閾値</summary>
      [SerializableField("threshold", "ランクが変動する支持率閾値")]
      protected XorFloat m_threshold;
  
      /// <summary>効果係数</summary>
      [SerializableField("effect", "効果係数")]
      protected XorFloat m_effect;
      
      /// <summary>
      /// Returning an XorFloat field as float relies on an implicit conversion; every float
      /// property in this file reads an XorFloat field the same way.
      /// </summary>
      public float threshold { get { return m_threshold; } }
      /// <summary>
      /// Unwrapped the same way, with no range check, so a zero or negative coefficient in data
      /// passes through unchanged.
      /// </summary>
      public float effect { get { return m_effect; } }
    }
    
    /// <summary>ショップのピックアプカテゴリで使用するスプライト名</summary>
    [SerializableField("pickupCategorySpriteName", "ショップのピックアプカテゴリで使用するスプライト名")]
    TranslateModel m_pickupCategorySpriteName;
    /// <summary>
    /// Calls SpriteRepresentation.Building with the translated sprite name on every read; the
    /// result is not kept in a field, so each access asks the factory again.
    /// </summary>
    public SpriteRepresentation pickupCategoryIcon { get { return SpriteRepresentation.Building(m_pickupCategorySpriteName); } }

    /// <summary>
    /// The four peopleSpeed values form two min/max pairs, one counted in people and one in time;
    /// all four are required keys that Deserialize reads with Push, so a record missing any of them
    /// can't rely on a default.
    /// </summary>
    [SerializableField("peopleSpeedMinPeople")] XorFloat m_peopleSpeedMinPeople;
    public float peopleSpeedMinPeople { get { return m_peopleSpeedMinPeople; } }
    [SerializableField("peopleSpeedMaxPeople")] XorFloat m_peopleSpeedMaxPeople;
    public float peopleSpeedMaxPeople { get { return m_peopleSpeedMaxPeople; } }
    [SerializableField("peopleSpeedMinTime")] XorFloat m_peopleSpeedMinTime;
    public float peopleSpeedMinTime { get { return m_peopleSpeedMinTime; } }
    [SerializableField("peopleSpeedMaxTime")] XorFloat m_peopleSpeedMaxTime;
    public float peopleSpeedMaxTime { get { return m_peopleSpeedMaxTime; } }
    /// <summary>
    /// Required like the peopleSpeed values; the getter returns the stored offset as is, with no
    /// clamping.
    /// </summary>
    [SerializableField("supportBias", "支持率の計算に用いる下駄")] XorFloat m_supportBias;
    public float supportBias { get { return m_supportBias; } }
    /// <summary>
    /// A bare float with no unit attached here, unlike happeningDuration further down, which is
    /// held as a ScalableTimeSpan.
    /// </summary>
    [SerializableField("troubleInterval", "ハプニングの起こるインターバル")] XorFloat m_troubleInterval;
    public float troubleInterval { get { return m_troubleInterval; } }

    /// <summary>ゴールドでコインを買うレート(課金実装したらそちらのテーブル参照する)</summary>
    [SerializableField("coinToGoldRate", "ゴールドでコインを買うレート(課金実装したらそちらのテーブル参照する)")] double m_coinToGoldRate;
    /// <summary>
    /// Kept as a plain double rather than a wrapped type; Deserialize copies it straight from the
    /// node's doubleValue.
    /// </summary>
    public double coinToGoldRate { get { return m_coinToGoldRate; } }
    
    /// <summary>病気感染拡大の建物数上限</summary>
    [SerializableField("diseaseMaxCount", "病気感染拡大の建物数上限")] XorInt m_diseaseMaxCount;
    /// <summary>
    /// Returning an XorInt field as int likewise depends on an implicit conversion, as in every
    /// getter backed by XorInt.
    /// </summary>
    public int diseaseMaxCount { get { return m_diseaseMaxCount; } }

    /// <summary>(ACV2以前)河による水力の上昇係数</summary>
    [OptionalAttribute]
    [Obsolete][SerializableField("riverMultiplier", "(ACV2以前)河による水力の上昇係数")] XorInt m__riverMultiplier = 2;
    
    /// <summary>河による水力の上昇係数</summary>
    [OptionalAttribute]
    [SerializableField("riverRate", "河による水力の上昇係数")] XorFloat m_riverMultiplier = 1.2f;
    /// <summary>
    /// Reads m_riverMultiplier, which Deserialize fills from the "riverRate" key and which defaults
    /// to 1.2 when that key is absent. The "riverMultiplier" key instead goes to the obsolete
    /// integer field m__riverMultiplier, which has no getter, so a record that only sets
    /// "riverMultiplier" = 3 still yields 1.2 here.
    /// </summary>
    public float riverMultiplier { get { return m_riverMultiplier; } }

    /// <summary>水路と河のつなぎ目を隠す建物のid</summary>
    [SerializableField("waterwayDecorator", "水路と河のつなぎ目を隠す建物のid")] Def<BuildingDef>.Ref m_waterwayDecorator;
    /// <summary>
    /// Resolves the stored reference with .Value on each read; Deserialize stores null instead of a
    /// reference when the data node is null.
    /// </summary>
    public BuildingDef waterwayDecorator { get { return m_waterwayDecorator.Value; } }

    /// <summary>フレンドのお手伝いで増加するコインの％</summary>
    [SerializableField("friendAssistBoostCoinRate", "フレンドのお手伝いで増加するコインの％")] XorInt m_friendAssistBoostCoinRate;
    /// <summary>
    /// An integer percentage, so fractional percentages can't be expressed in data.
    /// </summary>
    public int friendAssistBoostCoinRate { get { return m_friendAssistBoostCoinRate; } }

    /// <summary>アイテム1種類につき所持できる上限数</summary>
    [SerializableField("maxItemCount", "アイテム1種類につき所持できる上限数")]
    protected XorInt m_maxItemCount;
    /// <summary>
    /// Required cap returned as stored; nothing here checks that it is positive.
    /// </summary>
    public int maxItemCount { get { return m_maxItemCount; } }

    /// <summary>ハプニングが起こり始めるLevelId</summary>
    [SerializableField("happeningTriggerLevelId", "ハプニングが起こり始めるLevelId")]
    protected Def<LevelDef>.Ref m_happeningTriggerLevel;
    /// <summary>
    /// The data key is "happeningTriggerLevelId" while the field drops the Id suffix; the LevelDef
    /// is resolved through the reference's Value on each access.
    /// </summary>
    public LevelDef happeningTriggerLevel { get { return m_happeningTriggerLevel.Value; } }


    /// <summary>元素アイテム</summary>
    [SerializableField("atomicItems", "元素アイテム")]
    protected List<Def<ItemDef>.Ref> m_atomicItems;
    /// <summary>
    /// Converts the stored references through the Values extension and copies the result with
    /// ToList, so each read gives a new list and callers can't change m_atomicItems through it.
    /// </summary>
    public List<ItemDef> atomicItems { get { return m_atomicItems.Values<ItemDef>().ToList(); } }


    /// <summary>リソース供給距離係数</summary>
    [SerializableField("resourceDistanceCoefficient", "リソース供給距離係数")]
    protected XorFloat m_resourceDistanceCoefficient;
    /// <summary>
    /// Required float, returned without scaling.
    /// </summary>
    public float resourceDistanceCoefficient { get { return m_resourceDistanceCoefficient; } }
    
    /// <summary>
    /// Two required int priorities, one for the land store and one for the building store; this
    /// class neither orders nor compares them.
    /// </summary>
    [SerializableField("priorityStoreLand")]
    protected XorInt m_priorityStoreLand;
    public int priorityStoreLand { get { return m_priorityStoreLand; } }
    [SerializableField("priorityStoreBuilding")]
    protected XorInt m_priorityStoreBuilding;
    public int priorityStoreBuilding { get { return m_priorityStoreBuilding; } }
  
    /// <summary>
    /// Required reference to a StoreCategoryGroupDef, resolved with .Value on each read.
    /// </summary>
    [SerializableField("storeCategoryGroupNew")]
    protected Def<StoreCategoryGroupDef>.Ref m_storeCategoryGroupNew;
    public StoreCategoryGroupDef storeCategoryGroupNew { get { return m_storeCategoryGroupNew.Value; } }


    /// <summary>エネルギー不足建物に大しての買収成功上昇率</summary>
    [SerializableField("buyoutEffectRate", "エネルギー不足建物に大しての買収成功上昇率")]
    protected XorFloat m_buyoutEffectRate;
    /// <summary>
    /// Of the four buyout values, two are success-rate bonuses (effect, left) and two are price
    /// multipliers (insufficient, broken); only the broken-price multiplier is optional, and the
    /// other three are read with Push.
    /// </summary>
    public float buyoutEffectRate { get { return m_buyoutEffectRate; } }
    /// <summary>放置建物にたいしての買収成功上昇率</summary>
    [SerializableField("buyoutLeftRate", "放置建物にたいしての買収成功上昇率")]
    protected XorFloat m_buyoutLeftRate;
    public float buyoutLeftRate { get { return m_buyoutLeftRate; } }
    /// <summary>エネルギー不足の建物の基本買収価格に掛ける倍率</summary>
    [SerializableField("buyoutInsufficientCoinRate", "エネルギー不足の建物の基本買収価格に掛ける倍率")]
    protected XorFloat m_buyoutInsufficientCoinRate;
    public float buyoutInsufficientCoinRate { get { return m_buyoutInsufficientCoinRate; } }
    /// <summary>アタッカーに破壊された建物の基本買収価格に掛ける倍率</summary>
    [OptionalAttribute]
    [SerializableField("buyoutBrokenCoinRate", "アタッカーに破壊された建物の基本買収価格に掛ける倍率")]
    protected XorFloat m_buyoutBrokenCoinRate = (XorFloat)0.25f;
    /// <summary>
    /// Falls back to 0.25 when the key is missing; its initializer casts explicitly to XorFloat,
    /// while other XorFloat fields take a bare literal through the implicit conversion, and both
    /// forms give the same field type.
    /// </summary>
    public float buyoutBrokenCoinRate { get { return m_buyoutBrokenCoinRate; } }


    /// <summary>ユーザーのデフォルトカラー</summary>
    [SerializableField("defaultColor", "ユーザーのデフォルトカラー")]
    protected ColorModel m_defaultColor;
    /// <summary>
    /// Read through ObjSerializer.DeserializeIObjSerializable as a ColorModel and returned without
    /// conversion.
    /// </summary>
    public ColorModel defaultColor { get { return m_defaultColor; } }
    
    /// <summary>シングルでしか表示しないカテゴリ</summary>
    [SerializableField("singleOnlyCategoryGroupIds", "シングルでしか表示しないカテゴリ")]
    protected List<int> m_singleOnlyCategoryGroupIds;
    /// <summary>
    /// Returns the stored list itself rather than a copy, so a caller that edits it changes the
    /// shared constants; a null node in data leaves it null.
    /// </summary>
    public List<int> singleOnlyCategoryGroupIds { get { return m_singleOnlyCategoryGroupIds; } }

    /// <summary>新着紹介のカテゴリ</summary>
    [SerializableField("newlistCategoryGroupId", "新着紹介のカテゴリ")]
    protected XorInt m_newlistCategoryGroupId;
    /// <summary>
    /// Required int id read with Push; gachaCategoryGroupId below follows the same pattern.
    /// </summary>
    public int newlistCategoryGroupId { get { return m_newlistCategoryGroupId; } }
    /// <summary>ガチャのカテゴリ</summary>
    [SerializableField("gachaCategoryGroupId", "ガチャのカテゴリ")]
    protected XorInt m_gachaCategoryGroupId;
    public int gachaCategoryGroupId { get { return m_gachaCategoryGroupId; } }
    /// <summary>
    /// Marked Obsolete and TemporaryOptional; Deserialize reads it with TryPush, so a record
    /// without "eventCategoryGroupId" leaves the field at its default value.
    /// </summary>
    [Obsolete]
    [TemporaryOptional]
    [SerializableField("eventCategoryGroupId", "イベントのカテゴリ")] protected XorInt m_eventCategoryGroupId;
    [Obsolete]
    public int eventCategoryGroupId { get { return m_eventCategoryGroupId; } }
    
    /// <summary> バッチ表示にカウントしないカテゴリグループ </summary>
    [SerializableField("ignoreBadgeCategoryGroupId", "バッチに表示にする数に加算しないカテゴリ")]
    protected List<int> m_ignoreBadgeCategoryGroupId;
    /// <summary>
    /// Kept as a list for the data format; membership tests can use ignoreBadgeCategoryGroupIdSet,
    /// which OnDeserialize builds from this list.
    /// </summary>
    public List<int> ignoreBadgeCategoryGroupId { get { return m_ignoreBadgeCategoryGroupId; } }
    
    /// <summary>
    /// Stays null until OnDeserialize runs; the private setter means only this class assigns it.
    /// The set is built once, so later edits to the list returned by ignoreBadgeCategoryGroupId are
    /// not reflected here.
    /// </summary>
    public HashSet<int> ignoreBadgeCategoryGroupIdSet { get; private set; }

    /// <summary>
    /// Required float time unit returned as stored.
    /// </summary>
    [SerializableField("balanceBusinessTimeBase", "商業施設のバランス値計算用の時間単位")]
    protected XorFloat m_balanceBusinessTimeBase;
    public float balanceBusinessTimeBase { get { return m_balanceBusinessTimeBase; } }
    /// <summary>
    /// Unlike troubleInterval, this interval is a ScalableTimeSpan object, read through
    /// DeserializeIObjSerializable rather than as a bare number.
    /// </summary>
    [SerializableField("happeningDuration", "ハプニングの発生抽選間隔")]
    protected ScalableTimeSpan m_happeningDuration;
    public ScalableTimeSpan happeningDuration { get { return m_happeningDuration; } }

    /// <summary>
    /// Required integer step, returned as stored; a zero value is not rejected here.
    /// </summary>
    [SerializableField("updatePeopleUnit", "人口更新の単位")]
    protected XorInt m_updatePeopleUnit;
    public int updatePeopleUnit { get { return m_updatePeopleUnit; } }

    /// <summary>
    /// Required int; no unit is attached to it in this class.
    /// </summary>
    [SerializableField("wsPingFrequency", "websocketのping感覚")]
    protected XorInt m_wsPingFrequency;
    public int wsPingFrequency { get { return m_wsPingFrequency; } }
    
    /// <summary>
    /// Required TimeSpan with no initializer, unlike the optional TimeSpans further down, which
    /// start from TimeSpan.FromSeconds or FromMinutes defaults.
    /// </summary>
    [SerializableField("rescueInterval", "レスキュー間隔")]
    protected TimeSpan m_rescueInterval;
    public TimeSpan rescueInterval { get { return m_rescueInterval; } }
    
    /// <summary>
    /// Required int read with Push.
    /// </summary>
    [SerializableField("friendSupportDamage", "ランブルパニック救援のダメージ量")]
    protected XorInt m_friendSupportDamage;
    public int friendSupportDamage { get { return m_friendSupportDamage; } }
    
    /// <summary>土地拡張ショップでのカテゴリ</summary>
    [TemporaryOptional]
    [SerializableField("landCategory", "土地拡張のストアでのカテゴリ")]
    protected Def<StoreCategoryDef>.Ref m_landCategory = new Def<StoreCategoryDef>.Ref(13);

    /// <summary>土地拡張ショップ名</summary>
    [SerializableField("storeLandName", "土地拡張ショップ名")]
    protected TranslateModel m_storeLandName;
    /// <summary>
    /// Returning a TranslateModel field as string needs an implicit conversion from TranslateModel;
    /// the three completion-title getters below depend on the same conversion.
    /// </summary>
    public string storeLandName { get{ return m_storeLandName; } }

    /// <summary>犯罪の解決タイトルアセットバンドル名</summary>
    [SerializableField("crimeCompleteTitle", "犯罪の解決タイトルアセットバンドル名")]
    protected TranslateModel m_crimeCompleteTitle;
    /// <summary>
    /// One of three parallel translated asset-bundle names (crime, fire, virus), all required and
    /// all read as TranslateModel.
    /// </summary>
    public string crimeCompleteTitle { get { return m_crimeCompleteTitle; } }
    /// <summary>火災の解決タイトルアセットバンドル名</summary>
    [SerializableField("fireCompleteTitle", "火災の解決タイトルアセットバンドル名")]
    protected TranslateModel m_fireCompleteTitle;
    public string fireCompleteTitle { get { return m_fireCompleteTitle; } }
    /// <summary>病気の解決タイトルアセットバンドル名</summary>
    [SerializableField("virusCompleteTitle", "病気の解決タイトルアセットバンドル名")]
    protected TranslateModel m_virusCompleteTitle;
    public string virusCompleteTitle { get { return m_virusCompleteTitle; } }
    
    /// <summary>上昇ベース</summary>
    [TemporaryOptional]
    [Obsolete][SerializableField("landBase", "上昇ベース")]
    protected XorInt m_landBase = 110;
    /// <summary>
    /// Obsolete; when "landBase" is absent the field keeps 110.
    /// </summary>
    public int landBase { get { return m_landBase; } }
    /// <summary>
    /// Builds a new StoreLandDef on every read from m_landCategory, which holds a reference to id
    /// 13 unless data sets "landCategory", and a LevelDef reference built from 1; an explicit null
    /// "landCategory" in data passes a null reference through.
    /// </summary>
    public StoreLandDef landDef { get { return new StoreLandDef(m_landCategory, new Def<LevelDef>.Ref(1), false); } }
    /// <summary>
    /// Built exactly like landDef except the third argument is true, so the two differ only in that
    /// flag.
    /// </summary>
    public StoreLandDef limitedLandDef { get { return new StoreLandDef(m_landCategory, new Def<LevelDef>.Ref(1), true); } }
    
    /// <summary>土地拡張の上昇係数</summary>
    [TemporaryOptional]
    [Obsolete][SerializableField("landPriceArg1", "土地拡張の上昇係数")]
    protected XorFloat m_landIncreaseRate = 0;
    /// <summary>
    /// Obsolete; the data key is "landPriceArg1" and the field keeps 0 when it is missing.
    /// </summary>
    public float landIncreaseRate { get { return m_landIncreaseRate; } }

    /// <summary>スキル等でコイン量を増やせる最大倍率</summary>
    [TemporaryOptional]
    [Obsolete][SerializableField("increaseCoinMaxRate", "スキル等でコイン量を増やせる最大倍率")]
    protected XorInt m_increaseCoinMaxRate;
    /// <summary>
    /// Obsolete and with no initializer, so it keeps its default unless "increaseCoinMaxRate" is
    /// present; increaseCoinMaxPer below is the percentage form.
    /// </summary>
    [Obsolete]
    public int increaseCoinMaxRate { get { return m_increaseCoinMaxRate; } }
    
    /// <summary>スキル等でコイン量を増やせる最大倍率%指定</summary>
    [TemporaryOptional]
    [SerializableField("increaseCoinMaxPer", "スキル等でコイン量を増やせる最大倍率%指定")]
    protected XorInt m_increaseCoinMaxPer = 1099;
    /// <summary>
    /// Keeps 1099 when "increaseCoinMaxPer" is absent from the data.
    /// </summary>
    public int increaseCoinMaxPer { get { return m_increaseCoinMaxPer; } }

    /// <summary>
    /// Has no SerializableField and no DicKey, so Deserialize never touches it and within this
    /// class it stays (25, 25).
    /// </summary>
    public Vector2 centerPos { get { return m_centerPos; } }
    protected Vector2 m_centerPos = new Vector2(25,25);
    
    /// <summary>カミングスーンの建物</summary>
    [TemporaryOptional]
    [SerializableField("commingSoonBuildingIds", "カミングスーンの建物")]
    protected List<int> m_commingSoonBuildingIds;
    /// <summary>
    /// Optional with no initializer, so a record without the key leaves the list null; callers have
    /// to handle null as well as empty.
    /// </summary>
    public List<int> commingSoonBuildingIds { get { return m_commingSoonBuildingIds; } }
  
    /// <summary>
    /// The int literal 10 becomes an XorFloat through implicit conversion, and that value stays
    /// when the key is missing.
    /// </summary>
    [SerializableField("eventPanelCancelSeconds", "イベントパネルがキャンセルされるまでの時間")]
    [TemporaryOptional]
    protected XorFloat m_eventPanelCancelSeconds = 10;
    public float eventPanelCancelSeconds { get { return m_eventPanelCancelSeconds; } }
    
    /// <summary>
    /// Required scene reference, resolved with .Value on each read.
    /// </summary>
    [SerializableField("happeningFailedLock", "火災燃え尽き失敗をロックする")]
    protected Def<SceneDef>.Ref m_happeningFailedLock;
    public SceneDef happeningFailedLock { get { return m_happeningFailedLock.Value; } }

    /// <summary>
    /// Defaults to 2 seconds, paired with inconsistentErrorDuration's 30, so with both defaults the
    /// reload grace ends 28 seconds before the error grace.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("inconsistentActionDuration", "シーケンスID違いのアクションを受信してから再読み込みを実行するまでの猶予")]
    protected TimeSpan m_inconsistentActionDuration = TimeSpan.FromSeconds(2);
    public TimeSpan inconsistentActionDuration { get { return m_inconsistentActionDuration; } }
    
    [OptionalAttribute]
    [SerializableField("inconsistentErrorDuration", "シーケンスID違いのアクションを受信してからエラー扱いするまでの猶予")]
    protected TimeSpan m_inconsistentErrorDuration = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Optional TimeSpan; only replaced when "inconsistentErrorDuration" is present.
    /// </summary>
    public TimeSpan inconsistentErrorDuration { get { return m_inconsistentErrorDuration; } }
    
    /// <summary>
    /// Defaults to 10 minutes; reversePauseDuration below covers the opposite direction, time going
    /// backwards, with a 5 second default.
    /// </summary>
    [TemporaryOptional]
    [SerializableField("maximumPauseDuration", "リジューム時にこれ以上時間が経過していたら再起動")]
    protected TimeSpan m_maximumPauseDuration = TimeSpan.FromMinutes(10);
    public TimeSpan maximumPauseDuration { get { return m_maximumPauseDuration; } }
    
    [TemporaryOptional]
    [SerializableField("reversePauseDuration", "リジューム時にこれ以上時間が巻き戻っていたら再起動")]
    protected TimeSpan m_reversePauseDuration = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Optional, 5 seconds when the key is absent.
    /// </summary>
    public TimeSpan reversePauseDuration { get { return m_reversePauseDuration; } }
    
    /// <summary>HTTPリクエストのタイムアウト時間</summary>
    [TemporaryOptional]
    [SerializableField("wwwTimeout","HTTPリクエストのタイムアウト時間")]
    protected TimeSpan m_wwwTimeout = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Optional, 30 seconds when "wwwTimeout" is absent.
    /// </summary>
    public TimeSpan wwwTimeout { get { return m_wwwTimeout; } }

    /// <summary>リソース供給で足りなかった場合、道路から外れていた場合に警告表示するタイプのリスト</summary>
    [TemporaryOptional]
    [SerializableField("resourceAlertTypes","リソース供給で足りなかった場合、道路から外れていた場合に警告表示するタイプのリスト")]
    protected List<Def<BuildingTypeDef>.Ref> m_resourceAlertTypes = new List<Def<BuildingTypeDef>.Ref>(){
      new Def<BuildingTypeDef>.Ref(3),
      new Def<BuildingTypeDef>.Ref(19)
    };
    /// <summary>
    /// Three data cases differ: with the key absent the two default references stay, with a null
    /// node the field becomes null, and with an empty list it becomes an empty list. The getter
    /// returns the stored list itself.
    /// </summary>
    public List<Def<BuildingTypeDef>.Ref> resourceAlertTypes { get { return m_resourceAlertTypes; } }

    [OptionalAttribute]
    [SerializableField("softSleepThreshold", "この時間以上入力がなければスリープに移行")]
    protected TimeSpan m_softSleepThreshold = TimeSpan.FromMinutes(60);
    /// <summary>
    /// Optional, 60 minutes by default.
    /// </summary>
    public TimeSpan softSleepThreshold { get { return m_softSleepThreshold; } }

    /// <summary>
    /// Supplying "deckTypeWeights" replaces the whole default list rather than merging into it, so
    /// data that lists only one type drops the other default entry.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("deckTypeWeights", "おすすめデッキ生成時の係数")]
    protected List<DeckTypeWeightEntry>m_deckTypeWeights = new List<DeckTypeWeightEntry>(){
      new DeckTypeWeightEntry{ type = new Def<BuildingTypeDef>.Ref(5), rate = 0.1f },
      new DeckTypeWeightEntry{ type = new Def<BuildingTypeDef>.Ref(4), rate = 2.0f },
    };
    public List<DeckTypeWeightEntry> deckTypeWeights { get { return m_deckTypeWeights; } }
    
    /// <summary>Hunt救援呼ぶMob</summary>
    [SerializableField("huntHelpMob", "Hunt救援呼ぶMob")]
    [OptionalAttribute]
    protected Def<MobDef>.Ref m_huntHelpMob;
    /// <summary>
    /// Returns null when the reference is null, which happens when the key is absent (no
    /// initializer) or its node is null; otherwise it resolves through SafeValue, unlike the .Value
    /// used by the required references.
    /// </summary>
    public MobDef huntHelpMob { get{ return m_huntHelpMob != null ? m_huntHelpMob.SafeValue : null; } }

    /// <summary>マルチ分解で獲得できなアイテム</summary>
    [OptionalAttribute]
    [SerializableField("disableMultiItems", "マルチ分解で獲得できなアイテム")]
    protected List<Def<ItemDef>.Ref> m_disableMultiItems;
    /// <summary>
    /// Returns a new empty list instead of null when the field is null, so callers can iterate
    /// without a null check; otherwise each stored reference is resolved with SafeValue into a new
    /// list.
    /// </summary>
    public List<ItemDef> disableMultiItems {
      get { return m_disableMultiItems != null ? m_disableMultiItems.Select(x => x.SafeValue).ToList() : Enumerable.Empty<ItemDef>().ToList(); }
    }
    
    /// <summary>チームマルチを抜ける時のメッセージ</summary>
    [OptionalAttribute]
    [SerializableField("teamMultiLeaveMessage", "チームマルチを抜ける時のメッセージ")]
    protected string m_teamMultiLeaveMessage = "{0}が退室しました";
    /// <summary>
    /// Optional string that keeps its built-in text, containing a {0} slot, unless the data
    /// supplies the key.
    /// </summary>
    public string teamMultiLeaveMessage { get { return m_teamMultiLeaveMessage; } }

    /// <summary>
    /// Plain ints rather than XorInt, defaulting to 40 and 100; nothing here enforces that the
    /// boost time stays at or below the maximum.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("innerAreaBoostTime")]
    protected int m_innerAreaBoostTime = 40;
    public int innerAreaBoostTime { get { return m_innerAreaBoostTime; } }
    [OptionalAttribute]
    [SerializableField("innerAreaMaxBoostTime")]
    protected int m_innerAreaMaxBoostTime = 100;
    public int innerAreaMaxBoostTime { get { return m_innerAreaMaxBoostTime; } }

    /// <summary>レビューを促すレベル</summary>
    [OptionalAttribute]
    [SerializableField("requestReviewLevel","レビューを促すレベル")]
    protected List<int> m_requestReviewLevel = new List<int>(){
      13,
      20,
      30,
      40,
      50,
      60,
      70,
    };
    /// <summary>
    /// Seven default entries; a "requestReviewLevel" key in data replaces the list as a whole, and
    /// the getter returns the stored list itself.
    /// </summary>
    public List<int> requestReviewLevel { get { return m_requestReviewLevel; } }

    /// <summary>ロード中建物表示</summary>
    [OptionalAttribute]
    [SerializableField("enablePlacementSprite", "ロード中建物表示")]
    protected bool m_enablePlacementSprite = true;
    /// <summary>
    /// Optional bool, true unless the data sets it.
    /// </summary>
    public bool enablePlacementSprite { get{ return m_enablePlacementSprite; } }
    
    /// <summary>ロード中建物表示アニメーション</summary>
    [OptionalAttribute]
    [SerializableField("enablePlacementSpriteAnimation", "ロード中建物表示アニメーション")]
    protected bool m_enablePlacementSpriteAnimation = true;
    /// <summary>
    /// Optional bool, true by default like enablePlacementSprite.
    /// </summary>
    public bool enablePlacementSpriteAnimation { get{ return m_enablePlacementSpriteAnimation; } }
    
    /// <summary>
    /// Optional bool, false by default.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("enableGachaProbability", "ルーレット説明表示")]
    protected bool m_enableGachaProbability = false;
    public bool enableGachaProbability { get{ return m_enableGachaProbability; } }
    
    /// <summary>デフォルトのNPCパラメータ</summary>
    [OptionalAttribute]
    [SerializableField("defaultNpcParameter", "デフォルトのNPCパラメータ")]
    protected NpcParameter m_defaultNpcParameter = new NpcParameter(1.0f, 0.0f, NpcCalculator.defaultStrategies);
    /// <summary>
    /// The default object is built once per instance from 1.0f, 0.0f and
    /// NpcCalculator.defaultStrategies; a "defaultNpcParameter" key replaces it with a freshly
    /// deserialized NpcParameter.
    /// </summary>
    public NpcParameter defaultNpcParameter { get { return m_defaultNpcParameter; } }
    
    /// <summary>NPCが行動を開始するまでの時間</summary>
    [OptionalAttribute]
    [SerializableField("npcDelay", "NPCが行動を開始するまでの時間")]
    protected TimeSpan m_npcDelay = TimeSpan.FromSeconds(10.0);
    /// <summary>
    /// Optional, 10 seconds when the key is absent.
    /// </summary>
    public TimeSpan npcDelay { get { return m_npcDelay; } }
    

    /// <summary>
    /// Private XorFloat fields (no access modifier), 1.0 in normal play and 30.0 at login when the
    /// keys are missing.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("buildingRecoverySpeed")]
    XorFloat m_buildingRecoverySpeed = 1.0f;
    public float buildingRecoverySpeed { get { return m_buildingRecoverySpeed; } }
    [OptionalAttribute]
    [SerializableField("buildingRecoverySpeedAtLogin")]
    XorFloat m_buildingRecoverySpeedAtLogin = 30.0f;
    public float buildingRecoverySpeedAtLogin { get { return m_buildingRecoverySpeedAtLogin; } }
    
    /// <summary>
    /// Four enum values by default; supplying the key replaces them all, and an explicit null
    /// leaves the list null.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("destroyCountBuildingTypes")]
    List<AttackerAttackableTypes> m_destroyCountBuildingTypes = new List<AttackerAttackableTypes>() {
      AttackerAttackableTypes.RESIDENTIAL,
      AttackerAttackableTypes.COMMERCIAL,
      AttackerAttackableTypes.INDUSTRIAL,
      AttackerAttackableTypes.HEAD_OFFICE,
    };
    public List<AttackerAttackableTypes> destroyCountBuildingTypes { get { return m_destroyCountBuildingTypes; } }
  
    /// <summary>
    /// Optional, 0.2 by default; the low-water value below uses the same default.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("additionalDamageForLowPowerBuilding")]
    XorFloat m_additionalDamageForLowPowerBuilding = 0.2f;
    public float additionalDamageForLowPowerBuilding { get { return m_additionalDamageForLowPowerBuilding; } }
    
    [OptionalAttribute]
    [SerializableField("additionalDamageForLowWaterBuilding")]
    XorFloat m_additionalDamageForLowWaterBuilding = 0.2f;
    /// <summary>
    /// Optional, 0.2 by default.
    /// </summary>
    public float additionalDamageForLowWaterBuilding { get { return m_additionalDamageForLowWaterBuilding; } }
    
    /// <summary>アタック時に住宅から回収できるコイン量の割合</summary>
    [OptionalAttribute]
    [SerializableField("collectableCoinRateFromResidence","アタック時に住宅から回収できるコイン量の割合")]
    protected XorFloat m_collectableCoinRateFromResidence = 1.0f;
    /// <summary>
    /// Optional, 1.0 by default; the commerce rate below has the same default.
    /// </summary>
    public float collectableCoinRateFromResidence { get { return m_collectableCoinRateFromResidence; } }
    
    /// <summary>アタック時に商業から回収できるコイン量の割合</summary>
    [OptionalAttribute]
    [SerializableField("collectableCoinRateFromCommerce","アタック時に商業から回収できるコイン量の割合")]
    protected XorFloat m_collectableCoinRateFromCommerce = 1.0f;
    /// <summary>
    /// Optional, 1.0 when the key is absent.
    /// </summary>
    public float collectableCoinRateFromCommerce { get { return m_collectableCoinRateFromCommerce; } }
    
    /// <summary>
    /// Optional bool, false unless the data turns it on.
    /// </summary>
    [SerializableField("lostAttackRewardIfNoStar", "星0でアタック時のリワードを無くすか")]
    [OptionalAttribute]
    protected bool m_lostAttackRewardIfNoStar = false;
    public bool lostAttackRewardIfNoStar { get { return m_lostAttackRewardIfNoStar; } }
    
    /// <summary>
    /// Optional bool, false by default.
    /// </summary>
    [SerializableField("enableAttackCost", "アタックコストを有効にするか")]
    [OptionalAttribute]
    protected bool m_enableAttackCost = false;
    public bool enableAttackCost { get { return m_enableAttackCost; } }
    
    /// <summary>星１を取るために必要なダメージ</summary>
    [OptionalAttribute]
    [SerializableField("oneStarAttackDamage", "星１を取るために必要なダメージ")]
    protected int m_oneStarAttackDamage = 50;
    /// <summary>
    /// Plain int, 50 when the key is absent.
    /// </summary>
    public int oneStarAttackDamage { get { return m_oneStarAttackDamage; } }
    
    /// <summary>
    /// Default text holds a {0} slot and a \n line break; supplying the key replaces the whole
    /// string.
    /// </summary>
    [SerializableField("photoShareMessage")]
    [OptionalAttribute]
    protected string m_photoShareMessage = "【今日の{0}の街】\n#ランブルシティ";
    public string photoShareMessage { get{ return m_photoShareMessage; } }

    /// <summary>
    /// The default text carries Unity rich-text &lt;color&gt; tags, which render as color only
    /// where rich text is enabled.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("sharePresentGetAlreadyMessage")]
    protected string m_sharePresentGetAlreadyMessage = "今週のプレゼントは獲得済みです！\n毎週<color=red>土曜日 12:00</color>にプレゼントが更新されます";
    public string sharePresentGetAlreadyMessage { get{ return m_sharePresentGetAlreadyMessage; } }

    /// <summary>
    /// Defaults to false; only an explicit true in the data changes it.
    /// </summary>
    [OptionalAttribute]
    [SerializableField("dontFixNpcRoadBug","Npc道路バグ修正を使わないフラグ(たぶんtrueにすることはない)")]
    protected bool m_dontFixNpcRoadBug = false;
    public bool dontFixNpcRoadBug { get { return m_dontFixNpcRoadBug; } }

    [OptionalAttribute]
    [SerializableField("growthCostItemId")]
    protected Def<ItemDef>.Ref m_growthItem = new Def<ItemDef>.Ref(242);
    /// <summary>
    /// The data key is "growthCostItemId", with a reference to id 242 by default; unlike
    /// huntHelpMob, it is resolved with .Value rather than SafeValue.
    /// </summary>
    public ItemDef growthItem { get { return m_growthItem.Value; } }

    [OptionalAttribute]
    [SerializableField("errorRebootCount")]
    protected int m_errorRebootCount = 10;
    /// <summary>
    /// Plain int, 10 when "errorRebootCount" is absent.
    /// </summary>
    public int errorRebootCount { get { return m_errorRebootCount; } }
    
    /// <summary>
    /// Looks the record up through SafeGet(1) on every access; nothing is cached here.
    /// </summary>
    public static ConstantsDef Instance {
      get {
        var ret = ConstantsDef.SafeGet(1);
        // When SafeGet yields null, a new ConstantsDef is built and not stored, so each such
        // access returns a different object holding only field initializer values; fields read
        // with Push keep their type defaults there.
        if(ret == null){
          ret = new ConstantsDef();
        }
        return ret;
      }
    }

    /// <summary>
    /// One static DicKey per serialized key, created once for the type; each string must equal the
    /// key in the matching SerializableField attribute, since Deserialize looks fields up through
    /// these objects.
    /// </summary>
    static DicKey __m_pickupCategorySpriteName = new DicKey("pickupCategorySpriteName");
    static DicKey __m_peopleSpeedMinPeople = new DicKey("peopleSpeedMinPeople");
    static DicKey __m_peopleSpeedMaxPeople = new DicKey("peopleSpeedMaxPeople");
    static DicKey __m_peopleSpeedMinTime = new DicKey("peopleSpeedMinTime");
    static DicKey __m_peopleSpeedMaxTime = new DicKey("peopleSpeedMaxTime");
    static DicKey __m_supportBias = new DicKey("supportBias");
    static DicKey __m_troubleInterval = new DicKey("troubleInterval");
    static DicKey __m_coinToGoldRate = new DicKey("coinToGoldRate");
    static DicKey __m_diseaseMaxCount = new DicKey("diseaseMaxCount");
    /// <summary>
    /// The double underscore in __m__riverMultiplier separates the obsolete "riverMultiplier" key
    /// from __m_riverMultiplier, which carries "riverRate".
    /// </summary>
    static DicKey __m__riverMultiplier = new DicKey("riverMultiplier");
    static DicKey __m_riverMultiplier = new DicKey("riverRate");
    static DicKey __m_waterwayDecorator = new DicKey("waterwayDecorator");
    static DicKey __m_friendAssistBoostCoinRate = new DicKey("friendAssistBoostCoinRate");
    static DicKey __m_maxItemCount = new DicKey("maxItemCount");
    static DicKey __m_happeningTriggerLevel = new DicKey("happeningTriggerLevelId");
    static DicKey __m_atomicItems = new DicKey("atomicItems");
    static DicKey __m_resourceDistanceCoefficient = new DicKey("resourceDistanceCoefficient");
    static DicKey __m_priorityStoreLand = new DicKey("priorityStoreLand");
    static DicKey __m_priorityStoreBuilding = new DicKey("priorityStoreBuilding");
    static DicKey __m_storeCategoryGroupNew = new DicKey("storeCategoryGroupNew");
    static DicKey __m_buyoutEffectRate = new DicKey("buyoutEffectRate");
    static DicKey __m_buyoutLeftRate = new DicKey("buyoutLeftRate");
    static DicKey __m_buyoutInsufficientCoinRate = new DicKey("buyoutInsufficientCoinRate");
    static DicKey __m_buyoutBrokenCoinRate = new DicKey("buyoutBrokenCoinRate");
    static DicKey __m_defaultColor = new DicKey("defaultColor");
    static DicKey __m_singleOnlyCategoryGroupIds = new DicKey("singleOnlyCategoryGroupIds");
    static DicKey __m_newlistCategoryGroupId = new DicKey("newlistCategoryGroupId");
    static DicKey __m_gachaCategoryGroupId = new DicKey("gachaCategoryGroupId");
    static DicKey __m_eventCategoryGroupId = new DicKey("eventCategoryGroupId");
    static DicKey __m_ignoreBadgeCategoryGroupId = new DicKey("ignoreBadgeCategoryGroupId");
    static DicKey __m_balanceBusinessTimeBase = new DicKey("balanceBusinessTimeBase");
    static DicKey __m_happeningDuration = new DicKey("happeningDuration");
    static DicKey __m_updatePeopleUnit = new DicKey("updatePeopleUnit");
    static DicKey __m_wsPingFrequency = new DicKey("wsPingFrequency");
    static DicKey __m_rescueInterval = new DicKey("rescueInterval");
    static DicKey __m_friendSupportDamage = new DicKey("friendSupportDamage");
    static DicKey __m_storeLandName = new DicKey("storeLandName");
    static DicKey __m_crimeCompleteTitle = new DicKey("crimeCompleteTitle");
    static DicKey __m_fireCompleteTitle = new DicKey("fireCompleteTitle");
    static DicKey __m_virusCompleteTitle = new DicKey("virusCompleteTitle");
    static DicKey __m_increaseCoinMaxRate = new DicKey("increaseCoinMaxRate");
    static DicKey __m_increaseCoinMaxPer = new DicKey("increaseCoinMaxPer");
    static DicKey __m_landCategory = new DicKey("landCategory");
    static DicKey __m_landBase = new DicKey("landBase");
    /// <summary>
    /// Key and field names drift apart in places, as here, where m_landIncreaseRate is read from
    /// "landPriceArg1".
    /// </summary>
    static DicKey __m_landIncreaseRate = new DicKey("landPriceArg1");
    static DicKey __m_commingSoonBuildingIds = new DicKey("commingSoonBuildingIds");
    static DicKey __m_eventPanelCancelSeconds = new DicKey("eventPanelCancelSeconds");
    static DicKey __m_happeningFailedLock = new DicKey("happeningFailedLock");
    static DicKey __m_inconsistentActionDuration = new DicKey("inconsistentActionDuration");
    static DicKey __m_inconsistentErrorDuration = new DicKey("inconsistentErrorDuration");
    static DicKey __m_maximumPauseDuration = new DicKey("maximumPauseDuration");
    static DicKey __m_reversePauseDuration = new DicKey("reversePauseDuration");
    static DicKey __m_wwwTimeout = new DicKey("wwwTimeout");
    static DicKey __m_resourceAlertTypes = new DicKey("resourceAlertTypes");
    static DicKey __m_softSleepThreshold = new DicKey("softSleepThreshold");
    static DicKey __m_deckTypeWeights = new DicKey("deckTypeWeights");
    static DicKey __m_huntHelpMob = new DicKey("huntHelpMob");
    static DicKey __m_disableMultiItems = new DicKey("disableMultiItems");
    static DicKey __m_teamMultiLeaveMessage = new DicKey("teamMultiLeaveMessage");
    static DicKey __m_innerAreaBoostTime = new DicKey("innerAreaBoostTime");
    static DicKey __m_innerAreaMaxBoostTime = new DicKey("innerAreaMaxBoostTime");
    static DicKey __m_requestReviewLevel = new DicKey("requestReviewLevel");
    static DicKey __m_enablePlacementSprite = new DicKey("enablePlacementSprite");
    static DicKey __m_enablePlacementSpriteAnimation = new DicKey("enablePlacementSpriteAnimation");
    static DicKey __m_enableGachaProbability = new DicKey("enableGachaProbability");
    static DicKey __m_defaultNpcParameter = new DicKey("defaultNpcParameter");
    static DicKey __m_npcDelay = new DicKey("npcDelay");
    static DicKey __m_buildingRecoverySpeed = new DicKey("buildingRecoverySpeed");
    static DicKey __m_buildingRecoverySpeedAtLogin = new DicKey("buildingRecoverySpeedAtLogin");
    static DicKey __m_destroyCountBuildingTypes = new DicKey("destroyCountBuildingTypes");
    static DicKey __m_additionalDamageForLowPowerBuilding = new DicKey("additionalDamageForLowPowerBuilding");
    static DicKey __m_additionalDamageForLowWaterBuilding = new DicKey("additionalDamageForLowWaterBuilding");
    static DicKey __m_collectableCoinRateFromResidence = new DicKey("collectableCoinRateFromResidence");
    static DicKey __m_collectableCoinRateFromCommerce = new DicKey("collectableCoinRateFromCommerce");
    static DicKey __m_lostAttackRewardIfNoStar = new DicKey("lostAttackRewardIfNoStar");
    static DicKey __m_enableAttackCost = new DicKey("enableAttackCost");
    static DicKey __m_oneStarAttackDamage = new DicKey("oneStarAttackDamage");
    static DicKey __m_photoShareMessage = new DicKey("photoShareMessage");
    static DicKey __m_sharePresentGetAlreadyMessage = new DicKey("sharePresentGetAlreadyMessage");
    static DicKey __m_dontFixNpcRoadBug = new DicKey("dontFixNpcRoadBug");
    static DicKey __m_growthItem = new DicKey("growthCostItemId");
    static DicKey __m_errorRebootCount = new DicKey("errorRebootCount");
    /// <summary>
    /// The last two keys map to m_id, required, and m_compatibleVersion, read from the short key
    /// "v" and optional.
    /// </summary>
    static DicKey __m_id = new DicKey("id");
    static DicKey __m_compatibleVersion = new DicKey("v");

    /// <summary>
    /// Runs after loading and builds the set from the list Deserialize filled; the HashSet
    /// constructor rejects a null collection, so the list must have been read as a list rather than
    /// null. Duplicates collapse, so [3, 3, 5] yields the set {3, 5}.
    /// </summary>
    void IDeserializationHandler.OnDeserialize () {
      ignoreBadgeCategoryGroupIdSet = new HashSet<int>(ignoreBadgeCategoryGroupId);
    }

    /// <summary>
    /// Reads every serialized field from dic in a fixed order. Each Push or successful TryPush is
    /// matched by exactly one Pop before the next key. Push is used for required keys; TryPush for
    /// optional ones, and when it succeeds dic itself is the current node, hence the __root__ = dic
    /// assignments.
    /// </summary>
    void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic) {
      // Reused for every field; after each Pop it still names the node that was just read, until
      // the next Push reassigns it.
      IDeserializationRoot __root__;
      
      __root__ = dic.Push(__m_pickupCategorySpriteName);
      // Object-valued fields go through ObjSerializer.DeserializeIObjSerializable with the target
      // type and are cast back.
      m_pickupCategorySpriteName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_peopleSpeedMinPeople);
      
      // Wrapped fields are built from the node's raw value together with ctx; every XorFloat and
      // XorInt field below follows this pattern.
      m_peopleSpeedMinPeople = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_peopleSpeedMaxPeople);
      
      m_peopleSpeedMaxPeople = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_peopleSpeedMinTime);
      
      m_peopleSpeedMinTime = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_peopleSpeedMaxTime);
      
      m_peopleSpeedMaxTime = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_supportBias);
      
      m_supportBias = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_troubleInterval);
      
      m_troubleInterval = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_coinToGoldRate);
      
      // Copied straight from doubleValue, with no wrapper and no ctx.
      m_coinToGoldRate = __root__.doubleValue;

      dic.Pop();

      __root__ = dic.Push(__m_diseaseMaxCount);
      
      m_diseaseMaxCount = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      // When the obsolete "riverMultiplier" key is absent nothing is assigned, so the field keeps
      // its initializer 2.
      if (dic.TryPush(__m__riverMultiplier)){
        __root__ = dic;
        m__riverMultiplier = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }

      // The public riverMultiplier comes from this "riverRate" read; without the key it stays 1.2.
      if (dic.TryPush(__m_riverMultiplier)){
        __root__ = dic;
        m_riverMultiplier = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      __root__ = dic.Push(__m_waterwayDecorator);
      
      // A null node stores null instead of a reference; otherwise the int id is wrapped in XorInt
      // and then in Def<BuildingDef>.Ref. Convert.ToInt32 on an int returns it unchanged.
      m_waterwayDecorator = __root__ != null && ! __root__.isNull ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

      dic.Pop();

      __root__ = dic.Push(__m_friendAssistBoostCoinRate);
      
      m_friendAssistBoostCoinRate = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_maxItemCount);
      
      m_maxItemCount = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_happeningTriggerLevel);
      
      // Same null check and wrapping as waterwayDecorator, here for a LevelDef reference.
      m_happeningTriggerLevel = __root__ != null && ! __root__.isNull ? new Def<LevelDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

      dic.Pop();

      __root__ = dic.Push(__m_atomicItems);
      // Declared once here and reused for the later list fields, except commingSoonBuildingIds,
      // which has its own variables.
      IDeserializationRoot __iter__ = __root__;
      
      // A null list node sets the field to null; otherwise the list is presized to listCount and
      // filled element by element.
      if(__iter__.isNull){
        m_atomicItems = null;
      } else {
        
        int __count__ = __iter__.listCount;
        m_atomicItems = new List<Def<ItemDef>.Ref>(__count__);
        for(int __i__ = 0; __i__ < __count__; ++__i__){
          // Push(i) moves onto element i and the Pop after it returns to the list node, so a list
          // of n elements takes n push and pop pairs.
          __iter__.Push(__i__);
          
          // Each element gets the same null check as a single reference, so a null element becomes
          // a null entry rather than being skipped; [7, null] yields two entries.
          Def<ItemDef>.Ref __obj_m_atomicItems__node = __iter__ != null && ! __iter__.isNull ? new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(__iter__.intValue), ctx)) : null;
          __iter__.Pop();

          m_atomicItems.Add(__obj_m_atomicItems__node);
        }
      }

      dic.Pop();

      __root__ = dic.Push(__m_resourceDistanceCoefficient);
      
      m_resourceDistanceCoefficient = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_priorityStoreLand);
      
      m_priorityStoreLand = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_priorityStoreBuilding);
      
      m_priorityStoreBuilding = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_storeCategoryGroupNew);
      
      // Same reference pattern, giving a StoreCategoryGroupDef reference or null.
      m_storeCategoryGroupNew = __root__ != null && ! __root__.isNull ? new Def<StoreCategoryGroupDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

      dic.Pop();

      __root__ = dic.Push(__m_buyoutEffectRate);
      
      m_buyoutEffectRate = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_buyoutLeftRate);
      
      m_buyoutLeftRate = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_buyoutInsufficientCoinRate);
      
      m_buyoutInsufficientCoinRate = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      // When the key is absent the field keeps 0.25.
      if (dic.TryPush(__m_buyoutBrokenCoinRate)){
        __root__ = dic;
        m_buyoutBrokenCoinRate = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      __root__ = dic.Push(__m_defaultColor);
      
      // Read as a ColorModel object, like the TranslateModel fields.
      m_defaultColor = (ColorModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ColorModel), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_singleOnlyCategoryGroupIds);
      __iter__ = __root__;
      
      if(__iter__.isNull){
        m_singleOnlyCategoryGroupIds = null;
      } else {
        
        int __count__ = __iter__.listCount;
        m_singleOnlyCategoryGroupIds = new List<int>(__count__);
        for(int __i__ = 0; __i__ < __count__; ++__i__){
          __iter__.Push(__i__);
          
          // Elements are plain ints, copied without any wrapper, unlike the reference lists.
          int __obj_m_singleOnlyCategoryGroupIds__node = __iter__.intValue;
          __iter__.Pop();

          m_singleOnlyCategoryGroupIds.Add(__obj_m_singleOnlyCategoryGroupIds__node);
        }
      }

      dic.Pop();

      __root__ = dic.Push(__m_newlistCategoryGroupId);
      
      m_newlistCategoryGroupId = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_gachaCategoryGroupId);
      
      m_gachaCategoryGroupId = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      // Optional read for the obsolete event category id; absent keeps the field default.
      if (dic.TryPush(__m_eventCategoryGroupId)){
        __root__ = dic;
        m_eventCategoryGroupId = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }

      // Filled here and turned into ignoreBadgeCategoryGroupIdSet by OnDeserialize.
      __root__ = dic.Push(__m_ignoreBadgeCategoryGroupId);
      __iter__ = __root__;
      
      if(__iter__.isNull){
        m_ignoreBadgeCategoryGroupId = null;
      } else {
        
        int __count__ = __iter__.listCount;
        m_ignoreBadgeCategoryGroupId = new List<int>(__count__);
        for(int __i__ = 0; __i__ < __count__; ++__i__){
          __iter__.Push(__i__);
          
          int __obj_m_ignoreBadgeCategoryGroupId__node = __iter__.intValue;
          __iter__.Pop();

          m_ignoreBadgeCategoryGroupId.Add(__obj_m_ignoreBadgeCategoryGroupId__node);
        }
      }

      dic.Pop();

      __root__ = dic.Push(__m_balanceBusinessTimeBase);
      
      m_balanceBusinessTimeBase = new XorFloat(__root__.floatValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_happeningDuration);
      
      // Read as a ScalableTimeSpan object rather than a number.
      m_happeningDuration = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_updatePeopleUnit);
      
      m_updatePeopleUnit = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_wsPingFrequency);
      
      m_wsPingFrequency = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_rescueInterval);
      
      // TimeSpan values go through ObjSerializer.DeserializeTimeSpan and are cast from its result.
      m_rescueInterval = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_friendSupportDamage);
      
      m_friendSupportDamage = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      __root__ = dic.Push(__m_storeLandName);
      
      // The four translated strings from here through virusCompleteTitle are all required
      // TranslateModel reads.
      m_storeLandName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_crimeCompleteTitle);
      
      m_crimeCompleteTitle = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_fireCompleteTitle);
      
      m_fireCompleteTitle = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root__);
      dic.Pop();

      __root__ = dic.Push(__m_virusCompleteTitle);
      
      m_virusCompleteTitle = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __root__);
      dic.Pop();

      // Optional; without the key the obsolete field keeps its default.
      if (dic.TryPush(__m_increaseCoinMaxRate)){
        __root__ = dic;
        m_increaseCoinMaxRate = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }

      // Optional; without the key the field keeps 1099.
      if (dic.TryPush(__m_increaseCoinMaxPer)){
        __root__ = dic;
        m_increaseCoinMaxPer = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }

      // Without the key the reference to id 13 stays; an explicit null replaces it with null,
      // which landDef and limitedLandDef then pass on.
      if (dic.TryPush(__m_landCategory)){
        __root__ = dic;
        m_landCategory = __root__ != null && ! __root__.isNull ? new Def<StoreCategoryDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

        dic.Pop();
      }

      // Obsolete fields keep 110 and 0 here when their keys are missing.
      if (dic.TryPush(__m_landBase)){
        __root__ = dic;
        m_landBase = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }

      if (dic.TryPush(__m_landIncreaseRate)){
        __root__ = dic;
        m_landIncreaseRate = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      // Uses its own variables, __iter2__, __count2__ and __i2__, but otherwise the same null,
      // count and element steps as the other lists; absent leaves the field null since it has no
      // initializer.
      if (dic.TryPush(__m_commingSoonBuildingIds)){
        __root__ = dic;
        IDeserializationRoot __iter2__ = __root__;
        
        if(__iter2__.isNull){
          m_commingSoonBuildingIds = null;
        } else {
          
          int __count2__ = __iter2__.listCount;
          m_commingSoonBuildingIds = new List<int>(__count2__);
          for(int __i2__ = 0; __i2__ < __count2__; ++__i2__){
            __iter2__.Push(__i2__);
            
            int __obj_m_commingSoonBuildingIds__node = __iter2__.intValue;
            __iter2__.Pop();

            m_commingSoonBuildingIds.Add(__obj_m_commingSoonBuildingIds__node);
          }
        }

        dic.Pop();
      }

      // Optional; absent keeps 10.
      if (dic.TryPush(__m_eventPanelCancelSeconds)){
        __root__ = dic;
        m_eventPanelCancelSeconds = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      // Required scene reference, null when its node is null.
      __root__ = dic.Push(__m_happeningFailedLock);
      
      m_happeningFailedLock = __root__ != null && ! __root__.isNull ? new Def<SceneDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

      dic.Pop();

      // The optional TimeSpans from here through wwwTimeout keep their FromSeconds or FromMinutes
      // defaults when their keys are missing.
      if (dic.TryPush(__m_inconsistentActionDuration)){
        __root__ = dic;
        m_inconsistentActionDuration = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      if (dic.TryPush(__m_inconsistentErrorDuration)){
        __root__ = dic;
        m_inconsistentErrorDuration = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      if (dic.TryPush(__m_maximumPauseDuration)){
        __root__ = dic;
        m_maximumPauseDuration = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      if (dic.TryPush(__m_reversePauseDuration)){
        __root__ = dic;
        m_reversePauseDuration = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      if (dic.TryPush(__m_wwwTimeout)){
        __root__ = dic;
        m_wwwTimeout = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      // A present key replaces the two default type references entirely, whether with a filled
      // list, an empty list or null.
      if (dic.TryPush(__m_resourceAlertTypes)){
        __root__ = dic;
        __iter__ = __root__;
        
        if(__iter__.isNull){
          m_resourceAlertTypes = null;
        } else {
          
          int __count__ = __iter__.listCount;
          m_resourceAlertTypes = new List<Def<BuildingTypeDef>.Ref>(__count__);
          for(int __i__ = 0; __i__ < __count__; ++__i__){
            __iter__.Push(__i__);
            
            Def<BuildingTypeDef>.Ref __obj_m_resourceAlertTypes__node = __iter__ != null && ! __iter__.isNull ? new Def<BuildingTypeDef>.Ref(new XorInt(Convert.ToInt32(__iter__.intValue), ctx)) : null;
            __iter__.Pop();

            m_resourceAlertTypes.Add(__obj_m_resourceAlertTypes__node);
          }
        }

        dic.Pop();
      }

      if (dic.TryPush(__m_softSleepThreshold)){
        __root__ = dic;
        m_softSleepThreshold = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      // Each entry is rebuilt through ObjSerializer.DeserializeImpl as a DeckTypeWeightEntry; the
      // default pair is discarded once the key is present.
      if (dic.TryPush(__m_deckTypeWeights)){
        __root__ = dic;
        __iter__ = __root__;
        
        if(__iter__.isNull){
          m_deckTypeWeights = null;
        } else {
          
          int __count__ = __iter__.listCount;
          m_deckTypeWeights = new List<DeckTypeWeightEntry>(__count__);
          for(int __i__ = 0; __i__ < __count__; ++__i__){
            __iter__.Push(__i__);
            
            DeckTypeWeightEntry __obj_m_deckTypeWeights__node = (DeckTypeWeightEntry)ObjSerializer.DeserializeImpl(ctx, typeof(DeckTypeWeightEntry), __iter__);
            __iter__.Pop();

            m_deckTypeWeights.Add(__obj_m_deckTypeWeights__node);
          }
        }

        dic.Pop();
      }

      // Absent leaves the field null, since it has no initializer; huntHelpMob then returns null.
      if (dic.TryPush(__m_huntHelpMob)){
        __root__ = dic;
        m_huntHelpMob = __root__ != null && ! __root__.isNull ? new Def<MobDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

        dic.Pop();
      }

      // Absent or null leaves the field null, which the disableMultiItems getter turns into an
      // empty list.
      if (dic.TryPush(__m_disableMultiItems)){
        __root__ = dic;
        __iter__ = __root__;
        
        if(__iter__.isNull){
          m_disableMultiItems = null;
        } else {
          
          int __count__ = __iter__.listCount;
          m_disableMultiItems = new List<Def<ItemDef>.Ref>(__count__);
          for(int __i__ = 0; __i__ < __count__; ++__i__){
            __iter__.Push(__i__);
            
            Def<ItemDef>.Ref __obj_m_disableMultiItems__node = __iter__ != null && ! __iter__.isNull ? new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(__iter__.intValue), ctx)) : null;
            __iter__.Pop();

            m_disableMultiItems.Add(__obj_m_disableMultiItems__node);
          }
        }

        dic.Pop();
      }

      if (dic.TryPush(__m_teamMultiLeaveMessage)){
        __root__ = dic;
        // A string node supplies stringValue directly; any other node goes through
        // ObjSerializer.DeserializeImpl and is cast to string.
        m_teamMultiLeaveMessage = ! __root__.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __root__) : __root__.stringValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_innerAreaBoostTime)){
        __root__ = dic;
        // Plain int fields take intValue with no wrapper; innerAreaMaxBoostTime below reads the
        // same way.
        m_innerAreaBoostTime = __root__.intValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_innerAreaMaxBoostTime)){
        __root__ = dic;
        m_innerAreaMaxBoostTime = __root__.intValue;

        dic.Pop();
      }

      // A present key replaces the seven default levels as a whole.
      if (dic.TryPush(__m_requestReviewLevel)){
        __root__ = dic;
        __iter__ = __root__;
        
        if(__iter__.isNull){
          m_requestReviewLevel = null;
        } else {
          
          int __count__ = __iter__.listCount;
          m_requestReviewLevel = new List<int>(__count__);
          for(int __i__ = 0; __i__ < __count__; ++__i__){
            __iter__.Push(__i__);
            
            int __obj_m_requestReviewLevel__node = __iter__.intValue;
            __iter__.Pop();

            m_requestReviewLevel.Add(__obj_m_requestReviewLevel__node);
          }
        }

        dic.Pop();
      }

      // Bool options read boolValue directly; absent keys keep the initializer, true for the two
      // placement flags and false for the gacha flag.
      if (dic.TryPush(__m_enablePlacementSprite)){
        __root__ = dic;
        m_enablePlacementSprite = __root__.boolValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_enablePlacementSpriteAnimation)){
        __root__ = dic;
        m_enablePlacementSpriteAnimation = __root__.boolValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_enableGachaProbability)){
        __root__ = dic;
        m_enableGachaProbability = __root__.boolValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_defaultNpcParameter)){
        __root__ = dic;
        // Replaces the default NpcParameter built from NpcCalculator.defaultStrategies with the
        // deserialized object.
        m_defaultNpcParameter = (NpcParameter)ObjSerializer.DeserializeImpl(ctx, typeof(NpcParameter), __root__);
        dic.Pop();
      }

      if (dic.TryPush(__m_npcDelay)){
        __root__ = dic;
        // Optional; absent keeps 10 seconds.
        m_npcDelay = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), __root__);
        dic.Pop();
      }

      // The two recovery speeds keep 1.0 and 30.0 when their keys are missing.
      if (dic.TryPush(__m_buildingRecoverySpeed)){
        __root__ = dic;
        m_buildingRecoverySpeed = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      if (dic.TryPush(__m_buildingRecoverySpeedAtLogin)){
        __root__ = dic;
        m_buildingRecoverySpeedAtLogin = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      if (dic.TryPush(__m_destroyCountBuildingTypes)){
        __root__ = dic;
        __iter__ = __root__;
        
        if(__iter__.isNull){
          m_destroyCountBuildingTypes = null;
        } else {
          
          int __count__ = __iter__.listCount;
          m_destroyCountBuildingTypes = new List<AttackerAttackableTypes>(__count__);
          for(int __i__ = 0; __i__ < __count__; ++__i__){
            __iter__.Push(__i__);
            
            // The object DeserializeEnum returns is unboxed to int and then cast to
            // AttackerAttackableTypes.
            AttackerAttackableTypes __obj_m_destroyCountBuildingTypes__node = (AttackerAttackableTypes)(int)ObjSerializer.DeserializeEnum(ctx, typeof(AttackerAttackableTypes), __iter__);
            __iter__.Pop();

            m_destroyCountBuildingTypes.Add(__obj_m_destroyCountBuildingTypes__node);
          }
        }

        dic.Pop();
      }

      // The two additional-damage values keep 0.2 when absent.
      if (dic.TryPush(__m_additionalDamageForLowPowerBuilding)){
        __root__ = dic;
        m_additionalDamageForLowPowerBuilding = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      if (dic.TryPush(__m_additionalDamageForLowWaterBuilding)){
        __root__ = dic;
        m_additionalDamageForLowWaterBuilding = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      // The two collectable-coin rates keep 1.0 when absent.
      if (dic.TryPush(__m_collectableCoinRateFromResidence)){
        __root__ = dic;
        m_collectableCoinRateFromResidence = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      if (dic.TryPush(__m_collectableCoinRateFromCommerce)){
        __root__ = dic;
        m_collectableCoinRateFromCommerce = new XorFloat(__root__.floatValue, ctx);

        dic.Pop();
      }

      // The two attack bools keep false when absent.
      if (dic.TryPush(__m_lostAttackRewardIfNoStar)){
        __root__ = dic;
        m_lostAttackRewardIfNoStar = __root__.boolValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_enableAttackCost)){
        __root__ = dic;
        m_enableAttackCost = __root__.boolValue;

        dic.Pop();
      }

      // Absent keeps 50.
      if (dic.TryPush(__m_oneStarAttackDamage)){
        __root__ = dic;
        m_oneStarAttackDamage = __root__.intValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_photoShareMessage)){
        __root__ = dic;
        // Same string handling as teamMultiLeaveMessage; the default text stays when the key is
        // missing.
        m_photoShareMessage = ! __root__.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __root__) : __root__.stringValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_sharePresentGetAlreadyMessage)){
        __root__ = dic;
        m_sharePresentGetAlreadyMessage = ! __root__.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __root__) : __root__.stringValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_dontFixNpcRoadBug)){
        __root__ = dic;
        m_dontFixNpcRoadBug = __root__.boolValue;

        dic.Pop();
      }

      if (dic.TryPush(__m_growthItem)){
        __root__ = dic;
        // Absent keeps the reference to id 242; an explicit null replaces it with null.
        m_growthItem = __root__ != null && ! __root__.isNull ? new Def<ItemDef>.Ref(new XorInt(Convert.ToInt32(__root__.intValue), ctx)) : null;

        dic.Pop();
      }

      if (dic.TryPush(__m_errorRebootCount)){
        __root__ = dic;
        // Absent keeps 10.
        m_errorRebootCount = __root__.intValue;

        dic.Pop();
      }

      // Required id, read after every other field.
      __root__ = dic.Push(__m_id);
      
      m_id = new XorInt(__root__.intValue, ctx);

      dic.Pop();

      // Optional compatibility value under the short key "v"; absent leaves m_compatibleVersion
      // unchanged.
      if (dic.TryPush(__m_compatibleVersion)){
        __root__ = dic;
        m_compatibleVersion = new XorInt(__root__.intValue, ctx);

        dic.Pop();
      }
    }
  }
}
