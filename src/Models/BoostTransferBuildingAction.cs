/*
 * Shortens the waiting time of transfers queued in the user's reserved buildings. The constructor
 * records only the displayedAt time of the most recent entry. At execution, the boost is wrapped
 * in a callback handed to the SKILL_INVOKE event with no target buildings. That callback boosts
 * every reserved entry sharing that displayedAt and then refreshes the PvP storage amount.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Grid;

namespace President.Models
{

    /// <summary>
    /// 振込を時短する
    /// </summary>
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_boostTransferBuilding)]
    public class BoostTransferBuildingAction : ActiveSkillAction
    {
        /// <summary>
        /// スキルブーストされる振込対象の建物のdisplayedAtハッシュ
        /// </summary>
        [SerializableField("displayedAt", "時短する対象振り込みリストのdisplayedAt")]
        protected DateTime m_displayedAt;

        public BoostTransferBuildingAction() : base()
        {
        }

        public BoostTransferBuildingAction(BuildingModel building) : base(building)
        {
            // 直近の振込情報が設定されているキューを時短対象にする
            ReservedStorageBuildingModel latestReservedModel = Session.current.user.reservedBuildings.MaxOrDefault<ReservedStorageBuildingModel, DateTime>((x) => x.displayedAt);
            // The timestamp, not a reference, is serialized. The matching entries are found again
            // when the callback runs.
            m_displayedAt = latestReservedModel.displayedAt;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);

            // 対象リストの振込を時短
            Action emitCallback = () =>
            {
                // サーバーから受信最新データのreservedBuildingsを対象に
                IEnumerable<ReservedStorageBuildingModel> targetReservedBuildings = user.reservedBuildings.Where(x => x.displayedAt.Equals(m_displayedAt));

                // Every reserved entry that shares the displayedAt is boosted, not just one.
                foreach (ReservedStorageBuildingModel reservedModel in targetReservedBuildings)
                {
                    reservedModel.Boost();
                }

                // 受け取れる金額アプトデートの為コール
                user.UpdateStorageInPvP();
            };

            user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, null, emitCallback));
            // The session is marked dirty right away, before the event's callback has applied the
            // boost.
            Session.current.SetDirty();

            return true;
        }
    }
}
