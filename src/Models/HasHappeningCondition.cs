/*
 * Defines a mission condition that reports whether any of the user's buildings currently holds a
 * happening of a configured type. It derives directly from TargetUserCondtion and keeps its own
 * type field, so HappeningCondition's type check in CanProgress does not apply to it.
 */
using UnityEngine;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.HAS_HAPPENING)]
	public class HasHappeningCondition : TargetUserCondtion, IStaticSerializable
	{
		/// <summary>
		/// Serialized under the same happeningType key that the happening conditions use.
		/// </summary>
		[SerializableField("happeningType")]
		protected HappeningType m_type;

		public HasHappeningCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// This key is required, because Push is used with no TryPush guard.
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

		public HappeningType type { get { return m_type; } }

		public override string GetDescription()
		{
			// Returns empty text, so this condition supplies no description.
			return string.Empty;
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// All-or-nothing: returns value when at least one matching happening exists, else 0.
			// For example, value 3 gives either 3 or 0, never a count of buildings.
			return user.buildings.HasHappening().Where(x => x.happening.type == type).Any() ? value : 0;
		}
	}
}
