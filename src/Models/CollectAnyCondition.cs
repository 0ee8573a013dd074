
/*
 * Defines collection conditions that are loaded from keyed dictionary data and that filter
 * progress events by a collect-type code. CollectAnyCondition fills its inherited fields from
 * optional keys and always reports a current value of zero. The coin and item subclasses add no
 * fields; they only narrow CanProgress before deferring to the base check, and they split the
 * CollectType codes between them.
 */
namespace President.Models
{
    [StaticSerializable]
    [SubClass(ConditionType.COLLECT_ANY)]
    public class CollectAnyCondition : TargetUserCondtion, IStaticSerializable
    {
        public CollectAnyCondition()
        {
        }

        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");
        /// <summary>
        /// Each key is optional: TryPush enters the child node only if the key is present, the
        /// value is read from dic itself, and Pop returns to the parent before the next key is
        /// tried. An absent key leaves its field unchanged.
        /// </summary>
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot x_ = null;
            if (dic.TryPush(__id))
            {
                x_ = dic;
                this.id = x_.intValue;
                dic.Pop();
            }

            if (dic.TryPush(__m_value))
            {
                x_ = dic;
                this.m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), x_);
                dic.Pop();
            }

            if (dic.TryPush(__incrementable))
            {
                x_ = dic;
                this.incrementable = x_.boolValue;
                dic.Pop();
            }

            if (dic.TryPush(__description))
            {
                x_ = dic;
                // A string node is read directly; any other node goes through the general
                // deserializer for type string.
                this.description = !(x_.isString) ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), x_) : x_.stringValue;
                dic.Pop();
            }

            if (dic.TryPush(__progress))
            {
                x_ = dic;
                this.progress = !(x_.isString) ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), x_) : x_.stringValue;
                dic.Pop();
            }

        }

        public override long GetCurrentValue(UserModel model)
        {
            return 0;
        }

        public enum CollectType : int
        {
            COIN = 0,
            GENERATE_ITEM,
            PRODUCT_ITEM,
        }
    }

    [SubClass(ConditionType.COLLECT_COIN)]
    public class CollectCoinCondition : CollectAnyCondition
    {
        public CollectCoinCondition() : base() { }

        public override bool CanProgress(object param)
        {
            // Only code 0 (COIN) reaches the base check; any other code is rejected here.
            if ((int)param != (int)CollectType.COIN) return false;
            return base.CanProgress(param);
        }
    }

    [SubClass(ConditionType.COLLECT_ITEM)]
    public class CollectItemCondition : CollectAnyCondition
    {
        public CollectItemCondition() : base() { }

        public override bool CanProgress(object param)
        {
            // This is the complement of the coin filter: codes 1 and 2, or any other non-zero
            // value, reach the base check.
            if ((int)param == (int)CollectType.COIN) return false;
            return base.CanProgress(param);
        }
    }
}
