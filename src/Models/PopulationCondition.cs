/*
 * Condition on the user's population as a percentage of capacity, configured with optional under,
 * over and equal thresholds where -1 marks a threshold as unset.
 */
using UnityEngine;

namespace President.Models
{
	[SubClass(ConditionType.POPULATION)]
	[StaticSerializable]
	public class PopulationCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}


		[SerializableField("under", "未満")]
		[Optional]
		protected XorInt	m_under = -1;

		[Optional]
		[SerializableField("over", "より大きい")]
		protected XorInt	m_over = -1;

		[Optional]
		[SerializableField("equal", "イコール")]
		protected XorInt	m_equal = -1;

		public override string GetDescription()
		{
			return GameString.GetString(Message.Common_msg.MISSION_TRIGGER_SURPRISE);
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Traveler_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Percentage as a float; for example 30 people with a capacity of 40 gives 75.
			var rate = (user.population.currentPeople / (float)user.population.peopleCapacity) * 100;
			// With both under and over set the check is a range: a rate of 75 passes over 50 and
			// under 80, so 1 is returned.
			if ((int)m_under != -1) {
				if ((int)m_over != -1) {
					if ( ! isOver(rate)) {
						return 0;
					}
				}
				return (isUnder(rate)) ? 1 : 0;
			} else if ((int)m_over != -1) {
				if ((int)m_under != -1) {
					if ( ! isUnder(rate)) {
						return 0;
					}
				}
				return (isOver(rate)) ? 1 : 0;
			} else if ((int)m_equal != -1) {
        // Equality uses integer cross-multiplication instead of the float rate and rejects zero
        // capacity; 30 people, capacity 40 and equal 75 gives 3000 == 3000, so 1.
        return (user.population.peopleCapacity != 0
                && user.population.currentPeople * 100 == (int)m_equal * user.population.peopleCapacity) ? 1 : 0;
      }

			return 0;
		}

		bool isOver(float rate)
		{
			return (rate > (int)m_over);
		}

		bool isUnder(float rate)
		{
			return (rate < (int)m_under);
		}
	}

} // namespace President.Models
