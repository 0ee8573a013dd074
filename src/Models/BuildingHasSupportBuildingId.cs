/*
 * Defines a condition, registered for HAS_SUPPORT_BUILDING_ID, that reports 1 when a building's
 * supportings include an available building, other than the building itself, whose definition id
 * is in a configured list. Deserialize reads the list of building references and the shared
 * condition fields. OnDeserialize then builds the id set that GetCurrentValue and IsEffected look
 * up, so both need that hook to have run first.
 */
namespace President.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using President.Models.Defs;

    [StaticSerializable]
    [SubClass(ConditionType.HAS_SUPPORT_BUILDING_ID)]
    public class BuildingHasSupportBuildingId : TargetBuildingCondtion, IStaticSerializable, IDeserializationHandler
    {
        [SerializableField("buildingIds")]
        protected List<Def<BuildingDef>.Ref> m_buildingIds;

        /// <summary>
        /// Definition ids taken from m_buildingIds, with duplicates removed; built only in
        /// OnDeserialize and null until then.
        /// </summary>
        private HashSet<int> m_buildingIdsSet;

        private static DicKey __m_buildingIds = new DicKey("buildingIds");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        public List<Def<BuildingDef>.Ref> buildingIds { get { return this.m_buildingIds; } }

        public HashSet<int> buildingIdsSet { get { return this.m_buildingIdsSet; } }

        /// <summary>
        /// Requires m_buildingIds and every entry to be non-null. A null list or a null reference
        /// makes the projection throw.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            this.m_buildingIdsSet = new HashSet<int>(this.m_buildingIds.Select(x => x.id));
        }

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // Push, not TryPush, so this key is read unconditionally. A null node gives a null
            // list rather than an empty one.
            var list = dic.Push(__m_buildingIds);
            if (list.isNull)
            {
                this.m_buildingIds = null;
            }
            else
            {
                var count = list.listCount;
                this.m_buildingIds = new List<Def<BuildingDef>.Ref>(count);
                for (var i = 0; i < count; i++)
                {
                    // Visits elements by index and pops after each. A null element is stored as
                    // null so indices line up with the source.
                    list.Push(i);
                    var item = list != null && !list.isNull ? new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(list.intValue), ctx)) : null;
                    list.Pop();
                    this.m_buildingIds.Add(item);
                }
            }
            // Goes back to the object node so the optional keys are resolved there.
            dic.Pop();

            if (dic.TryPush(__id))
            {
                this.id = dic.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                this.m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                this.incrementable = dic.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                this.description = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                this.progress = dic.isString ? dic.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), dic);
                dic.Pop();
            }
        }

        public override string GetDescription()
        {
            return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), this.GetTargetValue());
        }

        public override long GetTargetValue()
        {
            return 1;
        }

        public override long GetCurrentValue(BuildingModel model)
        {
            foreach (var supporting in model.supportings)
            {
                var id = supporting.defId;
                // Matches by definition id and skips any entry whose hash equals the building's
                // own, so a building cannot support itself. The entry must also be available. The
                // first hit returns 1.
                if (this.m_buildingIdsSet.Contains(id) && supporting.hash != model.hash && supporting.available)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Availability and the self-hash check are left out here. A target can therefore count as
        /// affected even when GetCurrentValue would ignore it.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && this.buildingIdsSet.Contains(target.defId);
        }
    }
}
