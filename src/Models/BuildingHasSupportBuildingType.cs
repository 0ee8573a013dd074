/*
 * Defines a condition, registered for HAS_SUPPORT_BUILDING_TYPE, that reports 1 when an available
 * building among a building's supportings has one of the configured building types, excluding the
 * building itself. Deserialize fills the type reference list and the shared condition fields.
 * OnDeserialize then reduces the list to a set of type ids. GetCurrentValue and IsEffected read
 * only that set, so they rely on the hook having run.
 */
namespace President.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using President.Models.Defs;

    [StaticSerializable]
    [SubClass(ConditionType.HAS_SUPPORT_BUILDING_TYPE)]
    public class BuildingHasSupportBuildingType : TargetBuildingCondtion, IStaticSerializable, IDeserializationHandler
    {
        [SerializableField("buildingTypes")]
        protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;

        /// <summary>
        /// Type ids from m_buildingTypes, with duplicates removed; null until OnDeserialize runs.
        /// </summary>
        private HashSet<int> m_buildingTypeIdsSet;

        private static DicKey __m_buildingTypes = new DicKey("buildingTypes");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        public List<Def<BuildingTypeDef>.Ref> buildingTypes { get { return this.m_buildingTypes; } }

        public HashSet<int> buildingTypeIdsSet { get { return this.m_buildingTypeIdsSet; } }

        /// <summary>
        /// A null list, or a null reference in it, makes this projection throw, so the list must be
        /// fully populated beforehand.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            this.m_buildingTypeIdsSet = new HashSet<int>(this.m_buildingTypes.Select(x => x.id));
        }

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // This key is pushed unconditionally, unlike the optional keys below. A null node
            // leaves the list null instead of empty.
            var list = dic.Push(__m_buildingTypes);
            if (list.isNull)
            {
                this.m_buildingTypes = null;
            }
            else
            {
                var count = list.listCount;
                this.m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>(count);
                for (var i = 0; i < count; i++)
                {
                    // Each element is entered by index and popped before the next. Null elements
                    // become null entries, preserving positions.
                    list.Push(i);
                    var item = list != null && !list.isNull ? new Def<BuildingTypeDef>.Ref(new XorInt(Convert.ToInt32(list.intValue), ctx)) : null;
                    list.Pop();
                    this.m_buildingTypes.Add(item);
                }
            }
            // Restores the object node so the following TryPush calls look up sibling keys.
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
                var typeId = supporting.def.typeId;
                // Checks the supporting building's type, skips an entry sharing the building's
                // hash, and requires it to be available. Example: with types {3} and supportings
                // of type 3 unavailable then type 3 available, the loop returns 1 at the second
                // entry.
                if (this.m_buildingTypeIdsSet.Contains(typeId) && supporting.hash != model.hash && supporting.available)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Unlike GetCurrentValue, neither availability nor the self-hash check applies here.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && this.buildingTypeIdsSet.Contains(target.def.typeId);
        }
    }
}
