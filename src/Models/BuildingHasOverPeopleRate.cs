/*
 * Defines a condition, registered for HAS_OVER_PEOPLE_RATE, that reports 1 once a building's
 * people rate, scaled by 100, reaches the condition's threshold value. Deserialize fills the
 * shared condition fields from optional keys. GetTargetValue fixes the target at 1, so the current
 * value acts as a pass flag.
 */
namespace President.Models
{
    using President.Models.Defs;

    [StaticSerializable]
    [SubClass(ConditionType.HAS_OVER_PEOPLE_RATE)]
    public class BuildingHasOverPeopleRate : TargetBuildingCondtion, IStaticSerializable
    {
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// TryPush enters a key only when it is present, and Pop returns to the object node before
        /// the next key. Missing keys leave their fields as they were.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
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
            // Equality passes. A rate scaled to 50 against a value of 50 returns 1, while a rate
            // scaled to 49 returns 0.
            if ((model.peopleRate * 100) < this.value)
            {
                return 0;
            }
            return 1;
        }
    }
}
