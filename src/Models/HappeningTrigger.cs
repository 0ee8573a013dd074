/*
 * Trigger subtype registered for the happening type; it reads a happening type from data but never
 * reports itself valid.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.HAPPENING)]
	public class HappeningTrigger : Trigger
	{
		[SerializableField("happeningType", "タイプ")]
		protected HappeningType m_type;
		
		public HappeningTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			return false;
		}
	}
}
