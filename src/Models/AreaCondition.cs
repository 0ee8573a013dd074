/*
 * Mission condition met when the user's current area has the id stored in value. Deserialize fills
 * the five shared fields from optional keys, so any key absent from the data keeps its base
 * default, and value stays 1 unless "value" is given. GetCurrentValue gives 1 or 0 and the target
 * is fixed at 1, so the base IsValid check of current >= target passes exactly when the ids match.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializableAttribute]
	[SubClassAttribute(ConditionType.AREA)]
	public class AreaCondition : TargetUserCondtion, IStaticSerializable
	{
		public AreaCondition(){}
		
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
			// Each key is optional: the block runs only when TryPush finds the key, and each
			// successful TryPush is closed by the Pop inside it.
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

		public override string GetDescription()
		{
			// value is narrowed to int and used as the area definition id, whose name fills the
			// message.
			AreaDef area = Def<AreaDef>.Get((int)value);
			
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_AREA), area.name);
		}

		public override long GetCurrentValue(UserModel user)
		{
			// With value 3, a user in area 3 gives 1 and meets the target of 1; a user in any
			// other area gives 0.
			return (user.area.def.id != value) ? 0 : 1;

		}

		public override long GetTargetValue()
		{
			return 1;
		}
	}
}
