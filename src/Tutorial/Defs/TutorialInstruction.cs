/*
 * Base for tutorial steps, which are chosen by their "type" string. Execute performs the step, and
 * Wait is a coroutine that by default ends at once. WaitableInstruction turns Execute into a
 * no-op, so its subclasses act only through Wait.
 */
namespace President.Tutorial.Defs
{
	using System;
	using System.Collections;
	using President.Models;
	using President.App;
	using President.Grid;

	[SuperClass(typeof(TutorialInstructionType), "type", SuperClassAttribute.Type.STRING)]
	public abstract class TutorialInstruction
	{
		public Action suspend;
		public Action completed;

		protected static Logger logger = new Logger("tutorial");
		protected static FilterLevel permissionLevel = FilterLevel.LEVEL_2;

		public virtual IEnumerator Wait()
		{
			yield break;
		}

		public abstract void Execute(TutorialController controller);

		public GridFacade facade { get { return GridFacade.Instance; } }
		public GridInput input   { get { return GridInput.Instance; } }
	}

	public abstract class WaitableInstruction : TutorialInstruction
	{
		public override void Execute(TutorialController controller) {}
	}
}
