/*
 * Defines condition types that each turn one aspect of a user's state into a long through
 * GetCurrentValue: level, electricity or water rate, land range, or shortages of water or power
 * among buildings. Each class is registered under a ConditionType by the SubClass attribute and
 * fills its fields from a serialized dictionary in its own Deserialize, where keys that are absent
 * leave defaults in place. The shortage and sufficiency conditions report only 0 or 1 and override
 * GetTargetValue to return 1, so they act as pass/fail checks. Classes that also implement
 * IPlacementCondition expose GetTarget, which returns a building still short of a resource.
 * EnoughResourcesCondition keeps state between calls: GetDescription and GetIcon read flags
 * written by GetCurrentValue, so GetCurrentValue must run first for them to reflect the user.
 */
using System;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// レベルによる条件。
    /// </summary>
    [SubClass(ConditionType.LEVEL), StaticSerializable]
    public class LevelCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// Keys that Deserialize looks up. "value" fills m_value, "desc" fills description and
        /// "prog" fills progress; these fields are inherited, since none of them is declared in
        /// this class.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Reads a key only if it is present. TryPush enters that child, the field is set from it,
        /// and Pop returns to the parent before the next key is tried. Any subset of the keys may
        /// appear, and a field whose key is absent keeps its current value.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                // The value is read as an XorLong through the general object deserializer, unlike
                // id, which is read directly as an int.
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                // A string node is taken as is; any other node shape is handed to the general
                // deserializer and the result is cast to string.
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override SpriteRepresentation GetIcon()
        {
            // A fixed UI sprite name, so the icon depends on neither the user nor the target
            // value.
            return SpriteRepresentation.UI("CB_UI_Icon_Population02_A_001");
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Returns the level number unchanged, so the target for this condition is expressed on
            // the same level scale.
            return user.level.value;
        }

        public override string GetDescription()
        {
            // The localized message is a format string whose placeholder receives a people count,
            // not a level number.
            string desc = GameString.GetString(Message.Common_msg.REMODEL_PEOPLE_REQUIRE_LIMIT);
            // The inherited value is cast to int and used as a LevelDef key. For example, a value
            // of 5 shows the people figure defined for level 5.
            desc = string.Format(desc, Def<LevelDef>.Get((int)value).people);
            return desc;
        }
    }


    /// <summary>
    /// 電力量による条件。
    /// </summary>
    [SubClass(ConditionType.ELECTRICITY), StaticSerializable]
    public class ElectricityCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary> 値がこれ未満であることを条件にする。 </summary>
        [SerializableField("under", "未満"), Optional]
        protected XorInt m_under = -1;
        /// <summary> 値がこれより大きいことを条件にする。 </summary>
        [SerializableField("over", "より大きい"), Optional]
        protected XorInt m_over = -1;
        /// <summary> 値がこれと等しいことを条件にする。 </summary>
        [SerializableField("equal", "イコール"), Optional]
        protected XorInt m_equal = -1;

        /// <summary>
        /// The first three keys use the same names as the SerializableField attributes on m_under,
        /// m_over and m_equal; the rest match the keys of the other conditions in this file.
        /// </summary>
        private static DicKey __m_under = new DicKey("under");
        private static DicKey __m_over = new DicKey("over");
        private static DicKey __m_equal = new DicKey("equal");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Thresholds are read first, and each XorInt is built from the stored int together with
        /// the serialization context. A threshold whose key is missing keeps its -1 default, which
        /// GetCurrentValue treats as unset.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__m_under))
            {
                m_under = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_over))
            {
                m_over = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_equal))
            {
                m_equal = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // GetTargetValue fills the placeholder of the localized mission-trigger message; the
            // deserialized desc field is not consulted here.
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_ELECTRICITY), GetTargetValue());
        }

        public override string GetSkillDescription()
        {
            // Uses the passive-skill variant of the message, with the same target value inserted.
            return string.Format(GameString.GetString(Message.Common_msg.PASSIVESKILL_TRIGGER_ELECTRICITY), GetTargetValue());
        }

        public override SpriteRepresentation GetIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Electric02_A_001");
        }

        /// <summary>
        /// Returns 1 when the rate satisfies the configured thresholds and 0 otherwise, where -1
        /// marks a threshold as unset. m_under takes precedence, and m_over is applied with it when
        /// both are set. m_equal is consulted only when m_under and m_over are both -1, and with no
        /// threshold set the result is 0. Because -1 is the marker, it cannot serve as a real
        /// threshold.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Scaling by 100 lets whole-number thresholds be compared on a percentage scale. For
            // example, a rate of 0.45 gives r = 45.
            var r = user.electricity.rate * 100;
            if ((int)m_under != -1)
            {
                // Both bounds give an open interval. With under = 80 and over = 20, r = 50 gives
                // 1, while r = 80 and r = 20 both give 0.
                if ((int)m_over != -1)
                {
                    if(!isOver(r)) { return 0; }
                    return isUnder(r) ? 1 : 0;
                }
                // Upper bound alone: with under = 30, r = 25 gives 1 and r = 30 gives 0.
                return isUnder(r) ? 1 : 0;
            }
            if ((int)m_over != -1)
            {
                if ((int)m_under != -1)
                {
                    if (!isUnder(r)) { return 0; }
                    return isOver(r) ? 1 : 0;
                }
                // Lower bound alone: with over = 60, r = 60 gives 0 and r = 60.5 gives 1.
                return isOver(r) ? 1 : 0;
            }
            if ((int)m_equal != -1)
            {
                // The int threshold is compared exactly with the float r, so equal = 50 matches r
                // = 50 but not r = 50.3.
                return (int)m_equal == r ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// Both helpers use strict comparisons, so a rate lying exactly on a bound fails that
        /// bound.
        /// </summary>
        bool isOver(float rate) { return (int)m_over < rate; }
        bool isUnder(float rate) { return rate < (int)m_under; }
    }


    /// <summary>
    /// 水量による条件。
    /// </summary>
    [SubClass(ConditionType.WATER), StaticSerializable]
    public class WaterCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary> 値がこれ未満であることを条件にする。 </summary>
        [SerializableField("under", "未満"), Optional]
        protected XorInt m_under = -1;
        /// <summary> 値がこれより大きいことを条件にする。 </summary>
        [SerializableField("over", "より大きい"), Optional]
        protected XorInt m_over = -1;
        /// <summary> 値がこれと等しいことを条件にする。 </summary>
        [SerializableField("equal", "イコール"), Optional]
        protected XorInt m_equal = -1;

        /// <summary>
        /// The same key set, in the same order, as ElectricityCondition; the threshold keys match
        /// the SerializableField names above.
        /// </summary>
        private static DicKey __m_under = new DicKey("under");
        private static DicKey __m_over = new DicKey("over");
        private static DicKey __m_equal = new DicKey("equal");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Same shape as ElectricityCondition's deserializer. Thresholds with absent keys stay at
        /// -1, and the shared keys are read into inherited fields.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__m_under))
            {
                m_under = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_over))
            {
                m_over = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_equal))
            {
                m_equal = new XorInt(dic.intValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // The water mission-trigger message, with the target value inserted into its
            // placeholder.
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_WATER), GetTargetValue());
        }

        public override string GetSkillDescription()
        {
            // The passive-skill wording for the water trigger, formatted with the same target
            // value.
            return string.Format(GameString.GetString(Message.Common_msg.PASSIVESKILL_TRIGGER_WATER), GetTargetValue());
        }

        public override SpriteRepresentation GetIcon()
        {
            // A fixed water sprite, the same name EnoughResourcesCondition uses when water or both
            // resources are short.
            return SpriteRepresentation.UI("CB_UI_Icon_Water02_A_001");
        }

        /// <summary>
        /// Applies the same threshold rules as ElectricityCondition.GetCurrentValue, but to the
        /// water rate.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // For example, a water rate of 0.9 gives r = 90. With under = 100 and over = -1 that
            // yields 1; with under = 90 it yields 0, because the comparison is strict.
            var r = user.water.rate * 100;
            if ((int)m_under != -1)
            {
                if ((int)m_over != -1)
                {
                    if (!isOver(r)) { return 0; }
                    return isUnder(r) ? 1 : 0;
                }
                return isUnder(r) ? 1 : 0;
            }
            if ((int)m_over != -1)
            {
                if ((int)m_under != -1)
                {
                    if (!isUnder(r)) { return 0; }
                    return isOver(r) ? 1 : 0;
                }
                return isOver(r) ? 1 : 0;
            }
            if ((int)m_equal != -1)
            {
                // Exact int-to-float equality, as in the electricity variant; this is reached only
                // when under and over are both -1.
                return (int)m_equal == r ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// Strict comparisons against the cast thresholds, so r = 40 does not pass over = 40.
        /// </summary>
        bool isOver(float rate) { return (int)m_over < rate; }
        bool isUnder(float rate) { return rate < (int)m_under; }
    }


    /// <summary>
    /// 拡張可能範囲による条件。
    /// </summary>
    [SubClass(ConditionType.LAND_RANGE), StaticSerializable]
    public class LandRangeCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// Only the shared keys are read; this condition has no threshold fields of its own.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Fills only the inherited fields, leaving each one untouched when its key is absent.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // The message is returned unformatted, with no target value inserted, unlike the
            // electricity and water descriptions.
            return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_LAND_RANGE);
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Progress is the longer side of the user's range rectangle. For example, width 12 and
            // height 8 give 12.
            RectArea rectArea = user.area.range;
            return Mathf.Max(rectArea.width, user.area.range.height);
        }
    }


    /// <summary>
    /// Registered under BUYOUT. GetCurrentValue returns 1 whatever the user's state, so the
    /// reported progress is fixed.
    /// </summary>
    [SubClass(ConditionType.BUYOUT), StaticSerializable]
    public class BuyoutCondition : TargetUserCondtion, IStaticSerializable
    {
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Reads the shared keys in the same way as the other conditions; Pop after each successful
        /// TryPush keeps every lookup at the parent node.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // Coin mission message with the target value. BuyoutBattleFirstCondition and
            // BuyoutBattleLastCondition use the same message and icon.
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_COIN), GetTargetValue());
        }

        public override SpriteRepresentation GetIcon()
        {
            // Coin sprite, shared by all three buyout conditions.
            return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
        }

        public override long GetCurrentValue(UserModel user)
        {
            // A constant 1, independent of the user model.
            return 1;
        }
    }


    /// <summary>
    /// Registered under BUYOUTBATTLEFIRST, with behaviour identical to BuyoutCondition apart from
    /// the registered type.
    /// </summary>
    [SubClass(ConditionType.BUYOUTBATTLEFIRST), StaticSerializable]
    public class BuyoutBattleFirstCondition : TargetUserCondtion, IStaticSerializable
    {
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// The same optional-key reading as the other conditions; missing keys keep the inherited
        /// defaults.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // The same coin message and target value as BuyoutCondition.
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_COIN), GetTargetValue());
        }

        public override SpriteRepresentation GetIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
        }

        public override long GetCurrentValue(UserModel user)
        {
            // A constant 1; nothing about the user is read.
            return 1;
        }
    }

    /// <summary>
    /// Registered under BUYOUTBATTLELAST, with members matching BuyoutBattleFirstCondition.
    /// </summary>
    [SubClass(ConditionType.BUYOUTBATTLELAST), StaticSerializable]
    public class BuyoutBattleLastCondition : TargetUserCondtion, IStaticSerializable
    {
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Shared-key deserializer, the same as in the other buyout conditions.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            // The same coin message formatting as the other buyout conditions.
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_COIN), GetTargetValue());
        }

        public override SpriteRepresentation GetIcon()
        {
            return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
        }

        public override long GetCurrentValue(UserModel user)
        {
            // A constant 1, as in the other buyout conditions.
            return 1;
        }
    }

    /// <summary>
    /// 買い物画面を見るための条件
    /// </summary>
    [SubClass(ConditionType.SHOP_BUTTON), StaticSerializable]
    public class ViewPageCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// The progress one view of the shop screen adds.
        /// </summary>
        public const int SHOP = 1;

        /// <summary>
        /// Keys for the inherited fields only; SHOP is a constant and is not deserialized.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Reads the inherited fields from whichever of the shared keys are present.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// A constant 0: GetCurrentValue never derives progress for this condition from the user
        /// model.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            return 0;
        }
    }

    /// <summary>
    /// 水が不足しているかどうか。
    /// </summary>
    [SubClass(ConditionType.SHORTAGE_WATER), StaticSerializable]
    public class LessWaterCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// Shared keys; "value" here carries the count threshold used by GetCurrentValue.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Optional-key reading into the inherited fields, as in the other conditions.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// The target is fixed at 1, so the configured value is not a target here; GetCurrentValue
        /// uses it as a count threshold, making the result pass/fail.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Counts road-connected buildings that are short of water and returns 1 once the count
            // reaches value. With value = 3, two such buildings give 0 and three give 1. A value
            // of 0 or less always gives 1, since a count is never negative.
            return user.buildings.GetShortWaterConnectedToRoadBuildings().Count() < value ? 0 : 1;
        }
    }

    /// <summary>
    /// 電力量が不足しているかどうか。
    /// </summary>
    [SubClass(ConditionType.SHORTAGE_ELECTRICITY), StaticSerializable]
    public class LessElectricityCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// Shared keys; the deserialized value acts as a threshold on the number of buildings short
        /// of power.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Reads the inherited fields; a missing "value" leaves the threshold at whatever the field
        /// already held.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// A fixed target of 1, pairing with the 0/1 result below.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Returns 1 when at least value road-connected buildings are short of power. For
            // example, value 2 with one such building gives 0.
            return user.buildings.GetShortPowerConnectedToRoadBuildings().Count() < value ? 0 : 1;
        }
    }

    /// <summary>
    /// 資源が不足しているかどうか。
    /// </summary>
    [SubClass(ConditionType.SHORTAGE_RESOURCES), StaticSerializable]
    public class LessResourcesCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// Shared keys; value is the threshold on the combined shortage count.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// The same optional-key reading as the other shortage conditions.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// A fixed target of 1, so the condition is met exactly when GetCurrentValue returns 1.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Addition binds tighter than <, so the sum of both counts is compared with value. For
            // example, 1 power-short and 2 water-short buildings give 3, which meets value = 3. A
            // building present in both sequences adds to both counts.
            return user.buildings.GetShortPowerConnectedToRoadBuildings().Count()
                + user.buildings.GetShortWaterConnectedToRoadBuildings().Count() < value ? 0 : 1;
        }
    }

    /// <summary>
    /// 水資源が足りているかどうか。
    /// </summary>
    [SubClass(ConditionType.ENOUGH_WATER), StaticSerializable]
    public class EnoughWaterCondition : TargetUserCondtion, IStaticSerializable, IPlacementCondition
    {
        /// <summary>
        /// Shared keys. value is deserialized but not used by this class's GetCurrentValue or
        /// GetTargetValue.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Optional-key reading into the inherited fields.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// A target of 1 matches the 0/1 result of GetCurrentValue.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Returns 1 only when no road-connected building is short of water; Any stops at the
            // first building it finds.
            return user.buildings.GetShortWaterConnectedToRoadBuildings().Any() ? 0 : 1;
        }


        /// <summary>
        /// Draws on the same sequence as GetCurrentValue, so this returns null exactly when the
        /// current value is 1, and otherwise returns the first short building.
        /// </summary>
        public BuildingModel GetTarget(UserModel user)
        {
            return user.buildings.GetShortWaterConnectedToRoadBuildings().FirstOrDefault();
        }
    }

    /// <summary>
    /// 電力量が足りているかどうか。
    /// </summary>
    [SubClass(ConditionType.ENOUGH_ELECTRICITY), StaticSerializable]
    public class EnoughElectricityCondition : TargetUserCondtion, IStaticSerializable, IPlacementCondition
    {
        /// <summary>
        /// Shared keys; as in EnoughWaterCondition, value plays no part in the result.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Reads the inherited fields in the common key order.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// A fixed target of 1, paired with the pass/fail result.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(UserModel user)
        {
            // Returns 1 only when no road-connected building is short of power.
            return user.buildings.GetShortPowerConnectedToRoadBuildings().Any() ? 0 : 1;
        }

        public BuildingModel GetTarget(UserModel user)
        {
            // The first road-connected building short of power, or null when there is none, which
            // matches a current value of 1.
            return user.buildings.GetShortPowerConnectedToRoadBuildings().FirstOrDefault();
        }
    }

    /// <summary>
    /// 資源が足りているかどうか。
    /// </summary>
    [SubClass(ConditionType.ENOUGH_RESOURCES), StaticSerializable]
    public class EnoughResourcesCondition : TargetUserCondtion, IStaticSerializable, IPlacementCondition
    {
        /// <summary>
        /// Cached results, written only by GetCurrentValue and read by GetDescription and GetIcon.
        /// Both start false, so before the first evaluation the description and icon report both
        /// resources as short.
        /// </summary>
        bool m_enoughWater = false;
        bool m_enoughPower = false;

        /// <summary>
        /// Shared keys; the two flags above are not serialized.
        /// </summary>
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Fills the inherited fields only; m_enoughWater and m_enoughPower keep their values from
        /// the last evaluation.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            if (dic.TryPush(__id))
            {
                id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        /// <summary>
        /// The text is chosen from the flags set by the last GetCurrentValue call, as literal
        /// Japanese strings rather than GameString messages.
        /// </summary>
        public override string GetDescription()
        {
            string text;
            if(!m_enoughPower && !m_enoughWater)
            {
                // string.Format with no arguments returns the text unchanged, since it contains no
                // placeholders.
                text = string.Format("給水所、発電所を建てる");
            }
            else if (!m_enoughPower)
            {
                text = string.Format("発電所を建てる");
            }
            else if (!m_enoughWater)
            {
                text = string.Format("給水所を建てる");
            }
            else
            {
                // The fallback text used when both flags are true, that is, after an evaluation in
                // which nothing was short.
                text = string.Format("到達しないはず");
            }
            return text;
        }

        /// <summary>
        /// Picks the sprite from the cached flags, in the same branch order as GetDescription.
        /// </summary>
        public override SpriteRepresentation GetIcon()
        {
            string resName;
            if (!m_enoughPower && !m_enoughWater)
            {
                // When both resources are short, the water sprite is shown.
                resName =  "CB_UI_Icon_Water02_A_001";
            }
            else if (!m_enoughPower)
            {
                resName =  "CB_UI_Icon_Electric02_A_001";
            }
            else if (!m_enoughWater)
            {
                resName =  "CB_UI_Icon_Water02_A_001";
            }
            else
            {
                // When nothing is short, the sprite name is empty.
                resName = String.Empty;
            }
            return SpriteRepresentation.UI(resName);
        }

        /// <summary>
        /// A fixed target of 1, so the condition passes when GetCurrentValue returns 1.
        /// </summary>
        public override long GetTargetValue()
        {
            return 1;
        }

        /// <summary>
        /// Checks all buildings short of power or water, not only road-connected ones. A building
        /// counted here need not be one that GetTarget can return.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Storing the flags here is what keeps GetDescription and GetIcon in step with the
            // latest evaluation.
            m_enoughPower = !user.buildings.GetShortPowerBuildings().Any();
            m_enoughWater = !user.buildings.GetShortWaterBuildings().Any();
            return (m_enoughWater && m_enoughPower) ? 1 : 0;
        }


        /// <summary>
        /// Prefers a building short of power and falls back to one short of water. It returns null
        /// when no road-connected building is short of either.
        /// </summary>
        public BuildingModel GetTarget(UserModel user)
        {
            return user.buildings.GetShortPowerConnectedToRoadBuildings().FirstOrDefault() ?? user.buildings.GetShortWaterConnectedToRoadBuildings().FirstOrDefault();
        }
    }
}
