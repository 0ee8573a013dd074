/*
 * Models train passive skills: an abstract base holds a translatable description and a parameter
 * block with an optional float value. Two concrete kinds are told apart by a string "type" field
 * through the SuperClass and SubClass attributes. Both kinds implement the capacity interface used
 * by TrainDef.GetCapacity. Each returns a percentage rate taken from the parameter value when the
 * target building qualifies, and no flat bonus.
 */
using President.Common;
using System;

namespace President.Models.Defs
{
    [SuperClass(typeof(TrainPassiveSkillType), "type", SuperClassAttribute.Type.STRING)]
    public abstract class TrainPassiveSkill
    {
        [SerializableField("description", "説明")]
        protected TranslateModel m_description;
        [SerializableField("skillParam", "パッシブスキルパラメーター")]
        protected SkillParam m_skillParam;

        protected TrainPassiveSkill()
        {
        }

        public string description
        {
            get
            {
                // Converts the TranslateModel to string on every read.
                return this.m_description;
            }
        }

        // Nested Types
        public class SkillParam
        {
            [SerializableField("value", "渡す引数")]
            [Optional]
            protected XorFloat m_value;

            public SkillParam()
            {
            }

            public float value
            {
                get
                {
                    // Optional field, converted from XorFloat to float on each read.
                    return this.m_value;
                }
            }
        }
    }
    [StaticSerializable]
    [SubClass(TrainPassiveSkillType.CAPACITY_ITEM_PERSENT_UP)]
    public class TrainCapacityItemPersentUp : TrainPassiveSkill,
        IStaticSerializable, IChangeTrainCapasityPassiveSkill
    {
        public TrainCapacityItemPersentUp()
        {
        }

        private static President.DicKey __m_description = new President.DicKey("description");
        private static President.DicKey __m_skillParam = new President.DicKey("skillParam");
        /// <summary>
        /// Both fields are required and read with Push, and skillParam goes through the general
        /// DeserializeImpl path.
        /// </summary>
        void President.IStaticSerializable.Deserialize(President.SerializationContext ctx, President.IDeserializationRoot dic)
        {
            President.IDeserializationRoot node = null;
            node = dic.Push(__m_description);
            m_description = (President.Models.TranslateModel)President.ObjSerializer
                .DeserializeIObjSerializable(ctx, typeof(President.Models.TranslateModel), node);
            dic.Pop();
            node = dic.Push(__m_skillParam);
            m_skillParam = (President.Models.Defs.TrainPassiveSkill.SkillParam)President
                .ObjSerializer.DeserializeImpl(ctx, typeof(President.Models.Defs
                    .TrainPassiveSkill.SkillParam), node);

            dic.Pop();
        }

        public int GetRate(BuildingModel target)
        {
            // Applies only to item-generating buildings. The float is truncated, so a value of
            // 20.9 gives a 20 percent rate.
            return target.isGenerateItem ? ((int)this.m_skillParam.value) : 0;
        }

        public int GetValue(BuildingModel target)
        {
            // No flat bonus, so this skill only scales capacity by a percentage.
            return 0;
        }
    }
    [StaticSerializable]
    [SubClass(TrainPassiveSkillType.CAPACITY_COIN_PERSENT_UP)]
    public class TrainCapacityCoinPersentUp : TrainPassiveSkill,
        IStaticSerializable, IChangeTrainCapasityPassiveSkill
    {
        public TrainCapacityCoinPersentUp()
        {
        }

        private static President.DicKey __m_description = new President.DicKey("description");
        private static President.DicKey __m_skillParam = new President.DicKey("skillParam");
        void President.IStaticSerializable.Deserialize(President.SerializationContext ctx, President.IDeserializationRoot dic)
        {
            President.IDeserializationRoot node = null;
            node = dic.Push(__m_description);
            m_description = (President.Models.TranslateModel)President.ObjSerializer
                .DeserializeIObjSerializable(ctx, typeof(President.Models.TranslateModel), node);
            dic.Pop();
            node = dic.Push(__m_skillParam);
            m_skillParam = (President.Models.Defs.TrainPassiveSkill.SkillParam)President
                .ObjSerializer.DeserializeImpl(ctx, typeof(President.Models.Defs
                    .TrainPassiveSkill.SkillParam), node);

            dic.Pop();
        }

        public int GetRate(BuildingModel target)
        {
            // Applies only when the building's base coin increase is positive. For example, a
            // value of 10 adds 10 to GetCapacity's percent total and raises a capacity of 50 to
            // 55.
            return target.GetBaseIncreaseCoin() > 0 ? ((int)this.m_skillParam.value) : 0;
        }

        public int GetValue(BuildingModel target)
        {
            // Returns a zero flat bonus, the same as the item variant.
            return 0;
        }
    }
}
