/*
 * Defines a train: the item it belongs to, lead and carry character strings, speed, base capacity,
 * character count and a list of passive skills, all loaded from a serialized dictionary by
 * Deserialize. Get finds the train whose item id matches a given item definition by scanning every
 * loaded TrainDef. GetCapacity combines the base capacity with the passive skills that implement
 * the capacity-changing interface. It asks each of them for a percentage rate and a flat bonus for
 * the target building.
 */
namespace President.Models.Defs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    [StaticSerializable]
    public class TrainDef : Def<TrainDef>, IStaticSerializable
    {
        [SerializableField("itemId")]
        protected Def<President.Models.Defs.ItemDef>.Ref m_item;
        [SerializableField("leadChara", "")]
        protected string m_leadChara;
        [SerializableField("carryChara", "")]
        protected string m_carryChara;
        [SerializableField("speed")]
        protected President.XorInt m_speed;
        /// <summary>
        /// Optional, so if "capacity" is absent the field keeps its default value.
        /// </summary>
        [SerializableField("capacity")]
        [Optional]
        protected President.XorInt m_capacity;
        /// <summary>
        /// Unlike speed and capacity, this count is kept as a plain int and is not wrapped in
        /// XorInt.
        /// </summary>
        [SerializableField("charaCount")]
        protected int m_count;
        /// <summary>
        /// Empty by default, so a missing key leaves it empty, while an explicit null sets it to
        /// null, which GetCapacity tolerates.
        /// </summary>
        [Optional]
        [SerializableField("passiveSkills")]
        protected List<President.Models.Defs.TrainPassiveSkill> m_passiveSkills =
                new List<President.Models.Defs.TrainPassiveSkill>();

        public TrainDef()
        {
        }

        private static President.DicKey __m_item = new President.DicKey("itemId");
        private static President.DicKey __m_leadChara = new President.DicKey("leadChara");
        private static President.DicKey __m_carryChara = new President.DicKey("carryChara");
        private static President.DicKey __m_speed = new President.DicKey("speed");
        private static President.DicKey __m_capacity = new President.DicKey("capacity");
        private static President.DicKey __m_count = new President.DicKey("charaCount");
        private static President.DicKey __m_passiveSkills = new President.DicKey("passiveSkills");
        private static President.DicKey __m_id = new President.DicKey("id");
        private static President.DicKey __m_compatibleVersion = new President.DicKey("v");
        void President.IStaticSerializable.Deserialize(President.SerializationContext ctx, President.IDeserializationRoot dic)
        {
            President.IDeserializationRoot node = null;
            node = dic.Push(__m_item);
            // A null or missing itemId gives a null reference. Otherwise the id is wrapped in
            // XorInt and held as a Ref that the item property resolves.
            m_item = (node != null && !node.isNull) ? new Def<President.Models.Defs.ItemDef>.Ref(new President.XorInt(System.Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();
            node = dic.Push(__m_leadChara);
            // leadChara and carryChara are required keys, so they are read with Push rather than
            // TryPush.
            m_leadChara = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
            dic.Pop();
            node = dic.Push(__m_carryChara);
            m_carryChara = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
            dic.Pop();
            node = dic.Push(__m_speed);
            m_speed = new President.XorInt(node.intValue, ctx);
            dic.Pop();
            // For an optional key, TryPush puts dic on the child, so node is dic itself until Pop.
            if (dic.TryPush(__m_capacity))
            {
                node = dic;
                m_capacity = new President.XorInt(node.intValue, ctx);
                dic.Pop();
            }

            node = dic.Push(__m_count);
            m_count = node.intValue;
            dic.Pop();
            if (dic.TryPush(__m_passiveSkills))
            {
                node = dic;
                var listNode = node;
                if (listNode.isNull)
                {
                    m_passiveSkills = null;
                }
                else
                {
                    int skillCount = listNode.listCount;
                    m_passiveSkills = new List<President.Models.Defs.TrainPassiveSkill>(skillCount);
                    for (int i = 0; i < skillCount; i++)
                    {
                        listNode.Push(i);
                        // Each element is deserialized as the abstract TrainPassiveSkill type
                        // through DeserializeObject, so the concrete subclass instance comes from
                        // the serializer.
                        var element = (President.Models.Defs.TrainPassiveSkill)President
                                .ObjSerializer.DeserializeObject(ctx, typeof(President.Models.Defs
                                    .TrainPassiveSkill), listNode);
                        listNode.Pop();
                        m_passiveSkills.Add(element);
                    }
                }

                dic.Pop();
            }

            node = dic.Push(__m_id);
            m_id = new President.XorInt(node.intValue, ctx);
            dic.Pop();
            if (dic.TryPush(__m_compatibleVersion))
            {
                node = dic;
                m_compatibleVersion = new President.XorInt(node.intValue, ctx);
                dic.Pop();
            }
        }

        public President.Models.Defs.ItemDef item
        {
            get
            {
                // Resolves the stored Ref to its ItemDef through Value on every read.
                return this.m_item.Value;
            }
        }

        public string leadChara
        {
            get
            {
                return this.m_leadChara;
            }
        }

        public string carryChara
        {
            get
            {
                return this.m_carryChara;
            }
        }

        public int speed
        {
            get
            {
                // Converts the XorInt to int on each read.
                return this.m_speed;
            }
        }

        public int capacity
        {
            get
            {
                return this.m_capacity;
            }
        }

        public int count
        {
            get
            {
                return this.m_count;
            }
        }

        public List<President.Models.Defs.TrainPassiveSkill> passiveSkills
        {
            get
            {
                return this.m_passiveSkills;
            }
        }

        public static President.Models.Defs.TrainDef Get(President.Models.Defs.ItemDef item)
        {
            // Scans all TrainDefs in a line, comparing item ids, and returns null when no train
            // uses the item.
            return System.Linq.Enumerable.FirstOrDefault(Def<President.Models.Defs.TrainDef>
                .GetAll(), (President.Models.Defs.TrainDef t) => t.item.id == item.id);
        }

        public int GetCapacity(BuildingModel target)
        {
            // Percent base: 100 means the capacity is unchanged before any skill rates are added.
            int total = 100;
            int value = 0;
            // Only skills implementing the capacity interface contribute, and a null skill list is
            // treated as empty.
            var list = System.Linq.Enumerable.OfType<President.Models.Defs
                    .IChangeTrainCapasityPassiveSkill>(this.passiveSkills ?? new List<President.Models.Defs.TrainPassiveSkill>());

            foreach (var skill in list)
            {
                total += skill.GetRate(target);
                value += skill.GetValue(target);
            }

            // capacity*total is computed in int, then divided by 100f, value is added and the
            // result is truncated. Example: capacity 30 with one rate of 15 gives a total of 115,
            // and 3450/100 = 34.5 is truncated to 34.
            return (int)(this.capacity * total / 100f + value);
        }
    }
}
