/*
 * Trigger that tests the displayed support rate, multiplied by 100, against optional under, over
 * and equal bounds, where -1 marks a bound as unset.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.SUPPORT)]
	public class SupportTrigger : Trigger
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
		
		public SupportTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			var result = false;
			var s = user.population.supportRateForDisplay * 100f;
			// Each set bound overwrites result, so value outranks over, which outranks under, and
			// none set leaves false; e.g. a rate of 0.42 gives s = 42, so over = 40 alone yields
			// true.
			if(m_under != -1)
			{
				result = m_under > s;
			}
			if(m_over != -1)
			{
				result = m_over < s;
			}
			if(m_value != -1)
			{
				result = m_value == s;
			}
			
			return result;
		}
	}
}
