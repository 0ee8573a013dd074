/*
 * Trigger that compares the user's current people count, multiplied by 100, against optional
 * under, over and equal bounds, where -1 marks a bound as unset.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.PEOPLE)]
	public class PeopleTrigger : Trigger
	{
		[Optional]
		[SerializableField("under", "未満")]
		protected XorInt m_under = -1;
		[Optional]
		[SerializableField("over", "より大きい")]
		protected XorInt m_over = -1;
		[Optional]
		[SerializableField("value", "イコール")]
		protected XorInt m_value = -1;
		
		public PeopleTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			var result = false;
			float p = user.population.currentPeople * 100L;
			
			// Each set bound overwrites result, so the last one set in the order under, over,
			// value decides, and with none set it stays false; e.g. 3 people gives p = 300, so
			// under = 500 alone yields true.
			if(m_under != -1)
			{
				result = m_under > p;
			}
			if(m_over != -1)
			{
				result = m_over < p;
			}
			if(m_value != -1)
			{
				result = m_value == p;
			}
			
			return result;
		}
	}
}
