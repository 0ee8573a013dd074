/*
 * Defines a travel mission condition tied to a related user record and a completion flag.
 * Deserialize requires the user entry and may read isComplete. GetTargetValue turns the flag into
 * a target of 0 or 1, while GetCurrentValue stays 0, so the two match only once the flag is set.
 */
using UnityEngine;

namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.TRAVEL)]
	public class TravelCondition : TargetUserCondtion, IStaticSerializable
	{
		[SerializableField("user")]
		protected UserRelationshipModel m_user;
		[Optional]
		[SerializableField("isComplete")]
		protected bool m_isComplete;

		public TravelCondition()
			: base()
		{
		}

		#region Static Serialization

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot tmp = null;

			// user is required: it is read with Push and no TryPush guard, then built through
			// ObjSerializer.DeserializeImpl.
			tmp = dic.Push(__m_user);
				m_user = (UserRelationshipModel)ObjSerializer.DeserializeImpl(ctx, typeof(UserRelationshipModel), tmp);
			dic.Pop();
			// isComplete is optional. When it is absent the flag stays false, which gives a target
			// of 1.
			if (dic.TryPush(__m_isComplete)) { tmp = dic; m_isComplete = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__id)) { tmp = dic; id = tmp.intValue; dic.Pop(); }
			if (dic.TryPush(__m_value)) { tmp = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), tmp); dic.Pop(); }
			if (dic.TryPush(__incrementable)) { tmp = dic; incrementable = tmp.boolValue; dic.Pop(); }
			if (dic.TryPush(__description)) { tmp = dic; description = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
			if (dic.TryPush(__progress)) { tmp = dic; progress = tmp.isString ? tmp.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), tmp); dic.Pop(); }
		}

		private static DicKey	__m_user = new DicKey("user");
		private static DicKey	__m_isComplete = new DicKey("isComplete");
		private static DicKey	__id = new DicKey("id");
		private static DicKey	__m_value = new DicKey("value");
		private static DicKey	__incrementable = new DicKey("incrementable");
		private static DicKey	__description = new DicKey("desc");
		private static DicKey	__progress = new DicKey("prog");

		#endregion

		public UserRelationshipModel user { get { return m_user; } }
		public bool isComplete { get { return m_isComplete; } }

		public override string GetDescription()
		{
			// Returns plain localized text with no formatting step.
			return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SURPRISE);
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Traveler_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			return 0;
		}

		public override long GetTargetValue()
		{
			// For example, isComplete false gives target 1 against a current value of 0, while
			// true gives 0, equal to the current value.
			return m_isComplete ? 0 : 1;
		}
	}
}
