/*
 * Ends the facade's current session by calling Finish with false.
 */
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("廃止予定/セッションを終了させる")]
	[SubClass(TutorialInstructionType.FINISH_SESSION)]
	public class FinishSessionInstruction : TutorialInstruction
	{
		public FinishSessionInstruction()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			facade.session.Finish(false);
		}
	}
}
