/*
 * Defines a mission condition that is met once none of the user's buildings still holds a
 * happening of the configured type, and that also points placement at a building with a happening.
 * Deserialize fills the type inherited from HappeningCondition. GetCurrentValue and GetTarget both
 * query user.buildings.HasHappening().
 */
using UnityEngine;
using System.Linq;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.COMPLETE_HAPPENING)]
	public class CompleteHappeningCondition : HappeningCondition, IStaticSerializable, IPlacementCondition
	{
		public CompleteHappeningCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// happeningType is read with Push and has no TryPush guard, so it must be present.
			// Each key after it is optional and keeps its default when absent.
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
			// This inverts a count. It returns 0 while any matching happening remains and returns
			// value once none are left. For example, with value 1 the result moves from 0 to 1.
			return user.buildings.HasHappening().Any(x => x.happening.type == type) ? 0 : value;
		}

		public BuildingModel GetTarget(UserModel user)
		{
			// Picks the first building with a happening of any type, not only the configured one.
			// Returns null when there is none.
			return user.buildings.HasHappening().FirstOrDefault();
		}
	}
}
