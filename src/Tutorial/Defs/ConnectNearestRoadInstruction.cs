/*
 * Runs the instruction's work as a coroutine on the controller and hands that coroutine back to
 * the waiting caller. Execute must run before Wait, because Wait yields whatever m_current holds.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using President.Models;
using President.Grid;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[Describe("廃止予定/近隣の道路に繋げる")]
	[SubClass(TutorialInstructionType.CONNECT_NEAREST_ROAD)]
	public partial class ConnectNearestRoadInstruction : TutorialInstruction
	{
		[SerializableField("from")]
		private Ref m_from;

		[SerializableField("to")]
		private Ref m_to;

		private Coroutine m_current;

		public ConnectNearestRoadInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			m_current = controller.StartCoroutine(this.Process(controller));

		}

		public override IEnumerator Wait()
		{
			// The caller's coroutine resumes only after the Process coroutine started in Execute
			// has finished.
			yield return m_current;
		}
	}
}
