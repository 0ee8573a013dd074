/*
 * Condition met while the user's current area is flagged as an inner area. Deserialize still loads
 * value and the other shared fields, but neither method here reads value. Current is 1 or 0 and
 * the target is fixed at 1, so the base IsValid check comes down to the flag itself.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializableAttribute]
	[SubClassAttribute(ConditionType.INNER_AREA)]
	public class InnerAreaCondition : TargetUserCondtion, IStaticSerializable
	{
		public InnerAreaCondition(){}
		
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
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

		public override long GetCurrentValue(UserModel user)
		{
			// Maps the flag to 1 or 0 so that the numeric current >= target check can be used.
			return user.area.isInnerArea ? 1 : 0;
		}

		public override long GetTargetValue()
		{
			// Fixed at 1 regardless of the deserialized value.
			return 1;
		}
	}
}
