/*
 * Asks the controller to create a character in a slot. Once the character object is supplied, it
 * faces it, positions it, optionally plays a body motion and starts the entry animation for the
 * chosen side. Other instructions build it in code through the parameterised constructor instead
 * of deserialising it.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[Describe("キャラ/作成する")]
	[SubClass(TutorialInstructionType.CREATE_CHARACTER)]
	public class CreateCharacterInstruction : TutorialInstruction
	{
	
		[SerializableField("character")]
		private MessagePresenter m_character;

		[SerializableField("slot")]
		private int m_slot;

		[SerializableField("x")]
		private float m_x;

		[SerializableField("y")]
		private float m_y;

		[SerializableField("body"),Optional]
		private string m_body;
		
		[SerializableField("face"), Optional]
		private string m_face;
		
		[SerializableField("isRight"), Optional]
		private bool m_isRight;

		public CreateCharacterInstruction()
		{
		}

		/// <summary>
		/// Used by the fixed-position instructions, which always pass slot 0 and y -1 and leave
		/// body null, so no body motion is played.
		/// </summary>
		public CreateCharacterInstruction(MessagePresenter character, int slot, float x, float y, bool isRight,string body = null)
		{
			this.m_character = character;
			this.m_slot = slot;
			this.m_x = x;
			this.m_y = y;
			this.m_isRight = isRight;
			this.m_body = body;
		}		

		public override void Execute(TutorialController controller)
		{
			// All setup happens inside the callback, so it applies to the character instance the
			// controller passes back.
			controller.CreateCharacter(m_character, m_slot, (chara) =>
			{
				chara.SetDirection(m_isRight);
				chara.SetPosition(new Vector2(m_x, m_y));

				// Null or empty body keeps whatever motion the character already has.
				if (!string.IsNullOrEmpty(m_body))
				{
					chara.motionAnimator.Play(m_body);
				}

				// Right-side characters use the right-hand animation path; all others use the
				// default one, both with true to animate in.
				if(m_isRight)
				{
					controller.CharacterAnimateRight(true);
				}
				else
				{
					controller.CharacterAnimate(true);
				}
				});
		}
	}
}
