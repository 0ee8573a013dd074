/*
 * Defines a gift-sending mission condition with a localized description, a fixed UI icon and a
 * current value that does not come from the user model. Deserialize reads only the common
 * condition fields.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.SEND_GIFT)]
	public class SendGiftCondition : TargetUserCondtion, IStaticSerializable
	{
		public SendGiftCondition()
			: base()
		{
		}
		
		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// All five keys are optional. Absent keys leave their fields untouched.
			if (dic.TryPush(__id)) { tmp = dic; id = tmp.intValue; dic.Pop(); }
			if (dic.TryPush(__m_value)) { tmp = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), tmp); dic.Pop(); }
			if (dic.TryPush(__incrementable)) { tmp = dic; incrementable = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__description)) { tmp = dic; description = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
			if (dic.TryPush(__progress)) { tmp = dic; progress = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
		}

		private static DicKey	__id = new DicKey("id");
		private static DicKey	__m_value = new DicKey("value");
		private static DicKey	__incrementable = new DicKey("incrementable");
		private static DicKey	__description = new DicKey("desc");
		private static DicKey	__progress = new DicKey("prog");

		#endregion

		public override string GetDescription()
		{
			// No format arguments are passed, so the looked-up text may contain no numbered
			// placeholders.
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SEND_GIFT));
		}

		public override SpriteRepresentation GetIcon()
		{
			// Shares its icon resource with several other conditions in this set.
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Returns 0 for every user.
			return 0;
		}
	}
}
