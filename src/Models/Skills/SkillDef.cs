// Do not edit here. This file was auto-generated.
using System;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using consts = President.Models.Defs.SkillInvokeSceneType;

namespace President.Models.Skills
{
    public partial class BoostActiveSkillCoolTimePartial : IStaticSerializable
    {
        private static DicKey __m_skillParam = new DicKey("skillParam");
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot node = dic.Push(__m_skillParam);
            this.m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), node);
            dic.Pop();

            node = dic.Push(__m_DescDef);
            this.m_DescDef = (node != null && !node.isNull) ? new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();

            node = dic.Push(__m_coolTime);
            this.m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), node);
            dic.Pop();

            if (dic.TryPush(__m_price))
            {
                this.m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_coefficient))
            {
                this.m_coefficient = new XorFloat(dic.floatValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_description))
            {
                this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_enabledSceneType))
            {
                this.m_enabledSceneType = (consts)(int)ObjSerializer.DeserializeEnum(ctx, typeof(consts), dic);
                dic.Pop();
            }
        }
    }

    public partial class BoostActiveSkillCoolTimeFull : IStaticSerializable
    {
        private static DicKey __m_skillParam = new DicKey("skillParam");
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot node = dic.Push(__m_skillParam);
            this.m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), node);
            dic.Pop();

            node = dic.Push(__m_DescDef);
            this.m_DescDef = (node != null && !node.isNull) ? new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();

            node = dic.Push(__m_coolTime);
            this.m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), node);
            dic.Pop();

            if (dic.TryPush(__m_price))
            {
                this.m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_coefficient))
            {
                this.m_coefficient = new XorFloat(dic.floatValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_description))
            {
                this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_enabledSceneType))
            {
                this.m_enabledSceneType = (consts)(int)ObjSerializer.DeserializeEnum(ctx, typeof(consts), dic);
                dic.Pop();
            }
        }
    }

    public partial class FinishAllCoin : IStaticSerializable
    {
        private static DicKey __m_skillParam = new DicKey("skillParam");
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot node = dic.Push(__m_skillParam);
            this.m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), node);
            dic.Pop();

            node = dic.Push(__m_DescDef);
            this.m_DescDef = (node != null && !node.isNull) ? new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();

            node = dic.Push(__m_coolTime);
            this.m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), node);
            dic.Pop();

            if (dic.TryPush(__m_price))
            {
                this.m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_coefficient))
            {
                this.m_coefficient = new XorFloat(dic.floatValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_description))
            {
                this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
                dic.Pop();
            }
            if (dic.TryPush(__m_enabledSceneType))
            {
                this.m_enabledSceneType = (consts)(int)ObjSerializer.DeserializeEnum(ctx, typeof(consts), dic);
                dic.Pop();
            }
        }
    }
}
