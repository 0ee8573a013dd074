/*
 * Defines a condition whose current and target values are fixed constants, independent of the user
 * and of the deserialized value. It also has an empty description and a fixed UI icon.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.NEVER)]
	public class NeverCondition : TargetUserCondtion, IStaticSerializable
	{
		public NeverCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// Only the common fields are read, each of them optional. value is stored, but neither
			// value method in this class uses it.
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
			return string.Empty;
		}

		public override SpriteRepresentation GetIcon()
		{
			// Uses the same icon resource as several other conditions in this set.
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Stays 0 whatever the user model holds.
			return 0; // 불가능
		}
		
		public override long GetTargetValue()
		{
			// A target of 1 sits above the constant current value of 0, so the two never meet.
			return 1; // 불가능
		}
	}
	
}
