/*
 * Implements an active skill that finishes one of the user's unfinished buildings or pending
 * promotions. The target comes from GetCompletableBuildings, and the result is used in two ways:
 * HasEffect checks whether any candidate exists, and Invoke either shows the skill's not-invokable
 * alert or hands the list to InvokeSkill. Deserialize fills the fields from a keyed tree, where
 * Push and Pop pairs move the read position into a child key and back out again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    [SubClass(SkillType.COMPLETE_BUILDING_RANDOM)]
    [StaticSerializable]
    public class CompleteBuildingRandom : BuildingActiveSkill, IStaticSerializable
    {
        [SerializableField("skillParam", "アクティブスキルパラメーター")] protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return m_skillParam; } }

        #region augment

        private static readonly DicKey __m_skillParam = new DicKey("skillParam");
        private static readonly DicKey __m_DescDef = new DicKey("skillId");
        private static readonly DicKey __m_coolTime = new DicKey("coolTime");
        private static readonly DicKey __m_price = new DicKey("price");
        private static readonly DicKey __m_coefficient = new DicKey("coefficient");
        private static readonly DicKey __m_description = new DicKey("description");
        private static readonly DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

        /// <summary>
        /// skillParam, skillId and coolTime are read with Push, so they are treated as present.
        /// price, coefficient, description and enabledSceneType are read only when TryPush finds
        /// their key, so a missing key leaves the field at its current value. Each successful Push
        /// or TryPush is followed by Pop, which returns to the parent before the next key is read.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot value;

            value = dic.Push(__m_skillParam);
            m_skillParam = (BuildingsSkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingsSkillParam), value);
            dic.Pop();

            value = dic.Push(__m_DescDef);
            // A missing or null skillId gives a null reference instead of a Def reference.
            m_DescDef = (value == null || value.isNull) ? null : new Def<ActiveSkillDef>.Ref(new XorInt(Convert.ToInt32(value.intValue), ctx));
            dic.Pop();

            value = dic.Push(__m_coolTime);
            m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), value);
            dic.Pop();

            if (dic.TryPush(__m_price))
            {
                value = dic;
                m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), value);
                dic.Pop();
            }

            if (dic.TryPush(__m_coefficient))
            {
                value = dic;
                m_coefficient = new XorFloat(value.floatValue, ctx);
                dic.Pop();
            }

            if (dic.TryPush(__m_description))
            {
                value = dic;
                m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), value);
                dic.Pop();
            }

            if (dic.TryPush(__m_enabledSceneType))
            {
                value = dic;
                m_enabledSceneType = (SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(SkillInvokeSceneType), value);
                dic.Pop();
            }
        }

        #endregion

        protected override string GetDescription()
        {
            return string.Format(descDef.description);
        }

        public override SkillTargetType skillTargetType { get { return SkillTargetType.NONE; } }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // The candidate list is built first, and base.HasEffect is evaluated only when that
            // list is non-empty.
            return GetCompletableBuildings(user, building).Count > 0 && base.HasEffect(user, building);
        }

        /// <summary>
        /// The building argument is not read here, so candidates depend only on the user and on
        /// whether the session is a team game.
        /// </summary>
        private List<BuildingModel> GetCompletableBuildings(UserModel user, BuildingModel building)
        {
            var canCompleteBuildings = new List<BuildingModel>();
            // In a team game, candidates are taken from the user's team building list and must be
            // neither completable yet nor completed.
            if (Session.current.isTeamMulti)
            {
                canCompleteBuildings = user
                    .buildings
                    .teamBuildings[user]
                    .Where(x => !x.isCompletable && !x.completed)
                    .ToList();

                // For a building being promoted whose promotion is not yet completable, the
                // building it is promoted from (basePromotionModel) is the candidate. It is added
                // only if it is not already in the list.
                var promotioningBuildings = user
                    .buildings
                    .teamBuildings[user]
                    .Where(x => x.isPromoting && !x.isPromotionCompletable);
                foreach (var pb in promotioningBuildings)
                {
                    if (!canCompleteBuildings.Contains(pb.basePromotionModel))
                    {
                        canCompleteBuildings.Add(pb.basePromotionModel);
                    }
                }
            }
            else
            {
                // Outside team play, the session-wide incomplete list for this user is filtered to
                // entries that are not already completable. Promoting bases are then appended
                // without a duplicate check.
                canCompleteBuildings = Session
                    .current
                    .buildings
                    .incompleteBuildings[user]
                    .Where(x => !x.isCompletable)
                    .ToList();

                var promotioningBuildings = user
                    .buildings
                    .promotingBuildings[user]
                    .Where(x => !x.isPromotionCompletable);

                if (promotioningBuildings.Any())
                {
                    foreach (var pb in promotioningBuildings)
                    {
                        canCompleteBuildings.Add(pb.basePromotionModel);
                    }
                }
            }

            return canCompleteBuildings;
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            var canCompleteBuildings = GetCompletableBuildings(user, building);

            // With no candidates, the first not-invokable message is shown, and PrepareActiveSkill
            // is called without PriceCheck being reached.
            if (!canCompleteBuildings.Any())
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
            }
            else
            {
                InvokeSkill(user, building, canCompleteBuildings);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change how the target is picked or applied once the candidate
        /// list is known to be non-empty.
        /// </summary>
        public virtual void InvokeSkill(UserModel user, BuildingModel building, List<BuildingModel> canCompleteBuildings)
        {
            // Choose is given a list that Invoke has checked is non-empty.
            var targetBuilding = canCompleteBuildings.Choose();

            // The completion call runs inside the first callback of PriceCheck, and
            // building.PrepareActiveSkill is passed as the second callback.
            PriceCheck(user, building,
                () => user.GetCompleteBuildingRandomActiveSkill(building, targetBuilding),
                building.PrepareActiveSkill);
        }

        /// <summary>
        /// cameraTime and removeTime are exposed as plain ints converted from their stored values.
        /// </summary>
        public class BuildingsSkillParam : BuildingActiveSkill.SkillParam
        {
            [SerializableField("cameraTime", "カメラの移動タイム")] protected XorInt m_cameraTime;
            [SerializableField("removeTime", "完成遅延タイム")] protected XorInt m_removeTime;

            public int cameraTime { get { return m_cameraTime; } }
            public int removeTime { get { return m_removeTime; } }
        }
    }
}
