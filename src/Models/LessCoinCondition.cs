/*
 * Defines a coin-shortage mission condition that compares the user's coins with the configured
 * value. The target is fixed at 0, and the current value is 1 or -1.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.SHORTAGE_COIN)]
	public class LessCoinCondition : TargetUserCondtion, IStaticSerializable
	{
		public LessCoinCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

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
		
		/// <summary>
		/// The target stays at 0 whatever value was deserialized. GetCurrentValue answers on either
		/// side of it.
		/// </summary>
		public override long GetTargetValue()
		{
			return 0;
		}

		public override long GetCurrentValue(UserModel user)
		{
			// For example, value 100 with 40 coins gives 1, above the target. With 100 or more
			// coins it gives -1, below the target. Only a shortage puts the current value above
			// the target.
			return user.coin >= value ? -1 : 1;
		}
	}
}
