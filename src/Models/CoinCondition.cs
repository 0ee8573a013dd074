/*
 * Condition on the user's coin balance reaching value coins. Deserialize loads the shared fields
 * from optional keys. The mission text, the passive skill text and the coin icon all put the same
 * target into their messages, so the shown amount matches the one checked. GetCurrentValue limits
 * the balance before the base IsValid compares it with value.
 */
using UnityEngine;

namespace President.Models
{
	[SubClassAttribute(ConditionType.COIN)]
	[StaticSerializableAttribute]
	public class CoinCondition : TargetUserCondtion, IStaticSerializable
	{
		public CoinCondition(){}
		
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

		public override string GetDescription()
		{		
			// GetTargetValue falls back to value, so a value of 1000 fills the message placeholder
			// with 1000.
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_COIN), GetTargetValue());
		}

		public override string GetSkillDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.PASSIVESKILL_TRIGGER_COIN), GetTargetValue());
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Balances above int.MaxValue are clamped so the int cast below cannot wrap. For
			// example, 3,000,000,000 coins report 2147483647, which still meets any target up to
			// that number.
			if (user.coin > int.MaxValue)
				return int.MaxValue;
			else
				return (int)user.coin;
		}
	}
}
