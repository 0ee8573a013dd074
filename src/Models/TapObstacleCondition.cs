/*
 * Defines an obstacle-tapping mission condition whose current value is taken from the user's
 * mission state rather than computed here. Deserialize reads the common fields, the description is
 * empty and the icon is fixed.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.TAP_OBSTACLE)]
	public class TapObstacleCondition : TargetUserCondtion, IStaticSerializable
	{
		public TapObstacleCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// Every key is optional. Missing keys keep their field defaults.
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
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Delegates to user.missions.GetSelectedObstacleCount(), so the number comes from the
			// mission model and follows its changes. This class keeps no tally of its own.
			return user.missions.GetSelectedObstacleCount();
		}
	}
	
}
