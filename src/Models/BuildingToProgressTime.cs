/*
 * Defines a condition, registered for TO_PROGRESS_TIME, that reports 1 while the current time has
 * not passed a building's completion time plus a configured span, and 0 after that. Deserialize
 * reads that span first and then the shared condition fields. GetTargetValue fixes the target at
 * 1.
 */
namespace President.Models
{
    using System;
    using President.Models.Defs;

    [StaticSerializable]
    [SubClass(ConditionType.TO_PROGRESS_TIME)]
    public class BuildingToProgressTime : TargetBuildingCondtion, IStaticSerializable
    {
        /// <summary>
        /// Span added to the building's completion time to form the deadline checked in
        /// GetCurrentValue.
        /// </summary>
        [SerializableField("time", "判定する時間")]
        protected TimeSpan m_time;

        private static DicKey __m_time = new DicKey("time");
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");

        public TimeSpan time { get { return this.m_time; } }

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            // The time key is pushed unconditionally, unlike the optional keys below, and is
            // parsed as a TimeSpan from its own node.
            var timeRoot = dic.Push(__m_time);
            this.m_time = (TimeSpan)ObjSerializer.DeserializeTimeSpan(ctx, typeof(TimeSpan), timeRoot);
            // Pops back to the object node before the optional keys are read.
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
                // Takes the string directly when the node holds one, and otherwise uses the
                // generic string deserializer.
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
            // The check is inclusive at the boundary. With completion at minute 0 and a 30-minute
            // span, it returns 1 through minute 30 and 0 from then on.
            if (TimeProvider.time <= model.completedAt + this.time)
            {
                return 1;
            }
            return 0;
        }
    }
}
