/*
 * A spotlight whose size and position blend linearly from one spotlight instruction to another
 * over a set duration, timed with Time.time from construction; its shape is the target's from the
 * start.
 */
using UnityEngine;

namespace President.Tutorial.Defs
{
	public class SpotlightAnimateInstruction : SpotlightInstruction
	{		
		SpotlightInstruction m_inst1;
		SpotlightInstruction m_inst2;
		float m_startAt;
		float m_duration;

		public SpotlightAnimateInstruction()
		{
		}
        
        /// <summary>
        /// The start time is taken here, so the blend begins at construction. The overridden
        /// properties need m_inst1 and m_inst2, which only this constructor sets.
        /// </summary>
        public SpotlightAnimateInstruction(SpotlightInstruction inst1, SpotlightInstruction inst2, float duration)
        {
            m_inst1 = inst1;
            m_inst2 = inst2;
            m_startAt = Time.time;
            m_duration = duration;
        }
		
		/// <summary>
		/// Blend factor from 0 to 1. With duration 2 and 0.5 s elapsed it is 0.5 / 2 = 0.25; from 2
		/// s on it stays at 1.
		/// </summary>
		float value
		{
			get
			{
				return Mathf.Clamp01((Time.time - m_startAt) / m_duration);
			}
		}

        public override SpotlightShapeType shape
        {
			get
			{
				return m_inst2.shape;
			}
        }

       	public override Vector2 size
        {
            get
            {	
				return Vector2.Lerp(m_inst1.size, m_inst2.size, value);
            }
        }

        public override Vector3 position
        {
			get
            {
				return Vector3.Lerp(m_inst1.position, m_inst2.position, value);
            }
        }
	}
}
