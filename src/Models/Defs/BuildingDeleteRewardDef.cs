/*
 * Holds rewards tied to a building and grants them: Apply gathers every reward record for the
 * model's definition, applies each to the user and hands it to the star controller at the
 * building's balloon root.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Defs
{
    public class BuildingDeleteRewardDef : Def<BuildingDeleteRewardDef>, IBelongsToBuilding
    {
        [SerializableField("buildingId")]
        protected Def<BuildingDef>.Ref m_building;

        [SerializableField("reward")]
        protected Reward m_reward;

        public BuildingDef building { get { return m_building.Value; } }

        public Reward reward { get { return m_reward; } }

        public static IEnumerable<BuildingDeleteRewardDef> GetBuilding(BuildingDef building)
        {
            return Indexer<BuildingIndexer>().Get<BuildingDeleteRewardDef>(building);
        }
    }

    static class BuildingDeleteRewardDefExtension
    {
        public static void Apply(BuildingModel model, UserModel user)
        {
            // Materialised once so Any and the loop do not query the indexer twice.
            var defs = BuildingDeleteRewardDef.GetBuilding(model.def).ToList();

            // Returning here skips the grid lookup for buildings with no rewards.
            if (!defs.Any())
                return;

            var balloonRoot = President.Grid.GridFacade.Instance.Retrieve(model).balloonRoot;

            foreach (var def in defs)
            {
                def.reward.Apply(user);
                Singleton<ExpStarController>.I.AddReward(balloonRoot, def.reward, false);
            }
        }
    }
}
