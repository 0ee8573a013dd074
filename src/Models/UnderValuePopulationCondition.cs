/*
 * Condition met while the user's population stays at or below value. Deserialize loads the shared
 * fields from optional keys. GetCurrentValue turns the test into 1 or 0 with a target fixed at 1,
 * so value serves as the upper limit rather than as the target the base class would use.
 */
using UnityEngine;

namespace President.Models
{
	[SubClassAttribute(ConditionType.UNDER_VALUE_POPULATION)]
	[StaticSerializableAttribute]
	public class UnderValuePopulationCondition : TargetUserCondtion, IStaticSerializable
	{
		public UnderValuePopulationCondition(){}
		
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
			// If this key is absent, value keeps the base default of 1, which makes the limit a
			// population of 1.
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

		public override string GetDescription()
		{
			// GetTargetValue is 1 here, so the message receives the population limit instead.
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_PEOPLE), value);
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Population02_A_001");
		}
		
		public override long GetTargetValue()
		{
			// Fixed at 1 so the 0 or 1 from GetCurrentValue decides the base IsValid check.
			return 1;
		}
		
		public override long GetCurrentValue(UserModel user)
		{			
			// The limit is inclusive: with value 30, populations up to 30 give 1 and 31 gives 0.
			return user.population.currentPeople <= value ? 1 : 0;
		}
	}
}
