/*
 * Selects the current user's first matching building model through the matcher and forces it
 * collectable, so a collect step can follow immediately.
 */
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("システム/強制回収可能")]
	[SubClass(TutorialInstructionType.FORCE_COLLECTABLE)]
	public class ForceCollectableInstruction : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public ForceCollectableInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var model = this.m_matcher.First(this.facade.currentUser.buildings);
			model.ForceCollectable();
		}
	}
}
