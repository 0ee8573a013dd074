/*
 * Placeholder condition that counts as met. Deserialize loads the shared fields from optional
 * keys, but value is never read: current and target are both fixed at 1. IsEffected returns true
 * for any pair of buildings, where the base returns false. When incrementable is set and a
 * progress model is passed, the base IsValid still depends on that progress value rather than on
 * these constants.
 */
using UnityEngine;

namespace President.Models {
    [SubClassAttribute(ConditionType.NONE)]
    [StaticSerializableAttribute]
    public class NoneCondition : TargetUserCondtion, IStaticSerializable {
        public NoneCondition(){}
        
        private static DicKey __id = new DicKey("id");
        private static DicKey __m_value = new DicKey("value");
        private static DicKey __incrementable = new DicKey("incrementable");
        private static DicKey __description = new DicKey("desc");
        private static DicKey __progress = new DicKey("prog");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
            IDeserializationRoot __temp_value;
            // Keys are optional, so a missing one leaves its field at the base default, such as
            // value 1.
            if (dic.TryPush(__id)) {
                __temp_value = dic;
                id = __temp_value.intValue;
                dic.Pop();
            }
            if (dic.TryPush(__m_value)) {
                __temp_value = dic; 
                m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
                dic.Pop();
            }
            if (dic.TryPush(__incrementable)) {
                __temp_value = dic;
                incrementable = __temp_value.boolValue;
                dic.Pop();
            }
            if (dic.TryPush(__description)) {
                __temp_value = dic;
                description = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
                dic.Pop();
            }
            if (dic.TryPush(__progress)) {
                __temp_value = dic;
                progress = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
                dic.Pop();
            }
        }

        /// <summary>
        /// target 타입이 Custom인 경우 인원수 만족
        /// </summary>
        public override long GetTargetValue() {
            // Fixed at 1 so the constant current value below meets it in the base IsValid check.
            return 1;
        }

        /// <summary>
        /// target 타입이 Custom인 경우 무조건 true
        /// </summary>
        public override long GetCurrentValue(UserModel user) {
            return 1;
        }

        /// <summary>
        /// Custom조건의 경우 무조건 달성됐다고 생각하고 맞춘다
        /// </summary>
        public override bool IsEffected(BuildingModel self, BuildingModel target) {
            // Returns true for any self and target building, including the same building passed as
            // both.
            return true;
        }
    }
}
