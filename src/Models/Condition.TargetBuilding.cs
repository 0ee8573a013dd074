/*
 * Defines conditions that are evaluated against a single BuildingModel rather than a whole user.
 * The shared base formats its target value into the people-trigger skill message. One condition
 * reports the building's population. The other checks whether the building is supported by an
 * available building whose def id is in a configured list, using a set that is built once
 * deserialization finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Message;


using President.Common;
using President.Models.Defs;
using President.Models;

namespace President.Models
{
    /// <summary>
    /// Base for building-targeted conditions. The skill description inserts GetTargetValue into the
    /// people-trigger message.
    /// </summary>
    public abstract class TargetBuildingCondtion : Condition<BuildingModel>
    {
        public override string GetSkillDescription()
        {
            return string.Format(GameString.GetString(global::Message.Common_msg.PASSIVESKILL_TRIGGER_PEOPLE),GetTargetValue());
        }
    }

    /// <summary><c>BuildingPeopleCondtion</c> 建物の人口 まわりの街: </summary>
    [SubClass(typeof(ConditionType), (long)ConditionType.TARGET_BUILDING_PEOPLE)]
    [StaticSerializable]
    public partial class BuildingPeopleCondtion : TargetBuildingCondtion, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        public override long GetCurrentValue(BuildingModel model)
        {
            // The current value is the building's GetPeople result, compared against the
            // configured target.
            return model.GetPeople();
        }

        public override string GetDescription()
        {
            return string.Format("建物の人口を{0}にする",GetTargetValue());
        }
    }

    /// <summary><c>BuildingHasEffectiveBuildingId</c> : </summary>
    [SubClass(typeof(ConditionType), (long)ConditionType.HAS_EFFECTIVE_BUILDING_ID)]
    [StaticSerializable]
    public partial class BuildingHasEffectiveBuildingId : TargetBuildingCondtion, IStaticSerializable,IDeserializationHandler
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        [SerializableField("buildingIds")]
        protected List<Def<BuildingDef>.Ref> m_buildingIds;

        /// <summary>
        /// Built from m_buildingIds in OnDeserialize and null before that. GetCurrentValue and
        /// IsEffected rely on it, so they need deserialization to have finished first.
        /// </summary>
        private HashSet<int> m_buildingIdsSet;

        public List<Def<BuildingDef>.Ref> buildingIds
        { 
            get { return m_buildingIds; }
        }

        public HashSet<int> buildingIdsSet
        {
            get { return m_buildingIdsSet; }
        }

        void IDeserializationHandler.OnDeserialize()
        {
            // Only def ids are kept, so duplicate ids in the list collapse to one entry.
            m_buildingIdsSet = new HashSet<int>(m_buildingIds.Select(x => x.id));
        }

        public override string GetDescription()
        {
            return string.Format(GameString.GetString(global::Message.Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetValue());
        }

        public override long GetTargetValue()
        {
            return 1;
        }
        /// <summary>
        /// Returns 1 on the first supporting building whose def id is listed and which is
        /// available, and 0 otherwise. The result therefore never exceeds the target of 1.
        /// </summary>
        public override long GetCurrentValue(BuildingModel model)
        {
            foreach (var support in model.supportings)
            {
                var deid = support.defId;
                if (m_buildingIdsSet.Contains(deid)&&support.available)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Unlike GetCurrentValue, availability is not checked here. The result is true only when
        /// target is among self's supportings and its def id is listed.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && buildingIdsSet.Contains(target.defId);
        }
    }
}
