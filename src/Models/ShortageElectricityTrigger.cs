/*
 * Trigger that holds exactly while the user's electricity is flagged insufficient, returning that
 * flag unchanged.
 */
using President.Models.Defs;

namespace President.Models
{
	[SubClass(TriggerType.SHORTAGE_ELECTRICITY)]
	public class ShortageElectricityTrigger : Trigger
	{
		public ShortageElectricityTrigger() : base()
		{
		}
		
		public override bool IsValid(UserModel user)
		{
			return user.electricity.insufficient;
		}
	}
}
