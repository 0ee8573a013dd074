/*
 * Condition met when the current session's shareLandscape flag is set, returning 1 rather than the
 * configured value, and describing itself with the share-landscape mission message and an approve
 * icon.
 */
namespace President.Models
{
	[SubClass(ConditionType.SHARE_LANDSCAPE)]
	[StaticSerializable]
	public class ShareLandscapeCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}


		public override long GetCurrentValue(UserModel user)
		{
			return Session.current.shareLandscape ? 1 : 0;
		}

		public override string GetDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SHARE_LANDSCAPE));
		}

	  public override SpriteRepresentation GetIcon() {
	    return SpriteRepresentation.UI("CB_UI_Icon_Approve01_A_001");
	  }

	}
} // namespace President.Models
