/*
 * Defines a condition, registered for HAS_EFFECTIVE_BUILDING_TYPE, that reports 1 when any
 * available building in a building's supportings has one of the configured building types.
 * Deserialize reads the list of type references and the shared condition fields. OnDeserialize
 * then reduces that list to a set of type ids, which both GetCurrentValue and IsEffected read. The
 * set is built only in that hook, so those lookups depend on it having run after Deserialize.
 */
namespace President.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using President.Models.Defs;

    [StaticSerializable]
    [SubClass(ConditionType.HAS_EFFECTIVE_BUILDING_TYPE)]
    public class BuildingHasEffectiveBuildingType : TargetBuildingCondtion, IStaticSerializable, IDeserializationHandler
    {
        [SerializableField("buildingTypes")]
        protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;

        /// <summary>
        /// Type ids taken from m_buildingTypes, with duplicates collapsed; null until OnDeserialize
        /// runs.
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
        /// The list and every entry in it must be non-null. A null list or a null reference makes
        /// the projection throw.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            this.m_buildingTypeIdsSet = new HashSet<int>(this.m_buildingTypes.Select(x => x.id));
        }

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // The type list is read with Push rather than TryPush, so this key is read
            // unconditionally. A null node yields a null list, not an empty one.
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
                    // Elements are visited by index and popped before the next one. A null element
                    // is kept as a null entry so positions match the source list.
                    list.Push(i);
                    var item = list != null && !list.isNull ? new Def<BuildingTypeDef>.Ref(new XorInt(Convert.ToInt32(list.intValue), ctx)) : null;
                    list.Pop();
                    this.m_buildingTypes.Add(item);
                }
            }
            // Returns from the list node to the object node so the optional keys below resolve at
            // the right level.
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
            // Returns 1 on the first entry whose type is configured and which is available. No
            // hash comparison is made, so an entry that is the building itself is not excluded.
            foreach (var supporting in model.supportings)
            {
                var typeId = supporting.def.typeId;
                if (this.m_buildingTypeIdsSet.Contains(typeId) && supporting.available)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Target must be among self's supportings and have a configured type. Availability is not
        /// checked here, unlike in GetCurrentValue.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && this.buildingTypeIdsSet.Contains(target.def.typeId);
        }
    }
}
