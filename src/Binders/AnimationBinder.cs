/*
 * Plays the object's Animation clip from its start when the bound flag turns true, and jumps the
 * clip to its last frame and stops it when the flag turns false.
 */
using UnityEngine;

namespace President.Binders
{
    public class AnimationBinder : BooleanEventBinder
    {
        private Animation m_anim;

        protected override void AwakeImpl()
        {
            m_anim = base.GetComponent<Animation>();
        }

        public override void OnDown()
        {
            m_anim[m_anim.clip.name].time = m_anim.clip.length;
            m_anim.Stop();
        }

        public override void OnUp()
        {
            m_anim[m_anim.clip.name].time = 0;
            m_anim.Play();
        }
    }
}
