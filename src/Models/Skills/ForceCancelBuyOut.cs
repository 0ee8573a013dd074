/*
 * Defines the skill registered for SkillType.FORCE_CANCEL_BUY_OUT, which is usable and active only
 * in multiplayer sessions. GetInfo scans the invoking user's buildings (the team's set in team
 * multiplayer, otherwise the user's own set). It keeps those that Session.current.buyouts is
 * targeting and returns their hashes and versions as two index-aligned lists. Invoke uses the same
 * scan. With no targeted buildings it alerts and resets the skill; otherwise it routes the cancel
 * request through PriceCheck. HasEffect also requires at least one targeted building.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Actions;
using President.Models.Defs;

#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414

namespace President.Models.Skills
{
    [SubClass(SkillType.FORCE_CANCEL_BUY_OUT)]
    [StaticSerializable]
    public class ForceCancelBuyOut : 
        DefalutBuildingActiveSkill
        , IStaticSerializable
    {		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// Same keyed read order as other building skills. The first three keys are required
			// pushes; the last four are optional and are skipped when absent.
			IDeserializationRoot __self = null;
			 __self = dic.Push(__m_skillParam); 
			m_skillParam = (President.Models.Defs.BuildingActiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(President.Models.Defs.BuildingActiveSkill.SkillParam), __self);
			dic.Pop(); 
			 __self = dic.Push(__m_DescDef); 
			m_DescDef = __self != null && !__self.isNull? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(__self.intValue), ctx)) : null;
			dic.Pop(); 
			 __self = dic.Push(__m_coolTime); 
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), __self);
			dic.Pop(); 
			if (dic.TryPush(__m_price))
			{
				__self = dic;
				m_price = (PriceModel)ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), __self);
				dic.Pop();
			}
			if (dic.TryPush(__m_coefficient))
			{
				__self = dic;
				m_coefficient = new XorFloat(__self.floatValue, ctx);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				__self = dic;
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __self);
				dic.Pop();
			}
			if (dic.TryPush(__m_enabledSceneType))
			{
				__self = dic;
				m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), __self);
				dic.Pop();
			}
		}

		/// <summary>
		/// The definition reference is read from the "skillId" key.
		/// </summary>
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_coolTime = new DicKey("coolTime");
		private static DicKey __m_price = new DicKey("price");
		private static DicKey __m_coefficient = new DicKey("coefficient");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");
        protected override string GetDescription()
        {
            // Substitutes skillParam.value into placeholder {0} of the definition's description.
            return string.Format(descDef.description, skillParam.value);
        }

        public override SkillTargetType skillTargetType
        {
            get { return SkillTargetType.NONE; }
        }

        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // GetInfo runs first, so base.HasEffect is consulted only when at least one building
            // is being targeted.
            return GetInfo(user, building).first.Count > 0 && base.HasEffect(user, building);
        }

        /// <summary>
        /// Returns the hashes in first and the versions in second, aligned by index. For example,
        /// if buildings A and C are targeted and B is not, the result is [A.hash, C.hash] and
        /// [A.version, C.version].
        /// </summary>
        private CTuple<System.Collections.Generic.List<string>, System.Collections.Generic.List<int>> GetInfo(UserModel user, BuildingModel building)
        {
            var hashList = new System.Collections.Generic.List<string>();
            var versionList = new System.Collections.Generic.List<int>();
            // In team multiplayer, the building set is looked up by the user object; otherwise it
            // is looked up by user.id.
            var buildings = Session.current.isTeamMulti
                ? user.buildings.teamBuildings[user]
                : user.buildings.userBuildings[user.id];

            foreach (var buildingModel in buildings)
            {
                if (Session.current.buyouts.IsTargeting(buildingModel))
                {
                    hashList.Add(buildingModel.hash);
                    versionList.Add(buildingModel.version);
                }
            }

            return CTuple.Create(hashList, versionList);
        }

        public override void Invoke(UserModel user, BuildingModel building)
        {
            var info = GetInfo(user,building);
            var hashList = info.first;
            var versionList = info.second;
            // With nothing to cancel, the skill shows the first not-invokable message with an
            // empty callback. It then calls PrepareActiveSkill directly, without a price check.
            if (hashList.Count() == 0)
            {
                var message = descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
            }
            else
            {
                // The lambda captures the lists built by this call's own scan, so the cancel
                // request uses the hashes and versions gathered at invocation time.
                PriceCheck(user, building, () => user.forceCancelBuyoutBySkill(building, hashList, versionList), building.PrepareActiveSkill);
            }
        }

        /// <summary>
        /// Depends only on the session being multiplayer; invoker and building are not examined.
        /// </summary>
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
