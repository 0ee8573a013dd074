/*
 * Reads a skill that completes several randomly chosen buildings from a serialized dictionary,
 * then applies it on invocation. When invoked, it shuffles the candidate buildings, keeps as many
 * as the skill parameter's value, and routes the completion of those buildings through the
 * inherited price check. InvokeSkill reads m_skillParam, which Deserialize fills from the
 * skillParam key.
 */
using President.Models.Actions;
using President.Models.Defs;
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Skills
{
    [SubClass(SkillType.COMPLETE_BUILDINGS_RANDOM)]
    [StaticSerializable]
    public class CompleteBuildingsRandom : CompleteBuildingRandom, IStaticSerializable
    {
        private static DicKey __m_skillParam = new DicKey("skillParam");
        /// <summary>
        /// The key text differs from the field name, so m_DescDef is read from the skillId entry.
        /// </summary>
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot obj = null;
            obj = dic.Push(__m_skillParam);
            m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), obj);
            dic.Pop();
            obj = dic.Push(__m_DescDef);
            // A missing or null entry leaves m_DescDef null; otherwise the integer becomes a
            // reference wrapped in an XorInt built with the context.
            m_DescDef = obj != null && !obj.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(obj.intValue), ctx)) : null;
            dic.Pop();
            obj = dic.Push(__m_coolTime);
            m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), obj);
            dic.Pop();
            // The remaining keys are optional: Pop runs only when TryPush succeeded, and an absent
            // key leaves its field unchanged.
            if (dic.TryPush(__m_price))
            {
                obj = dic;
                m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), obj);
                dic.Pop();
            }
            if (dic.TryPush(__m_coefficient))
            {
                obj = dic;
                m_coefficient = new XorFloat(obj.floatValue, ctx);
                dic.Pop();
            }
            if (dic.TryPush(__m_description))
            {
                obj = dic;
                m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), obj);
                dic.Pop();
            }
            if (dic.TryPush(__m_enabledSceneType))
            {
                obj = dic;
                m_enabledSceneType = (SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(SkillInvokeSceneType), obj);
                dic.Pop();
            }
        }

        public override void InvokeSkill(UserModel user, BuildingModel building, List<BuildingModel> canCompleteBuildings)
        {
            canCompleteBuildings.Shuffle();
            // Taking from the shuffled list gives a random subset; a value of 3 with 5 candidates
            // yields 3 buildings, with 2 candidates both.
            var targets = canCompleteBuildings
                .Take((int)m_skillParam.value)
                .ToList();

            // The completion is wrapped in a lambda, so the action is built only if PriceCheck
            // calls it, using the targets chosen above.
            PriceCheck(user, building, () => CompleteBuildingRandomActionExtensions.GetCompleteBuildingRandomsActiveSkill(user, building, targets), building.PrepareActiveSkill);
        }
    }
}
