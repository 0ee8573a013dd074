/*
 * Accepts only arrow instructions that are ArrowOnGridInstruction, with no further check, and
 * always reports that it should be shown.
 */
namespace President.Tutorial
{
	using UnityEngine;
	using President.Grid;
	using President.Tutorial.Defs;

	public class GridArrowReceipter : TutorialArrowReceipter
	{
		public override bool Match(ArrowInstruction inst)
		{
			var on = inst as ArrowOnGridInstruction;
			if(on != null)
			{
				return true;
			}
			return false;
		}

		public override bool ShouldShow()
		{
			return true;
		}
	}
}
