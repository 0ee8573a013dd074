/*
 * Defines a skill that resolves pending happenings on several buildings in one action. IsInvocable
 * refuses while the session has no happenings at all. Invoke collects the target buildings and,
 * when there are none, shows an alert and calls PrepareActiveSkill. Otherwise it passes them to
 * GetSolveAllHappeningActiveSkill through PriceCheck. The parameter block carries only a
 * completeTitle string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.SOLVE_ALL_HAPPENING)]
    [StaticSerializable]
    public class SolveAllHappeningActiveSkill : BuildingActiveSkill, IStaticSerializable
    {
        public SolveAllHappeningActiveSkill()
        {
        }

        private static DicKey __m_skillParam = new DicKey("skillParam");
        private static DicKey __m_DescDef = new DicKey("skillId");
        private static DicKey __m_coolTime = new DicKey("coolTime");
        private static DicKey __m_price = new DicKey("price");
        private static DicKey __m_coefficient = new DicKey("coefficient");
        private static DicKey __m_description = new DicKey("description");
        private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        /// <summary>
        /// skillParam, skillId and coolTime are read with Push and expected to be present; the
        /// remaining keys are optional.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            var tmp = dic.Push(__m_skillParam); m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), tmp); dic.Pop();
            tmp = dic.Push(__m_DescDef); m_DescDef = tmp != null && !tmp.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(tmp.intValue), ctx)) : null; dic.Pop();
            tmp = dic.Push(__m_coolTime); m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), tmp); dic.Pop();
            if (dic.TryPush(__m_price)) { var tmp1 = dic; m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), tmp1); dic.Pop(); }
            if (dic.TryPush(__m_coefficient)) { var tmp2 = dic; m_coefficient = new XorFloat(tmp2.floatValue, ctx); dic.Pop(); }
            if (dic.TryPush(__m_description)) { var tmp3 = dic; m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), tmp3); dic.Pop(); }
            if (dic.TryPush(__m_enabledSceneType)) { var tmp4 = dic; m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), tmp4); dic.Pop(); }
        }

        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        /// <summary>
        /// The new modifier hides the base member of the same name, so access through the base type
        /// does not see this value.
        /// </summary>
        public new BuildingsSkillParam skillParam
        {
            get { return m_skillParam; }
        }

        /// <summary>
        /// The description is formatted with no arguments, so its text must hold no placeholders.
        /// </summary>
        protected override string GetDescription()
        {
            return string.Format(descDef.description
                                 );
        }

        public class BuildingsSkillParam
        {
            public BuildingsSkillParam()
            {
            }
            [SerializableField("completeTitle", "解決タイトルアセットバンドル名")]
            protected string m_completeTitle;
            public string completeTitle
            {
                get { return m_completeTitle; }
            }
        }
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var targetBuildingList = new List<BuildingModel>();

            // In team play, only the user's team's buildings that have a happening count.
            // Otherwise every happening in the session contributes its building, one entry per
            // happening, so a building with two happenings appears twice.
            if (Session.current.isTeamMulti)
            {
                targetBuildingList = user.buildings.teamBuildings[user].Where(x => x.hasHappening).ToList();
            }
            else
            {
                targetBuildingList = Session.current.happenings.Select(x => x.building).ToList();
            }
            // This check is still needed after IsInvocable: in team play the session can have
            // happenings while none are on the user's team's buildings.
            if (!targetBuildingList.Any())
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();

                return;
            }

            PriceCheck(user, building
                       , () => user.GetSolveAllHappeningActiveSkill(building, targetBuildingList)
                       , building.PrepareActiveSkill
                      );
        }

        public override bool IsInvocable(UserModel invoker, BuildingModel building)
        {
            // This is checked before the base rules, so a session without happenings rejects the
            // skill without consulting them.
            if (!Session.current.happenings.Any())
            {
                return false;
            }
            return base.IsInvocable(invoker, building);
        }
    }
}
