/*
 * Condition that yields its configured value only when the session holds a surprise whose type
 * matches the deserialized surprise type, and 0 otherwise.
 */
using System;

namespace President.Models
{
	[SubClass(ConditionType.HAS_SURPRISE)]
	[StaticSerializable]
	public class HasSupriseCondition : TargetUserCondtion, IStaticSerializable {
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
			// Without a surprise object the condition fails at once, before the surprise's type is
			// compared.
			if (user.session.surpriseObject == null) return 0;
			return user.session.surprise.type != type ? 0 : value;
		}
	}
} // namespace President.Models
