/*
 * Condition that yields its configured value when the session has no surprise of the deserialized
 * surprise type, and 0 when a surprise of that type is active.
 */
using System;

namespace President.Models
{
	[SubClass(ConditionType.HAS_NOT_SURPRISE)]
	[StaticSerializable]
	public class HasNotSurpriseCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		
		[SerializableField("surpriseType")]
		protected SurpriseModel.Type m_type;

		public SurpriseModel.Type type { get { return m_type; } }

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
			var surprise = user.session.surprise;
			// A missing surprise object counts as not having the type, so the value is returned
			// without comparing types.
			if (user.session.surpriseObject == null) return value;
			return surprise.type != type ? value : 0;
		}
	}
} // namespace President.Models
