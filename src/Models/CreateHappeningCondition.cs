/*
 * Defines a mission condition that counts the user's buildings currently holding a happening of
 * the configured type. Deserialize reads that type into the field inherited from
 * HappeningCondition, whose CanProgress also rejects progress for other types.
 */
using UnityEngine;
using System.Linq;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.CREATE_HAPPENING)]
	public class CreateHappeningCondition : HappeningCondition, IStaticSerializable
	{
		public CreateHappeningCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// happeningType is required, because Push is used without a TryPush check. The
			// remaining keys are optional.
			tmp = dic.Push(__m_type);
				m_type = (President.Models.Defs.HappeningType)ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.HappeningType), tmp);
			dic.Pop();
			if (dic.TryPush(__id)) { tmp = dic; id = tmp.intValue; dic.Pop(); }
			if (dic.TryPush(__m_value)) { tmp = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), tmp); dic.Pop(); }
			if (dic.TryPush(__incrementable)) { tmp = dic; incrementable = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__description)) { tmp = dic; description = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
			if (dic.TryPush(__progress)) { tmp = dic; progress = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
		}

		private static DicKey	__m_type = new DicKey("happeningType");
		private static DicKey	__id = new DicKey("id");
		private static DicKey	__m_value = new DicKey("value");
		private static DicKey	__incrementable = new DicKey("incrementable");
		private static DicKey	__description = new DicKey("desc");
		private static DicKey	__progress = new DicKey("prog");

		#endregion

		public override long GetCurrentValue(UserModel user)
		{
			// Returns a count rather than value. For example, three buildings with happenings, two
			// of them of the configured type, gives 2; no match gives 0.
			return user.buildings.HasHappening().Count(x => x.happening.type == type);
		}
	}
}
