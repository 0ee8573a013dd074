/*
 * Defines a follow-type mission condition with a fixed localized description, a fixed UI icon and
 * a current value that does not depend on the user. Its Deserialize reads only the fields shared
 * by all conditions.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.FOLLOW)]
	public class FollowCondition : TargetUserCondtion, IStaticSerializable
	{
		public FollowCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// Every key here is optional. A missing key leaves its field at the value it already
			// had.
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
			// string.Format receives no arguments, so the looked-up text must contain no numbered
			// placeholders, or it throws FormatException. Doubled braces in the text collapse to
			// single ones.
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_FOLLOW));
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Approve01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Returns 0 for every user; no user state is read.
			return 0;
		}
	}
}
