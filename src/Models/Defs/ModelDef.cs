/*
 * Declares the serialized fields of several game definition classes and, for most of them, a
 * hand-written IStaticSerializable.Deserialize that fills those fields from a keyed
 * deserialization tree. Each Deserialize walks its keys in a fixed order. A required key is
 * entered with Push, read through the returned node, and left with Pop. An optional key is read
 * only when TryPush succeeds. Each Deserialize reads its own class's keys, then the shared 'id'
 * key and the optional 'v' key. The happening classes share a base whose 'type' key is named by
 * the SuperClass attribute and matched against the SubClass values on the concrete happening
 * classes.
 */
namespace President.Models.Defs
{
    public partial class EventDef
        : Def<EventDef>
    {
        /// <summary>
        /// Start and end moments of the event, returned unchanged by the read-only startAt and
        /// endAt properties.
        /// </summary>
        [SerializableField("startAt")]
        protected global::System.DateTime m_startAt;
        [SerializableField("endAt")]
        protected global::System.DateTime m_endAt;

    // constructors and properties. Impl in ModelDefOthers.cs
}

    [StaticSerializable()]
    public partial class FieldDef
        : Def<FieldDef>,
          IStaticSerializable

    {
        /// <summary>
        /// Translated display name; the name property casts it to string on every read.
        /// </summary>
        [SerializableField("name")]
        private TranslateModel m_name;
        [SerializableField("description")]
        protected TranslateModel m_description;
        /// <summary>
        /// levelingCoin, needCoin, needSupport and needTime are required keys read with Push;
        /// levelingTime below is the only optional numeric field of this class.
        /// </summary>
        [SerializableField("levelingCoin")]
        private XorInt m_levelingCoin;
        [SerializableField("needCoin")]
        private XorInt m_needCoin;
        [SerializableField("needSupport")]
        private XorInt m_needSupport;
        [SerializableField("needTime")]
        private XorInt m_needTime;
        /// <summary>
        /// Read only when the 'levelingTime' key exists, so an absent key leaves this field at its
        /// default value.
        /// </summary>
        [SerializableField("levelingTime"), Optional]
        private XorInt m_levelingTime;
        /// <summary>
        /// Exposed unchanged as the image property.
        /// </summary>
        [SerializableField("fileName")]
        private GraphicsResourceRepresentation m_fileName;

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_name = new DicKey("name");
    /// <summary>
    /// These static keys are built once per class and reused on every Deserialize call; each string
    /// must equal the key in the matching SerializableField attribute, e.g. "description" for
    /// m_description.
    /// </summary>
    private static DicKey __m_description = new DicKey("description");
    private static DicKey __m_levelingCoin = new DicKey("levelingCoin");
    private static DicKey __m_needCoin = new DicKey("needCoin");
    private static DicKey __m_needSupport = new DicKey("needSupport");
    private static DicKey __m_needTime = new DicKey("needTime");
    private static DicKey __m_levelingTime = new DicKey("levelingTime");
    private static DicKey __m_fileName = new DicKey("fileName");
    /// <summary>
    /// 'id' fills m_id and 'v' fills m_compatibleVersion; both are read after the class's own keys.
    /// </summary>
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Reads the keys in declaration order. Every Push is paired with a Pop so that the next
        /// key is looked up on the same parent node; a skipped Pop would make every later key
        /// resolve inside the wrong child.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // Holds the node for the key currently entered; it is reassigned for each key.
            IDeserializationRoot localRoot = null;
            localRoot = dic.Push(__m_name);
                m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_description);
                m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_levelingCoin);
                // Each int is wrapped in an XorInt together with the serialization context rather
                // than stored as a plain int.
                m_levelingCoin = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            localRoot = dic.Push(__m_needCoin);
                m_needCoin = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            localRoot = dic.Push(__m_needSupport);
                m_needSupport = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            localRoot = dic.Push(__m_needTime);
                m_needTime = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            // TryPush enters the child on dic itself and returns false when the key is absent, so
            // localRoot is simply dic and Pop runs only inside the if.
            if(dic.TryPush(__m_levelingTime)) {
                localRoot = dic;
                    m_levelingTime = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
            localRoot = dic.Push(__m_fileName);
                m_fileName = (GraphicsResourceRepresentation)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(GraphicsResourceRepresentation), localRoot);
            dic.Pop();
            // 'id' is required and is read with Push.
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            // 'v' is optional; when it is absent, m_compatibleVersion is not assigned here.
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
    }

    [StaticSerializable()]
    public partial class FieldTypeDef
        : Def<FieldTypeDef>,
          IStaticSerializable

    {
        /// <summary>
        /// Required translated name, returned as a string by the name property.
        /// </summary>
        [SerializableField("name")]
        private TranslateModel m_name;
        /// <summary>
        /// isWater and icon are optional on input. If the 'isWater' key is absent, the bool keeps
        /// its default of false.
        /// </summary>
        [SerializableField("isWater"), TemporaryOptional()]
        protected global::System.Boolean m_isWater;
        [SerializableField("icon", "属性アイコン"), TemporaryOptional()]
        protected TranslateModel m_icon;

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_name = new DicKey("name");
    private static DicKey __m_isWater = new DicKey("isWater");
    private static DicKey __m_icon = new DicKey("icon");
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Reads the fields in the order name, isWater, icon, id, v; only name and id use the
        /// required Push path.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot localRoot = null;
            localRoot = dic.Push(__m_name);
                m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
            dic.Pop();
            // No key leaves m_isWater unchanged, which is false for a freshly constructed
            // instance.
            if(dic.TryPush(__m_isWater)) {
                localRoot = dic;
                    m_isWater = localRoot.boolValue;
                dic.Pop();
            }
            // The icon text is later turned into a sprite by the icon property in
            // ModelDefOthers.cs.
            if(dic.TryPush(__m_icon)) {
                localRoot = dic;
                    m_icon = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
                dic.Pop();
            }
            // Required definition id.
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
    }

    [StaticSerializable()]
    public partial class FishingDef
        : Def<FishingDef>,
          IStaticSerializable,
          IBelongsToBuildingParameter

    {
        /// <summary>
        /// Holds only the id of a BuildingParameterDef wrapped in a Ref; the buildingParam property
        /// resolves it through Ref.Value.
        /// </summary>
        [SerializableField("buildingParamId")]
        protected Def<BuildingParameterDef>.Ref m_buildingParam;
        [SerializableField("fishingTime", "必要な時間")]
        protected ScalableTimeSpan m_fishingTime;
        [SerializableField("name", "コース名")]
        protected TranslateModel m_name;
        /// <summary>
        /// These initializers are the values kept when the optional keys are absent: string.Empty
        /// for shipMobName, PriceModel.Empty for price and EffectType.SHIP for effectType.
        /// </summary>
        [SerializableField("shipMobName"), Optional()]
        protected global::System.String m_shipMobName = string.Empty;
        [SerializableField("price"), Optional()]
        protected PriceModel m_price = PriceModel.Empty;
        [SerializableField("effectType"), TemporaryOptional()]
        protected EffectType m_effectType = EffectType.SHIP;

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_buildingParam = new DicKey("buildingParamId");
    private static DicKey __m_fishingTime = new DicKey("fishingTime");
    private static DicKey __m_name = new DicKey("name");
    private static DicKey __m_shipMobName = new DicKey("shipMobName");
    private static DicKey __m_price = new DicKey("price");
    private static DicKey __m_effectType = new DicKey("effectType");
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Reads buildingParamId, fishingTime and name as required keys, then shipMobName, price
        /// and effectType only if present, then id and v.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot localRoot = null;
            localRoot = dic.Push(__m_buildingParam);
                // A missing node or one marked null yields a null Ref. Otherwise the int becomes a
                // Ref: for example, buildingParamId 12 gives a Ref to building parameter id 12.
                m_buildingParam = localRoot != null && !localRoot.isNull ? new Def<BuildingParameterDef>.Ref(new XorInt(global::System.Convert.ToInt32(localRoot.intValue), ctx)) : null;
            dic.Pop();
            localRoot = dic.Push(__m_fishingTime);
                // fishingTime must be present and is built through DeserializeIObjSerializable.
                m_fishingTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_name);
                m_name = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
            dic.Pop();
            if(dic.TryPush(__m_shipMobName)) {
                localRoot = dic;
                    // A node that already is a string is taken directly from stringValue; any
                    // other node shape goes through the generic DeserializeImpl for System.String.
                    m_shipMobName = !localRoot.isString ? (global::System.String)ObjSerializer.DeserializeImpl(ctx, typeof(global::System.String), localRoot) : localRoot.stringValue;
                dic.Pop();
            }
            if(dic.TryPush(__m_price)) {
                localRoot = dic;
                    // price uses DeserializeImpl, not the IObjSerializable path used for
                    // fishingTime and name.
                    m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), localRoot);
                dic.Pop();
            }
            if(dic.TryPush(__m_effectType)) {
                localRoot = dic;
                    // The enum result is cast through int to EffectType; an absent key keeps
                    // EffectType.SHIP.
                    m_effectType = (EffectType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(EffectType), localRoot);
                dic.Pop();
            }
            // Required id, read after all class-specific keys.
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
}

    [SuperClass(typeof(HappeningType), "type", SuperClassAttribute.Type.STRING)]
    public abstract partial class HappeningDef
        : Def<HappeningDef>

    {
        /// <summary>
        /// This 'type' field is also the discriminator named in the SuperClass attribute, read as a
        /// string, which is matched against the SubClass values on NoneHappeningDef,
        /// FireHappeningDef and DiseaseHappeningDef.
        /// </summary>
        [SerializableField("type", "トラブルタイプ(固定Defなのでこれで分岐する)")]
        protected HappeningType m_type;
        /// <summary>
        /// Marked Obsolete and Optional, yet every concrete Deserialize below still fills it: with
        /// null for a null node, or with a list otherwise.
        /// </summary>
        [SerializableField("happeningMobs", "ハプニングによって発生するMob"), global::System.Obsolete(), Optional()]
        protected global::System.Collections.Generic.List<HappeningMobModel> m_mobs;
        /// <summary>
        /// The three messages are Common_msg enum values; GetBadStatusString, GetWarningString and
        /// GetRescuingString turn them into text through GameString.
        /// </summary>
        [SerializableField("badStatusMsg", "発生中に建物バルーンで表示するメッセージ")]
        protected Message.Common_msg m_badStatusMsg;
        [SerializableField("warningMsg")]
        protected Message.Common_msg m_warningMsg;
        [SerializableField("rescuingMsg")]
        protected Message.Common_msg m_rescuingMsg;
        /// <summary>
        /// Only the UnityEngine.Color inside it is exposed, through the color property.
        /// </summary>
        [SerializableField("color", "ハプニング発生中の建物に設定する色")]
        protected ColorModel m_color;
        [SerializableField("transmitEffect", "周辺で同一のエフェクトを再生するフラグ")]
        protected global::System.Boolean m_transmitEffect;
        /// <summary>
        /// The serialized key is "resolveSpeed" while the field and property are named
        /// reserveSpeed; the DicKey tables below use the key string.
        /// </summary>
        [SerializableField("resolveSpeed", "単位秒ごとのHP減少速度")]
        protected XorInt m_reserveSpeed;
        /// <summary>
        /// Optional; effectFilePath prefixes its string value with "FX/".
        /// </summary>
        [SerializableField("effectFileName", "ハプニングエフェクト"), TemporaryOptional()]
        protected TranslateModel m_effectFileName;

    // constructors and properties. Impl in ModelDefOthers.cs
}

    public partial class RangedHappeningDef
        : HappeningDef

    {
        /// <summary>
        /// Only classes derived from RangedHappeningDef carry a range; DiseaseHappeningDef reads it
        /// and returns it from GetMaxRange.
        /// </summary>
        [SerializableField("range", "影響範囲")]
        protected XorInt m_range;
    }

    [SubClass(HappeningType.NONE)]
    [StaticSerializable()]
    public partial class NoneHappeningDef
        : HappeningDef,
          IStaticSerializable

    {

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_type = new DicKey("type");
    /// <summary>
    /// Each concrete happening class declares its own identical set of keys for the inherited
    /// fields, so renaming a key in HappeningDef's attributes means changing it in all three
    /// subclasses.
    /// </summary>
    private static DicKey __m_mobs = new DicKey("happeningMobs");
    private static DicKey __m_badStatusMsg = new DicKey("badStatusMsg");
    private static DicKey __m_warningMsg = new DicKey("warningMsg");
    private static DicKey __m_rescuingMsg = new DicKey("rescuingMsg");
    private static DicKey __m_color = new DicKey("color");
    private static DicKey __m_transmitEffect = new DicKey("transmitEffect");
    private static DicKey __m_reserveSpeed = new DicKey("resolveSpeed");
    private static DicKey __m_effectFileName = new DicKey("effectFileName");
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Reads the inherited fields in the order type, happeningMobs, the three messages, color,
        /// transmitEffect, resolveSpeed, effectFileName, id, v; FireHappeningDef uses the same
        /// order.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot localRoot = null;
            localRoot = dic.Push(__m_type);
                // The discriminator key is read again here as an enum to fill m_type.
                m_type = (HappeningType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(HappeningType), localRoot);
            dic.Pop();
            // An absent 'happeningMobs' key leaves m_mobs unassigned, a null node sets it to null,
            // and a list node builds a new list.
            if(dic.TryPush(__m_mobs)) {
                localRoot = dic;
                IDeserializationRoot localRoot0 = localRoot;
                if(localRoot0.isNull) {
                    m_mobs = null;
                }
                else {
                    // The list is pre-sized to the element count; an empty list node yields an
                    // empty list, not null.
                    int deserializationCount = localRoot0.listCount;
                    m_mobs = new global::System.Collections.Generic.List<HappeningMobModel>(deserializationCount);
                    for(int i = 0; i < deserializationCount; ++i) {
                        // Each element is entered by its index and popped before the next; for
                        // example, 3 elements mean Push(0), Push(1) and Push(2), each followed by
                        // its own Pop.
                        localRoot0.Push(i);
                        HappeningMobModel createValue = (HappeningMobModel)ObjSerializer.DeserializeImpl(ctx, typeof(HappeningMobModel), localRoot0);
                        localRoot0.Pop();
                        m_mobs.Add(createValue);
                    }
                }
                dic.Pop();
            }
            // All three messages are required keys, read as Common_msg enum values.
            localRoot = dic.Push(__m_badStatusMsg);
                m_badStatusMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_warningMsg);
                m_warningMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_rescuingMsg);
                m_rescuingMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_color);
                m_color = (ColorModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ColorModel), localRoot);
            dic.Pop();
            // Required bool read directly from the node.
            localRoot = dic.Push(__m_transmitEffect);
                m_transmitEffect = localRoot.boolValue;
            dic.Pop();
            // Read from the "resolveSpeed" key into m_reserveSpeed.
            localRoot = dic.Push(__m_reserveSpeed);
                m_reserveSpeed = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            // Optional; when absent, m_effectFileName is not assigned.
            if(dic.TryPush(__m_effectFileName)) {
                localRoot = dic;
                    m_effectFileName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
                dic.Pop();
            }
            // Required id, followed by the optional 'v'.
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
}

    [StaticSerializable()]
    [SubClass(HappeningType.FIRE)]
    public partial class FireHappeningDef
        : HappeningDef,
          IStaticSerializable

    {

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_type = new DicKey("type");
    /// <summary>
    /// Same key set as NoneHappeningDef; the two Deserialize bodies must be kept in step.
    /// </summary>
    private static DicKey __m_mobs = new DicKey("happeningMobs");
    private static DicKey __m_badStatusMsg = new DicKey("badStatusMsg");
    private static DicKey __m_warningMsg = new DicKey("warningMsg");
    private static DicKey __m_rescuingMsg = new DicKey("rescuingMsg");
    private static DicKey __m_color = new DicKey("color");
    private static DicKey __m_transmitEffect = new DicKey("transmitEffect");
    private static DicKey __m_reserveSpeed = new DicKey("resolveSpeed");
    private static DicKey __m_effectFileName = new DicKey("effectFileName");
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Identical reading sequence to NoneHappeningDef; FireHappeningDef differs only in the
        /// ability model and title defined in ModelDefOthers.cs.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot localRoot = null;
            localRoot = dic.Push(__m_type);
                m_type = (HappeningType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(HappeningType), localRoot);
            dic.Pop();
            if(dic.TryPush(__m_mobs)) {
                localRoot = dic;
                IDeserializationRoot localRoot0 = localRoot;
                // A node marked null gives a null list, unlike an empty list node, which gives an
                // empty list.
                if(localRoot0.isNull) {
                    m_mobs = null;
                }
                else {
                    int deserializationCount = localRoot0.listCount;
                    m_mobs = new global::System.Collections.Generic.List<HappeningMobModel>(deserializationCount);
                    for(int i = 0; i < deserializationCount; ++i) {
                        // Per-element Push and Pop keep localRoot0 back on the list node after
                        // each item.
                        localRoot0.Push(i);
                        HappeningMobModel createValue = (HappeningMobModel)ObjSerializer.DeserializeImpl(ctx, typeof(HappeningMobModel), localRoot0);
                        localRoot0.Pop();
                        m_mobs.Add(createValue);
                    }
                }
                dic.Pop();
            }
            localRoot = dic.Push(__m_badStatusMsg);
                m_badStatusMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_warningMsg);
                m_warningMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_rescuingMsg);
                m_rescuingMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_color);
                m_color = (ColorModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ColorModel), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_transmitEffect);
                m_transmitEffect = localRoot.boolValue;
            dic.Pop();
            // 'resolveSpeed' is required here too.
            localRoot = dic.Push(__m_reserveSpeed);
                m_reserveSpeed = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            if(dic.TryPush(__m_effectFileName)) {
                localRoot = dic;
                    m_effectFileName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
                dic.Pop();
            }
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            // 'v' is the only optional key after effectFileName.
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
}

    [SubClass(HappeningType.DISEASE)]
    [StaticSerializable()]
    public partial class DiseaseHappeningDef
        : RangedHappeningDef,
          IStaticSerializable

    {

    // constructors and properties. Impl in ModelDefOthers.cs
    private static DicKey __m_range = new DicKey("range");
    /// <summary>
    /// The 'range' key belongs to RangedHappeningDef, which has no Deserialize of its own, so this
    /// class reads it along with the base fields.
    /// </summary>
    private static DicKey __m_type = new DicKey("type");
    private static DicKey __m_mobs = new DicKey("happeningMobs");
    private static DicKey __m_badStatusMsg = new DicKey("badStatusMsg");
    private static DicKey __m_warningMsg = new DicKey("warningMsg");
    private static DicKey __m_rescuingMsg = new DicKey("rescuingMsg");
    private static DicKey __m_color = new DicKey("color");
    private static DicKey __m_transmitEffect = new DicKey("transmitEffect");
    private static DicKey __m_reserveSpeed = new DicKey("resolveSpeed");
    private static DicKey __m_effectFileName = new DicKey("effectFileName");
    private static DicKey __m_id = new DicKey("id");
    private static DicKey __m_compatibleVersion = new DicKey("v");

        /// <summary>
        /// Reads the required 'range' first, then the same sequence as the other happening classes.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot localRoot = null;
            // Required; GetMaxRange converts this XorInt back to an int.
            localRoot = dic.Push(__m_range);
                m_range = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            localRoot = dic.Push(__m_type);
                m_type = (HappeningType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(HappeningType), localRoot);
            dic.Pop();
            // Same optional list handling as the other happening classes.
            if(dic.TryPush(__m_mobs)) {
                localRoot = dic;
                IDeserializationRoot localRoot0 = localRoot;
                if(localRoot0.isNull) {
                    m_mobs = null;
                }
                else {
                    int deserializationCount = localRoot0.listCount;
                    m_mobs = new global::System.Collections.Generic.List<HappeningMobModel>(deserializationCount);
                    for(int i = 0; i < deserializationCount; ++i) {
                        localRoot0.Push(i);
                        HappeningMobModel createValue = (HappeningMobModel)ObjSerializer.DeserializeImpl(ctx, typeof(HappeningMobModel), localRoot0);
                        localRoot0.Pop();
                        m_mobs.Add(createValue);
                    }
                }
                dic.Pop();
            }
            localRoot = dic.Push(__m_badStatusMsg);
                m_badStatusMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_warningMsg);
                m_warningMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_rescuingMsg);
                m_rescuingMsg = (Message.Common_msg)(int)ObjSerializer.DeserializeEnum(ctx, typeof(Message.Common_msg), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_color);
                m_color = (ColorModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ColorModel), localRoot);
            dic.Pop();
            localRoot = dic.Push(__m_transmitEffect);
                m_transmitEffect = localRoot.boolValue;
            dic.Pop();
            localRoot = dic.Push(__m_reserveSpeed);
                m_reserveSpeed = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            if(dic.TryPush(__m_effectFileName)) {
                localRoot = dic;
                    m_effectFileName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), localRoot);
                dic.Pop();
            }
            localRoot = dic.Push(__m_id);
                m_id = new XorInt(localRoot.intValue, ctx);
            dic.Pop();
            // 'v' is optional and is the last key read.
            if(dic.TryPush(__m_compatibleVersion)) {
                localRoot = dic;
                    m_compatibleVersion = new XorInt(localRoot.intValue, ctx);
                dic.Pop();
            }
        }
}
}
