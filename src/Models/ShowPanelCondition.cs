/*
 * Defines a condition whose value reflects whether the panel manager holds a panel with a
 * configured name. Deserialize reads that name first and unconditionally, then the same optional
 * inherited fields as the other conditions. GetCurrentValue later queries the PanelManager
 * singleton with that name and returns 1 or 0.
 */
using President.Views;

namespace President.Models
{
    [StaticSerializable]
    [SubClass(ConditionType.SHOW_PANEL)]
    public class ShowPanelCondition : TargetUserCondtion, IStaticSerializable
    {
        /// <summary>
        /// This is the panel name looked up in PanelManager; only Deserialize sets it, from the
        /// "name" key.
        /// </summary>
        [SerializableField("name")]
        protected string m_name;

        public ShowPanelCondition()
        {
        }

        private static DicKey __m_name = new DicKey("name");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot x_ = null;
            // Unlike the fields below, name is read with Push and no presence check, so the data
            // is expected to contain it.
            x_ = dic.Push(__m_name);
            this.m_name = !(x_.isString) ? (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), x_) : x_.stringValue;
            dic.Pop();
            // From here on the keys are optional, and a missing key leaves its field as it was.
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

        public string name
        {
            get { return this.m_name; }
        }

        public override long GetCurrentValue(UserModel user)
        {
            // The result is binary: 1 when HasPanel finds m_name in the PanelManager singleton,
            // and 0 otherwise. The singleton must be available whenever this is called.
            return SingletonBehaviour<PanelManager>.Instance.HasPanel(this.m_name) ? 1 : 0;
        }
    }
}
