/*
 * Drives a looping scale pulse on this object from a bound flag. When the flag is on, it starts a
 * ping-pong tween, and when it is off, it stops the tween and restores unit scale. Whether an
 * iTween component is present tells it that the pulse is already running.
 */
using UnityEngine;

namespace President.Binders
{
    public class ActiveScaleLoopAnimeBinder : ActiveBinder
    {
        [SerializeField]
        private float scaleSize = 1.1f;

        public override void Refresh()
        {
            bool value = this.GetValue<bool>(m_targetPath);
            iTween iTween = base.GetComponent<iTween>();

            // m_reverse flips the flag, so a true value with m_reverse set stops the pulse.
            if (value ^ m_reverse)
            {
                if (iTween != null) return; //存在していたら何もしません
                // Scale is reset first so that each pulse grows from unit scale to scaleSize over
                // half a second and then shrinks back.
                base.transform.localScale = Vector3.one;
                iTween.ScaleTo(base.gameObject, iTween.Hash(
                    "name", "ActiveScaleLoop",
                    "scale", new Vector3(scaleSize, scaleSize, 1f),
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeOutQuad,
                    "looptype", iTween.LoopType.pingPong
                ));
            }
            else
            {
                if (iTween == null) return; //存在しなかったら何もしません
                iTween.StopByName(base.gameObject, "ActiveScaleLoop");
                base.transform.localScale = Vector3.one;
            }

        }
    }
}
