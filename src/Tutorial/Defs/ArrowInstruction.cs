using UnityEngine;

namespace President.Tutorial.Defs
{
	/// <summary>
	/// Base of the steps that point an arrow at something. Execute hands the step to the
	/// controller, which makes the arrow and gives it to the first registered
	/// TutorialArrowReceipter whose Match accepts the step; the arrow then sits on that receipter.
	/// </summary>
	public abstract class ArrowInstruction : TutorialInstruction
	{
		/// <summary>
		/// World position of the arrow on the receipter that took it; the receipter's own position
		/// unless a subclass points elsewhere. Read every frame, so the arrow follows its target.
		/// </summary>
		public virtual Vector3 GetPosition(TutorialArrowReceipter receipter)
		{
			return receipter.transform.position;
		}

		public override void Execute(TutorialController controller)
		{
			controller.GenerateArrow(this);
		}
	}
}
