/*
 * Picks the first of the current user's building models accepted by the matcher and forces it into
 * its buyout-completable state.
 */
using System.Linq;
using President.Models;

namespace President.Tutorial.Defs
{
	[Describe("システム/強制売却完了")]
	[SubClass(TutorialInstructionType.FORCE_BUYOUT_COMPLETABLE)]
	public class ForceBuyoutCompletableInstruction : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public ForceBuyoutCompletableInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var model = this.m_matcher.First(this.facade.currentUser.buildings);
			model.ForceBuyoutCompletable();
		}
	}
}
