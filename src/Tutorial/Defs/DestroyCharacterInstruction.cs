/*
 * Removes the character held in the configured slot through the controller; the slot number is the
 * same one CreateCharacterInstruction used to create it.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.DESTROY_CHARACTER)]
	[Describe("キャラ/削除する")]
	public class DestroyCharacterInstruction : TutorialInstruction
	{
		[SerializableField("slot")]
		private int m_slot;

		public DestroyCharacterInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.DestroyCharacter(m_slot);
		}
	}
}
