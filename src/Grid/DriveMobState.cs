/*
 * Vehicle mob states. Normal driving can stall once, when the mob has a stall-type message and its
 * duration passes five seconds. A tap starts a three-second speed burst that then returns to
 * normal driving.
 */
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Grid {

    public class DriveMobState : WalkMobState
    {
        public DriveMobState()
        {

        }

        public override void Move(float delta) {
            // Fires only on the frame where duration crosses 5, e.g. 4.98 + 0.03. Duration is
            // advanced here because the base move is skipped.
            if (mob.message != null && mob.message.model.type == FeelingType.STALL && mob.duration < 5 && mob.duration + delta > 5)
            {
                mob.duration += delta;
                ChangeState<StallMobState>();
            }
            else
            {
                base.Move(delta);
            }
        }
        public override void Tap() {
            ChangeState<SpeedDriveMobState>();
        }
    }

    public class SpeedDriveMobState : DriveMobState
    {
        float m_time;
        float m_duration = 3;

        public SpeedDriveMobState()
        {

        }

        public override void Enter()
        {
            // Skips the walk Enter and only restarts the scale-up pop.
            CurScaleUpTime = 0;
            Singleton<SoundManager>.I.PlaySE(mob.def.soundFile, -1f, 0f, false);
        }

        public override void Leave()
        {
            mob.speed = mob.def.speed;
        }

        public override void Move(float delta) {
            m_time += delta;

            if (m_time >= m_duration)
            {
                ChangeState<DriveMobState>();
            }
            else
            {
                // The curve's excess over 1 is amplified fivefold, so a curve value of 1.2 gives
                // double the defined speed. Leave restores the normal speed.
                mob.speed = mob.def.speed * ((mob.ScaleUpAnimation.Evaluate(m_time / m_duration) - 1f) * 5 + 1f);
                base.Move(delta);
            }
        }

        public override void Tap() {
        }
    }
}
