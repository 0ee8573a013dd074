/*
 * Matches only ArrowOnMobInstruction arrows whose mob equals the def of the Mob component on the
 * same game object, and always shows.
 */
namespace President.Tutorial
{
	using UnityEngine;
	using President.Grid;
	using President.Tutorial.Defs;

	public class MobArrowReceipter : TutorialArrowReceipter
	{
		public override bool Match(ArrowInstruction inst)
		{
			var on = inst as ArrowOnMobInstruction;
			return on != null && on.mob == GetComponent<Mob>().def;
		}

		public override bool ShouldShow()
		{
			return true;
		}
	}
}
