/*
 * Replays the object's default animation from its start each time the bound integer rises above
 * the last value seen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Binders
{
    public class CountupAnimationBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        /// <summary>
        /// Starting at 0 means a first value of 1 or more plays the animation.
        /// </summary>
        private int m_lastValue = 0;
        public override void Refresh()
        {
            int value = GetValue<int>(m_targetPath);
            if (value > m_lastValue)
            {
                // Rewinding to time 0 restarts the clip even if it is still playing.
                gameObject.animation[gameObject.animation.clip.name].time = 0f;
                gameObject.animation.Play();
            }

            // Decreases do not play, but they lower the baseline; going from 5 to 3 and back to 4
            // plays once.
            m_lastValue = value;
        }
    }
}
