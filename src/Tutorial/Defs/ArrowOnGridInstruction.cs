using UnityEngine;

using President.Grid;

namespace President.Tutorial.Defs
{
	/// <summary>
	/// Points an arrow at the grid cell (x, y). Any GridArrowReceipter takes it.
	/// </summary>
	[Describe("矢印/グリッド")]
	[SubClass(TutorialInstructionType.ARROW_ON_GRID)]
	public class ArrowOnGridInstruction : ArrowInstruction
	{
		[SerializableField("x")]
		private int m_x;

		[SerializableField("y")]
		private int m_y;

		public override Vector3 GetPosition(TutorialArrowReceipter receipter)
		{
			return GridFacade.GridToWorld(new Vector2(m_x, m_y));
		}
	}
}
