/*
 * Watches a rail building's list of connected stations and, when it changes, emits RAILWAY_UPDATE
 * to each station in the old and new lists so those stations refresh their tracks. The last seen
 * list is kept in m_connects. RAILWAY_UPDATE, sprite and visibility events are ignored, so only
 * other building events cause a recheck.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Grid.BuildingHandlers
{
    public class TrainRailController : BuildingHandler
    {
        /// <summary>
        /// Connected stations at the last recheck; empty at start, so the first call with any
        /// connection notifies.
        /// </summary>
        List<BuildingModel> m_connects = new List<BuildingModel>();

        public override bool IsCapableFor(IBuildingModel model)
        {
            return model.def.passiveSkills.Any(s => s is RailwayPassiveSkill);
        }

        public override void Initialize(IBuildingModel model)
        {
            UpdateRail(model);
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
            if (evt.type == BuildingModel.EventType.RAILWAY_UPDATE ||
                evt.type == BuildingModel.EventType.SPRITE_CHANGED ||
                evt.type == BuildingModel.EventType.VISIBILITY_CHANGED)
            {
                return;
            }

            UpdateRail(building.model);
        }

        protected override void OnReleaseImpl()
        {
        }

        void UpdateRail(IBuildingModel model)
        {
            var bModel = model as BuildingModel;

            if (bModel == null)
            {
                return;
            }

            var currentConnects = bModel.connectedStations.ToList();

            // Order matters: the same stations in a different order count as a change.
            if (currentConnects.Count == m_connects.Count && currentConnects.SequenceEqual(m_connects))
            {
                return;
            }

            // 接続した駅の駅舎を更新することで線路を更新してやる
            foreach (BuildingModel connect in currentConnects.ToList().Concat(m_connects).Distinct())
            {
                // Each station in either list gets one event: old [A,B] and new [B,C] notify A, B
                // and C once each.
                connect.Emit(BuildingModel.EventType.RAILWAY_UPDATE);
            }

            m_connects = currentConnects;
        }
    }
}
