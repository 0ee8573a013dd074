/*
 * Trigger subtype for the none type whose check returns false for every user.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.NONE)]
	public class NoneTrigger : Trigger
	{
		public NoneTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			return false;
		}
	}
}
