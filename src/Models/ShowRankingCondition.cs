/*
 * Condition met, as a 1 or 0 flag, once the current session has opened the ranking; its
 * description fills the show-ranking message with the target value.
 */
namespace President.Models
{
	[StaticSerializable]
	[SubClass(ConditionType.SHOW_RANKING)]
	public class ShowRankingCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}


		public override long GetCurrentValue(UserModel user)
		{
			return Session.current.isOpenedRanking ? 1 : 0;
		}

		public override string GetDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SHOW_RANKING), GetTargetValue());
		}

	}
} // namespace President.Models
