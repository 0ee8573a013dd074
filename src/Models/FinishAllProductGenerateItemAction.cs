/*
 * Finishes pending work on many buildings at once. The constructor stores the hashes of
 * generating, producing and fishing buildings, and execution matches those hashes back against the
 * user's current buildings. The boosts themselves run in a callback packed into a SKILL_INVOKE
 * context, while the action's own dirty flag is set immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.Models.Defs;

namespace President.Models
{
    [PresidentAction(ActionType.BuildingSkill_finishAllProductGenerateItem)]
    [MultiPlayAction(true)]
    public class FinishAllProductGenerateItemAction : ActiveSkillAction
    {
        [SerializableField("hash")]
        protected string m_hash;

        [SerializableField("generateBuildingHashList")]
        protected List<string> m_generateBuildingHashList;

        [SerializableField("productBuildingHashList")]
        protected List<string> m_productBuildingHashList;

        [SerializableField("fishingBuildingHashList")]
        protected List<string> m_fishingBuildingHashList;

        public FinishAllProductGenerateItemAction() : base()
        {

        }

        /// <summary>
        /// Only the hashes are kept, so any building whose hash is no longer found at execution is
        /// skipped.
        /// </summary>
        public FinishAllProductGenerateItemAction(BuildingModel building, IEnumerable<BuildingModel> generatingBuildingList, IEnumerable<BuildingModel> producingBuildingList, IEnumerable<BuildingModel> fishingBuildingList) : base (building)
        {
            m_generateBuildingHashList  = generatingBuildingList.Select(s => s.hash).ToList();
            m_productBuildingHashList   = producingBuildingList.Select(s => s.hash).ToList();
            m_fishingBuildingHashList   = fishingBuildingList.Select(s => s.hash).ToList();
            
        }

        public override bool PrepareImpl(UserModel user)
        {
            return true;
        }

        public override bool ExecuteImpl (UserModel user)
        {
            
            var building = GetValue(user.buildings);

            var buildingList = new List<BuildingModel>();
            
            var generatingBuildingList = user.buildings.generatingBuildings.GetAll().Where(s => m_generateBuildingHashList.Contains(s.hash)).ToList();
            var producingBuildingList  = user.buildings.producingBuildings.GetAll().Where(s => m_productBuildingHashList.Contains(s.hash)).ToList();
            buildingList.AddRange(generatingBuildingList);
            buildingList.AddRange(producingBuildingList);

            // Generating and producing hashes are matched only within their own sub-collections,
            // but fishing hashes are matched against every building of the user.
            var fishingBuildingList = user.buildings.Where(s => m_fishingBuildingHashList.Contains(s.hash)).ToList();
            buildingList.AddRange(fishingBuildingList);


            
            var context = new SkillInvokeContext(building, buildingList.ToList(), () => 
            {

                foreach(var generateBuilding in generatingBuildingList)
                {
                    // Moves collectedAt back by the remaining time: with 20 minutes elapsed of a
                    // 60-minute item, required is 40 minutes, so collectedAt shifts 40 minutes
                    // earlier before BoostItem runs.
                    var elapsed     = generateBuilding.timeElapsedForProduce;
                    var required    = (TimeSpan)generateBuilding.GetGenerateItem().time - elapsed;
                    var collectedAt = generateBuilding.collectedAt.Add(-required);
                    generateBuilding.BoostItem(user, collectedAt);

                }

                foreach(var producingBuilding in producingBuildingList)
                {
                    // Producing buildings whose product item count is zero or less are left alone.
                    if(producingBuilding.productItem.GetItemNum() > 0)
                        producingBuilding.BoostProduct(user, DateTimeUtil.Default);
                }

                foreach(var fishingBuilding in fishingBuildingList)
                {
                    fishingBuilding.BoostFishingSkill();
                }
                            
                // The session is marked dirty only when the callback runs, after all boosts.
                currentSession.SetDirty();
            }, null);

            // Unlike the session flag, this is set as soon as the action executes.
            self.SetDirty(false, false);

            // UIなどに情報を通知する必要があるときのために SKILL_INVOKE を発行しておきます
            user.Emit (UserModel.EventType.SKILL_INVOKE, context);

            
            // Reports success no matter how many hashes matched.
            return true;
            
        }

    }

}
