/*
 * Trigger that holds while the user's water is flagged insufficient, returning that flag
 * unchanged.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.SHORTAGE_WATER)]
	public class ShortageWaterTrigger : Trigger
	{
		public ShortageWaterTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			return user.water.insufficient;
		}
	}
}
