/*
 * Instantly completes rank-ups for a list of target buildings as a skill cast from one building.
 * Targets are stored as serializable references and resolved against the user's building
 * collection when the action executes. When IsManageable holds, the batch completion travels
 * inside a SkillInvokeContext on the SKILL_INVOKE event; otherwise it runs immediately through
 * SafeInvoke.
 */
using Message;
using President.Grid;
using President.Models.Skills;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
	[PresidentActionAttribute(ActionType.BuildingSkill_immediatelyCompleteAreaBuildings)]		
	[MultiPlayActionAttribute(true)]
    public class ImmediatelyCompleteAreaBuildingsAction : ActiveSkillAction
    {
        /// <summary>
        /// The action keeps refs rather than BuildingModel instances, so the targets survive
        /// serialization and are looked up again in the executing user's collection.
        /// </summary>
        [SerializableField("targetBuildingHashes", "")]
        protected List<CollectionManager<BuildingModel>.Ref> m_targetBuildingHashes = new List<CollectionManager<BuildingModel>.Ref> ();

        public ImmediatelyCompleteAreaBuildingsAction()
        {
        }

        public ImmediatelyCompleteAreaBuildingsAction(BuildingModel building, List<BuildingModel> targetBuildings)
            : base(building)
        {
            m_targetBuildingHashes = targetBuildings.Select(h => new CollectionManager<BuildingModel>.Ref(h)).ToList();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);

            var s = building.activeSkill as ImmediatelyCompleteAreaBuildingsActiveSkill;

            // Refs are resolved in stored order, so the completion sees the targets in the same
            // order the caller passed them.
            var targets = m_targetBuildingHashes.Select(h => h.GetValue(user.buildings)).ToList();

            Action buildingOperation = () => user.buildings.ImmediatelyRankUpComplete(user, targets);

            if (IsManageable(user))
            {
                user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, targets, buildingOperation));
            }
            else
            {
                buildingOperation.SafeInvoke();
            }

            Session.current.SetDirty();
            return true;
        }       
    }

    static class ImmediatelyCompleteAreaBuildingsActionExtensions
    {
        public static ImmediatelyCompleteAreaBuildingsAction ImmedeitelyRankUpAreaBuildings(this IHasUserExecutor user, BuildingModel building, List<BuildingModel> targetBuildings)
        {
            var ret = new ImmediatelyCompleteAreaBuildingsAction(building, targetBuildings);
            user.Execute(ret);
            return ret; 
        }
    }
}
