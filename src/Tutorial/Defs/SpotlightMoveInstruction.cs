/*
 * Moves the controller's spotlight to the configuration of another spotlight instruction over
 * m_duration, through spotlight.Move with the chosen slot.
 */
using UnityEngine;

namespace President.Tutorial.Defs
{
    [SubClass(TutorialInstructionType.SPOTLIGHT_MOVE)]
    [Describe("スポットライト/移動")]
    public class SpotlightMoveInstruction : TutorialInstruction
    {
        [SerializableField("duration")]
        private float m_duration;

        /// <summary>
        /// Optional, so it stays 0 unless set, and is passed unchanged to Move.
        /// </summary>
        [SerializableField("slot"), Optional]
        private int m_slot;

        [SerializableField("next")]
        private SpotlightInstruction m_next;

        public override void Execute(TutorialController controller)
        {
            controller.spotlight.Move(m_next, m_duration, m_slot);
        }
    }
}
