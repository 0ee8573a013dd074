/*
 * Cross-fades the body animation of the character in the configured slot. If the animator has an
 * "Expression" layer, it also plays the face state there.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[Describe("キャラ/モーションを設定する")]
	[SubClass(TutorialInstructionType.SET_CHARACTER_MOTION)]
	public class SetCharacterMotionInstruction : TutorialInstruction
	{
		[Optional,SerializableField("slot")]
		private int m_slot;
		
		[SerializableField("body", "体のステート名")]
		private string m_body = "Default";
		
		[SerializableField("face", "顔のステート名"),Optional]
		private string m_face = "EX_Default";

		[Optional,SerializableField("duration", "クロスフェード秒数")]
		private float m_duration = 0.2f;

		[Optional,SerializableField("dontSyncMessage", "後続するメッセージに顔を同期しない")]
		private bool m_dontSyncMessage;

		public SetCharacterMotionInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
            // Empty strings are replaced with the defaults and written back to the fields; null
            // values are not, since null does not equal string.Empty.
            if(m_body == string.Empty)
            {
                m_body = "Default";
            }
            if(m_face == string.Empty)
            {
                m_face = "EX_Default";
            }

			var chara = controller.GetCharacter(m_slot);

			chara.motionAnimator.CrossFade(m_body, m_duration);

			// The layer index is nullable. Without an "Expression" layer the face step is skipped
			// and only the body changes.
			var expressionLayerIndex = chara.GetAnimationLayerIndex("Expression");
			if (expressionLayerIndex != null)
			{ 
                chara.motionAnimator.Play(m_face, (int)expressionLayerIndex);
			}
		}
	}
}
