/*
 * Lets a building skill force-cancel buyouts on a list of buildings given by hash. The constructor
 * records the given hashes and secondary versions. For each building it also records the hash of
 * its latest buyout, and in solo play that buyout's branch version. ExecuteImpl looks up each
 * building's latest buyout again at execution time. It removes that buyout from the session and
 * calls BuyoutForceCanceled with the buyout's target building and user. It then marks the session
 * dirty and emits SKILL_INVOKE with the cancelled targets and an empty callback.
 */
namespace President.Models
{
    using System.Collections.Generic;
    using UnityEngine;

    using MessagePack;

    using Grid;
    using President.Models.Skills;

    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_forceCancelBuyout)]
    public class CancelBuyoutSkillAction : ActiveSkillAction
    {
        [SerializableField("hashList")]
        protected List<string> m_hashList;

        [SerializableField("buyoutHashList")]
        protected List<string> m_buyoutHashList;

        [SerializableField("versionList")]
        protected List<int> m_versionList;

        [SerializableField("secondaryVersionList")]
        protected List<int> m_secondaryVersionList;

        public CancelBuyoutSkillAction() : base()
        {
            // Every list starts empty, so a default-constructed action serializes empty lists
            // rather than nulls.
            m_hashList = new List<string>();
            m_buyoutHashList = new List<string>();
            m_versionList = new List<int>();
            m_secondaryVersionList = new List<int>();
        }

        public CancelBuyoutSkillAction(BuildingModel building, List<string> hashList, List<int> secondaryVersionList) : base(building)
        {
            // The caller's lists are stored as given and not copied.
            m_hashList = hashList;
            m_secondaryVersionList = secondaryVersionList;
            m_buyoutHashList = new List<string>();
            m_versionList = new List<int>();
            
            foreach (var hash in m_hashList)
            {
                var building2 = Session.current.user.buildings.GetByHash(hash);
                BuyoutBuildingModel buyout = Session.current.buyouts.GetLatestBuyoutModel(building2);

                m_buyoutHashList.Add(buyout.hash);
                // The version list is filled only outside team multiplay. In team play it stays
                // empty, so its length need not match the hash list.
                if (!Session.current.isTeamMulti)
                {
                    m_versionList.Add(buyout.GetBranch(Session.current.user.buildings).version);
                }
            }
        }

        public override bool PrepareImpl(UserModel user)
        {
            // Always succeeds. Buyouts are looked up only in ExecuteImpl.
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            List<BuildingModel> targetBuildings = new List<BuildingModel>();

            foreach (var hash in m_hashList)
            {
                var building = Session.current.user.buildings.GetByHash(hash);
                BuyoutBuildingModel buyout = Session.current.buyouts.GetLatestBuyoutModel(building);

                // Removed from the session before its user and target are read. The local
                // reference still holds the buyout, so those reads still work.
                currentSession.buyouts.Remove(buyout);

                Users.Ref hoge = buyout.GetUser(user.buildings);
                BuildingModel hoge2 = buyout.targetHash.GetValue(Session.current.user.buildings);

                user.buildings.BuyoutForceCanceled(hoge2, hoge);

                // The target added here comes from the buyout's target reference, not from the
                // building found through the hash.
                targetBuildings.Add(hoge2);
            }

            currentSession.SetDirty();

            BuildingModel model = GetValue(user.buildings);

            // The first callback does nothing and the second is null, so listeners get the targets
            // without extra work to run.
            SkillInvokeContext context = new SkillInvokeContext(model, targetBuildings,
                () =>
                {
                },
                null);

            user.Emit(UserModel.EventType.SKILL_INVOKE, context);

            return true;
        }
    }
}
