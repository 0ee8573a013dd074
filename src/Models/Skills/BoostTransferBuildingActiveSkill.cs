/*
 * Defines a building skill that works only in a multiplayer session and, when the price check
 * passes, calls BoostTransferBuilding on the user for the building. Deserialize loads the shared
 * skill settings. Invoke first checks that the user's latest reserved storage building is still
 * pending. If it is not, Invoke shows an alert and calls PrepareActiveSkill on the building.
 * Otherwise it hands the boost to PriceCheck, passing PrepareActiveSkill as the second callback.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    [StaticSerializable]
    [SubClass(SkillType.BOOST_TRANSFER_BUILDING)]
    public class BoostTransferBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
    {
        public BoostTransferBuildingActiveSkill()
        {
        }

        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        /// <summary>
        /// Reads skillId and coolTime with Push, so both keys are expected. Price, coefficient,
        /// description and enabledSceneType use TryPush and keep their current values when the key
        /// is absent. Each Push or successful TryPush is paired with a Pop, which returns the
        /// reader to the parent before the next key.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // A missing or explicit-null skillId leaves m_DescDef null. Otherwise the id is
            // wrapped in an XorInt bound to ctx before the reference is built.
            var tmp = dic.Push(__m_DescDef); m_DescDef = tmp != null && !tmp.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            tmp = dic.Push(__m_coolTime); m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), tmp); dic.Pop();
            if (dic.TryPush(__m_price)) { var tmp1 = dic; m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), tmp1); dic.Pop(); }
            if (dic.TryPush(__m_coefficient)) { var tmp2 = dic; m_coefficient = new XorFloat(tmp2.floatValue, ctx); dic.Pop(); }
            if (dic.TryPush(__m_description)) { var tmp3 = dic; m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), tmp3); dic.Pop(); }
            if (dic.TryPush(__m_enabledSceneType)) { var tmp4 = dic; m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), tmp4); dic.Pop(); }
        }

        /// <summary>
        /// Formats the description with no arguments, which only collapses doubled braces, so the
        /// text must contain no placeholders such as {0}.
        /// </summary>
        protected override string GetDescription()
        {
            return string.Format(descDef.description
                                 );
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            // Takes the reserved building with the latest displayedAt. If even that one lies
            // before the current time, every reserved building does, so the single comparison
            // below covers them all.
            ReservedStorageBuildingModel storageBuildingModel = user.reservedBuildings.MaxOrDefault(x => x.displayedAt);

            if (storageBuildingModel == null || storageBuildingModel.displayedAt < TimeProvider.time)
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            PriceCheck(user, building
                       , () => user.BoostTransferBuilding(building)
                       , building.PrepareActiveSkill
                      );
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            return Session.current.isMulti;
        }

        public override bool IsActive()
        {
            return Session.current.isMulti;
        }
    }
}
