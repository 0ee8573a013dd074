namespace President.Tutorial.Defs
{
	/// <summary>
	/// Points an arrow at a UI element; the UIArrowReceipter set to the same target takes it.
	/// </summary>
	[Describe("矢印/UI")]
	[SubClass(TutorialInstructionType.ARROW_ON_UI)]
	public class ArrowOnUIInstruction : ArrowInstruction
	{
		[SerializableField("target")]
		private TutorialUIType m_target;

		public TutorialUIType target
		{
			get { return m_target; }
		}
	}
}
