/*
 * Forces the first matching building of the current user into its completable state, skipping the
 * normal wait.
 */
using President.Models;

namespace President.Tutorial.Defs
{
	[Describe("システム/強制建設完了")]
	[SubClass(TutorialInstructionType.FORCE_COMPLETABLE)]
	public class ForceCompletableInstruction : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public ForceCompletableInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var b = this.m_matcher.First(this.facade.currentUser.buildings);
			b.ForceCompletable();
		}
	}
}
