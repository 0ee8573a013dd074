/*
 * Defines a building condition, registered for CAN_EVOLVE_HOUSE, that reports 1 only when the
 * building's people rate clears the threshold value and the building's user can get a promotion,
 * and 0 otherwise. Deserialize fills the shared condition fields from a dictionary node.
 * GetTargetValue fixes the target at 1, so the current value works as a pass flag.
 */
namespace President.Models
{

    [StaticSerializable]
    [SubClass(ConditionType.CAN_EVOLVE_HOUSE)]
    public class BuildingCanEvolveHouse : TargetBuildingCondtion, IStaticSerializable
    {
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        /// <summary>
        /// Each key is optional. TryPush enters a key only when it is present, and Pop returns to
        /// the object node so the next key is looked up from the same level. An absent key leaves
        /// its field unchanged.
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
                // Uses the node's string directly when it holds one, and otherwise falls back to
                // the generic deserializer for a string.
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
            var user = model.user.GetValue(Session.current);
            // The rate is scaled by 100 before it is compared with the threshold. A rate scaled to
            // 75 against a value of 80 returns 0 without ever checking promotion.
            if ((model.peopleRate * 100) < this.value)
            {
                return 0;
            }
            else if (model.CanGetPromotion(user))
            {
                return 1;
            }
            return 0;
        }
    }
}
