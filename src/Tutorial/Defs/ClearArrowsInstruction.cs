namespace President.Tutorial.Defs
{
	/// <summary>
	/// Removes every arrow the arrow steps made, received or not.
	/// </summary>
	[Describe("矢印/全て消す")]
	[SubClass(TutorialInstructionType.CLEAR_ARROWS)]
	public class ClearArrowsInstruction : TutorialInstruction
	{
		public override void Execute(TutorialController controller)
		{
			controller.ClearArrow();
		}
	}
}
