/*
 * Walking state that, on frames where the move leaves the mob in place, shrinks an enlarged
 * character back toward unit scale and sometimes replays the scale-up pop.
 */
using UnityEngine;

namespace President.Grid
{
    public class CircleMobState : WalkMobState
    {
        public CircleMobState()
        {

        }

        public override void Enter() {
            base.Enter();
            CurScaleUpTime = 0;
        }

        public override void Move(float delta) {
            var oldPos = mob.transform.localPosition;
            base.Move(delta);

            if (oldPos == mob.transform.localPosition)
            {
                if (mob.charactor.transform.localScale.x > 1f)
                {
                    // Keeps a fifth of the excess over 1 on each such frame, so scale 2 becomes
                    // 1.2, then 1.04.
                    mob.charactor.transform.localScale = Vector3.one + ((mob.charactor.transform.localScale - Vector3.one) / 5f);
                }
                // Once the previous pop has finished, there is roughly a 10% chance per stalled
                // frame to reset CurScaleUpTime, which lets WalkMobState.MovePos replay it.
                if (ScaleUpTime <= CurScaleUpTime && Random.Range(0f,1f) < 0.1f)
                {
                    CurScaleUpTime = 0f;
                }
            }
        }
    }
}
