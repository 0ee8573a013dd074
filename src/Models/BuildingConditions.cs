/*
 * Defines four building conditions that check whether one area has reached a population threshold.
 * Each reports 0 or 1 against a target of 1. Each class reads its own fields from a
 * deserialization tree using balanced Push and Pop calls, then reads inherited fields only when
 * their keys are present. The inherited `value` is treated as the def id of the area to look up.
 * Two classes also need a qualifying supporting building, matched through a set that OnDeserialize
 * builds from the list read in Deserialize; that set stays null until OnDeserialize has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// Met when the area whose def id equals `value` holds at least `m_people` people, whatever
    /// area the user is in.
    /// </summary>
    [SubClass(ConditionType.AREA_PEOPLE)]
    [StaticSerializable]
    public class AreaPeopleBuildingCondition : TargetBuildingCondtion, IStaticSerializable
    {
        /// <summary>
        /// Population threshold, read from the required "people" key. Comparisons use `&gt;=`, so
        /// reaching the number exactly counts.
        /// </summary>
        [SerializableField("people")]
        protected long m_people;

        public AreaPeopleBuildingCondition()
        {
        }

        /// <summary>
        /// These keys are static, so every Deserialize call reuses the same DicKey instances. Their
        /// strings must match the serialized key names, such as "desc" and "prog", not the field
        /// names.
        /// </summary>
        private static DicKey __m_people = new DicKey( "people");
        private static DicKey __id = new DicKey( "id");
        private static DicKey __m_value = new DicKey( "value");
        private static DicKey __incrementable = new DicKey( "incrementable");
        private static DicKey __description = new DicKey( "desc");
        private static DicKey __progress = new DicKey( "prog");
        /// <summary>
        /// "people" is read with Push rather than TryPush, so that key is expected to exist. The
        /// other keys are optional: when TryPush fails, the field keeps its current value. After a
        /// successful TryPush, `dic` itself points at the child node, which is why `w = dic`
        /// follows and each branch ends with Pop. Skipping a Pop would make every later lookup
        /// search inside the wrong node.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot w;
            w = dic.Push(__m_people);
            m_people = w.longValue;
            dic.Pop();
            if (dic.TryPush(__id))
            {
                w = dic;
                id = w.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                w = dic;
                // `value` is stored as an XorLong built through the general object deserializer
                // rather than read as a raw long.
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), w);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                w = dic;
                incrementable = w.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                w = dic;
                // A plain string node is taken directly; any other node shape goes through the
                // general deserializer and is cast to string.
                description = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                w = dic;
                progress = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
        }

        
        public override string GetDescription()
        {
            // GetTargetValue is always 1, so the formatted text receives the people threshold
            // directly.
            return string.Format(
                        GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), 
                        m_people);
        }

        /// <summary>
        /// Same threshold as GetDescription, but formatted into the passive-skill message.
        /// </summary>
        public override string GetSkillDescription()
        {
            return string.Format(
                GameString.GetString(Message.Common_msg.PASSIVESKILL_TRIGGER_PEOPLE),
                m_people);
        }


		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI( "CB_UI_Icon_Population02_A_001");
		}

        /// <summary>
        /// Scans `Session.current.areas` linearly for the first area whose def id equals `value`;
        /// `model` is not used. Example: `m_people` = 500, the area has 620 people → 1. With 499
        /// people → 0. No matching area → 0.
        /// </summary>
        public override long GetCurrentValue(BuildingModel model)
        {
            var area = Session.current.areas.FirstOrDefault(a => a.def.id == value);

            if (area == null)
            {
                return 0;
            }
   
            if (area.people >= m_people)
            {
                return 1;
            }

            return 0;
        }

        public override long GetTargetValue()
        {
            return 1;
        }
    }


    /// <summary>
    /// Like the previous condition, but also requires the current user's own area to be the target
    /// area.
    /// </summary>
    [SubClass(ConditionType.AREA_PEOPLE_IN_AREA)]
    [StaticSerializable]
    public class AreaPeopleInAreaBuildingCondition : TargetBuildingCondtion, IStaticSerializable
    {
        [SerializableField("people")]
        protected long m_people;
        
        /// <summary>
        /// Its Deserialize reads the same keys in the same order as AreaPeopleBuildingCondition.
        /// </summary>
        public AreaPeopleInAreaBuildingCondition()
        {
        }
        private static DicKey __m_people = new DicKey( "people");
        private static DicKey __id = new DicKey( "id");
        private static DicKey __m_value = new DicKey( "value");
        private static DicKey __incrementable = new DicKey( "incrementable");
        private static DicKey __description = new DicKey( "desc");
        private static DicKey __progress = new DicKey( "prog");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot w;
            w = dic.Push(__m_people);
            m_people = w.longValue;
            dic.Pop();
            if (dic.TryPush(__id))
            {
                w = dic;
                id = w.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                w = dic;
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), w);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                w = dic;
                incrementable = w.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                w = dic;
                description = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                w = dic;
                progress = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
        }


        /// <summary>
        /// Reuses the same mission message as the plain area condition, so the description does not
        /// mention the user's area.
        /// </summary>
        public override string GetDescription()
        {
            return string.Format(
                        GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), 
                        m_people);
        }

        public override string GetSkillDescription()
        {
            return string.Format(
                GameString.GetString(Message.Common_msg.PASSIVESKILL_TRIGGER_PEOPLE),
                m_people);
        }


        public override SpriteRepresentation GetIcon()
        {
            return SpriteRepresentation.UI( "CB_UI_Icon_Population02_A_001");
        }

        /// <summary>
        /// The checks run in order: the area must exist, then the user's area must match it, then
        /// the population must be met. The first check that fails returns 0.
        /// </summary>
        public override long GetCurrentValue(BuildingModel model)
        {
            var area = Session.current.areas.FirstOrDefault(a => a.def.id == value);

            if (area == null)
            {
                return 0;
            }

            var userArea = Session.current.user.area;
            // Example: `value` = 3 and the user's area def id is 5 → returns 0 even if area 3 is
            // over the threshold.
            if(userArea.def.id != value)
            {
                return 0;
            }
            if (area.people >= m_people)
            {
                return 1;
            }

            return 0;
        }

        public override long GetTargetValue()
        {
            return 1;
        }
    }


    /// <summary>
    /// Met when the area passes the population threshold and the model has at least one available
    /// supporting building of a listed building type, other than the model itself.
    /// </summary>
    [SubClass(ConditionType.AREA_PEOPLE_HAS_SUPPORT_BUILDING_TYPE)]
    [StaticSerializable]
    public class BuildingAreaPeopleHasSupportBuildingType : TargetBuildingCondtion, IStaticSerializable, IDeserializationHandler
    {
        [SerializableField("people")]
        protected long m_people;
        /// <summary>
        /// Building type references read from "buildingTypes". The whole list becomes null when the
        /// node is null, and single elements become null when their node is null.
        /// </summary>
        [SerializableField("buildingTypes")]
        protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;

        /// <summary>
        /// Lookup set derived from `m_buildingTypes` and not serialized; GetCurrentValue and
        /// IsEffected read only this set.
        /// </summary>
        private HashSet<int> m_buildingTypeIdsSet;
        
        public BuildingAreaPeopleHasSupportBuildingType()
        {
        }
        private static DicKey __m_people = new DicKey( "people");
        private static DicKey __m_buildingTypes = new DicKey( "buildingTypes");
        private static DicKey __id = new DicKey( "id");
        private static DicKey __m_value = new DicKey( "value");
        private static DicKey __incrementable = new DicKey( "incrementable");
        private static DicKey __description = new DicKey( "desc");
        private static DicKey __progress = new DicKey( "prog");
        /// <summary>
        /// Collapses the list into a set of type ids, so duplicate entries count once. A null list
        /// or a null element makes this projection throw, so "buildingTypes" must hold a list of
        /// non-null ids.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            BuildingAreaPeopleHasSupportBuildingType me = this;
            List<Def<BuildingTypeDef>.Ref> buildingTypes = m_buildingTypes;
            me.m_buildingTypeIdsSet = new HashSet<int>(buildingTypes.Select(x => x.id));
        }
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot w;
            w = dic.Push(__m_people);
            m_people = w.longValue;
            dic.Pop();
            // "buildingTypes" is read with a required Push, and `dic` is popped only after the
            // whole list has been read.
            w = dic.Push(__m_buildingTypes);
            IDeserializationRoot ww = w;
            if (ww.isNull )
            {
                m_buildingTypes = null;
            }
            else
            {
                var wwCount = ww.listCount;
                m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>(wwCount);
                for (int i = 0; i < wwCount; i++)
                {
                    // Each element is entered by index and popped before it is added, so the
                    // cursor is back on the list for the next index.
                    ww.Push(i);
                    // Each element's int is wrapped in an XorInt created with the serialization
                    // context before it becomes a reference.
                    Def<BuildingTypeDef>.Ref wwi = ww != null && !ww.isNull ? new Def<BuildingTypeDef>.Ref( new XorInt(Convert.ToInt32(ww.intValue), ctx)) : null;
                    ww.Pop();
                    m_buildingTypes.Add(wwi);
                    
                }
                
            }
            dic.Pop();
            if (dic.TryPush(__id))
            {
                w = dic;
                id = w.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                w = dic;
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), w);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                w = dic;
                incrementable = w.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                w = dic;
                description = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                w = dic;
                progress = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
        }
        
        /// <summary>
        /// Both accessors return the stored instances, so callers see and can change the same list
        /// and set the condition uses.
        /// </summary>
        public List<Def<BuildingTypeDef>.Ref> buildingTypes { get { return m_buildingTypes; } }
        public HashSet<int> buildingTypeIdsSet { get { return m_buildingTypeIdsSet; } }

        public override string GetDescription()
        {
            return string.Format(
                        GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), 
                        m_people);
        }

        public override long GetTargetValue()
        {
            return 1;
        }

        /// <summary>
        /// The population check runs first as a cheap early exit; only then are the model's
        /// supporting buildings scanned.
        /// </summary>
        public override long GetCurrentValue(BuildingModel model)
        {
            var area = Session.current.areas.FirstOrDefault(a => a.def.id == value);

            if (area == null)
            {
                return 0;
            }

            if (area.people < m_people)
            {
                return 0;
            }

            foreach (var b in model.supportings)
            {
                var buildingTypeId = b.def.typeId;
                // A supporting building counts only if its type is listed, it is not the model
                // itself (compared by hash), and it is available. Example: set {2, 7} and one
                // supporting building of type 7 that is available → 1. If that building is the
                // model itself or unavailable → 0.
                if (m_buildingTypeIdsSet.Contains(buildingTypeId) && b.hash != model.hash && b.available)
                {
                    return 1;
                }
            }


            return 0;
        }

        /// <summary>
        /// Looser than GetCurrentValue: only membership in `self.supportings` and the type id are
        /// checked, with no population, availability or self-hash test.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && buildingTypeIdsSet.Contains(target.def.typeId);
        }
    }

    /// <summary>
    /// Same as the building-type variant, but supporting buildings are matched by their building
    /// def id instead of their type id.
    /// </summary>
    [SubClass(ConditionType.AREA_PEOPLE_HAS_SUPPORT_BUILDING_ID)]
    [StaticSerializable]
    public class BuildingAreaPeopleHasSupportBuildingId : TargetBuildingCondtion, IStaticSerializable, IDeserializationHandler
    {
        [SerializableField("people")]
        protected long m_people;
        /// <summary>
        /// Building def references read from "buildingIds". Null nodes become a null list or null
        /// elements, the same way as in the type variant.
        /// </summary>
        [SerializableField("buildingIds")]
        protected List<Def<BuildingDef>.Ref> m_buildingIds;

        /// <summary>
        /// Set of building def ids built in OnDeserialize; both the count check and IsEffected use
        /// it.
        /// </summary>
        private HashSet<int> m_buildingIdsSet;
        
        public BuildingAreaPeopleHasSupportBuildingId()
        {
        }
        private static DicKey __m_people = new DicKey( "people");
        private static DicKey __m_buildingIds = new DicKey( "buildingIds");
        private static DicKey __id = new DicKey( "id");
        private static DicKey __m_value = new DicKey( "value");
        private static DicKey __incrementable = new DicKey( "incrementable");
        private static DicKey __description = new DicKey( "desc");
        private static DicKey __progress = new DicKey( "prog");
        /// <summary>
        /// Duplicate def ids collapse into one set entry. A null list or element throws during the
        /// projection.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            BuildingAreaPeopleHasSupportBuildingId me = this;
            List<Def<BuildingDef>.Ref> buildingIds = m_buildingIds;
            me.m_buildingIdsSet = new HashSet<int>(buildingIds.Select(x => x.id));
        }
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot w;
            w = dic.Push(__m_people);
            m_people = w.longValue;
            dic.Pop();
            // A required Push, read element by element with the same per-index Push and Pop
            // pattern as the type variant.
            w = dic.Push(__m_buildingIds);
            IDeserializationRoot ww = w;
            if (ww.isNull )
            {
                m_buildingIds = null;
            }
            else
            {
                var wwCount = ww.listCount;
                m_buildingIds = new List<Def<BuildingDef>.Ref>(wwCount);
                for (int i = 0; i < wwCount; i++)
                {
                    ww.Push(i);
                    Def<BuildingDef>.Ref wwi = ww != null && !ww.isNull ? new Def<BuildingDef>.Ref( new XorInt(Convert.ToInt32(ww.intValue), ctx)) : null;
                    ww.Pop();
                    m_buildingIds.Add(wwi);
                    
                }
                
            }
            dic.Pop();
            if (dic.TryPush(__id))
            {
                w = dic;
                id = w.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value))
            {
                w = dic;
                m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), w);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable))
            {
                w = dic;
                incrementable = w.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description))
            {
                w = dic;
                description = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
            if (dic.TryPush(__progress))
            {
                w = dic;
                progress = !w.isString ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), w) : w.stringValue;
                dic.Pop();
            }
        }
        
        public List<Def<BuildingDef>.Ref> buildingIds { get { return m_buildingIds; } }
        public HashSet<int> buildingIdsSet { get { return m_buildingIdsSet; } }

        public override string GetDescription()
        {
            return string.Format(
                        GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), 
                        m_people);
        }

        public override long GetTargetValue()
        {
            return 1;
        }

        /// <summary>
        /// Returns 0 if the area is missing or under the threshold. Otherwise returns 1 for the
        /// first available supporting building, other than the model, whose `defId` is in the set.
        /// </summary>
        public override long GetCurrentValue(BuildingModel model)
        {
            var area = Session.current.areas.FirstOrDefault(a => a.def.id == value);

            if (area == null)
            {
                return 0;
            }

            if (area.people < m_people)
            {
                return 0;
            }

            foreach (var b in model.supportings)
            {
                var buildingId = b.defId;
                // The hash test keeps the model from satisfying its own condition, even if its def
                // id is listed.
                if (m_buildingIdsSet.Contains(buildingId) && b.hash != model.hash && b.available)
                {
                    return 1;
                }
            }


            return 0;
        }

        /// <summary>
        /// Checks only that `target` is one of `self`'s supporting buildings and that its `defId`
        /// is listed. Area population and availability are not considered.
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target)
        {
            return self.supportings.Contains(target) && buildingIdsSet.Contains(target.defId);
        }
    }
}
