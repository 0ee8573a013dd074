/*
 * Base for conditions tied to one happening type; it stores the type and rejects progress events
 * of any other type before deferring to the base check.
 */
using President.Models.Defs;

namespace President.Models
{
	public class HappeningCondition : TargetUserCondtion
	{
		[SerializableField("happeningType")]
		protected HappeningType m_type;

		public HappeningCondition()
			: base()
		{
		}

		public HappeningType type { get { return m_type; } }

		public override long GetCurrentValue(UserModel user)
		{
			return 0;
		}

		public override bool CanProgress(object param)
		{
			// param must be a boxed HappeningType, or the unboxing cast throws.
			if(type != (HappeningType)param)
				return false;
			return base.CanProgress(param);
		}
	}
}
