/*
 * Pairs a PvP skill event with its invoke context and the path of the effect object for that
 * event.
 */
using President.Models;
using President.Models.Skills;
using President.Grid;

namespace President.Models
{
	public class PvpEventContext
	{
		public PvPSkillEvent type;
		public SkillInvokeContext context;
		public string objectName;

		public readonly string[] objectNames =
		{
			"failure",
			"money",
			"blast",
			"snatch",
		};

		public const string objectPath = "Trans/SkillFX_FortuneTelling_001_00_s_n/";

		public PvpEventContext(PvPSkillEvent eventType, SkillInvokeContext sContext)
		{
			type = eventType;
			context = sContext;
			// The enum value indexes objectNames, so a value of 2 gives objectPath + "blast"; any
			// value outside 0 to 3 throws IndexOutOfRangeException.
			objectName = objectPath + objectNames[(int)type];
		}
	}
}
