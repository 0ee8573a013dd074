/*
 * Recovery after a stall. On entry it plays a sound and emits a recover event, then plays the
 * scale-up curve over 0.3 s. After that it resets the scale, claims the message reward and returns
 * to driving.
 */
using UnityEngine;

namespace President.Grid
{
    public class StallRecoverMobState : MobState {

        const float ScaleUpTime = 0.3f;
        float m_curScaleUpTime = 0f;

        public StallRecoverMobState()
        {

        }

        public override void Enter() {
            Singleton<SoundManager>.I.PlaySE("030_tap_engine_stall", -1f, 0f, false);
            Singleton<MobController>.I.Emit(mob, MobController.MobEvent.Type.RECOVER_STALL);
        }

        public override void Move(float delta) {
            if (ScaleUpTime > m_curScaleUpTime)
            {
                mob.charactor.transform.localScale = Vector3.one * mob.ScaleUpAnimation.Evaluate(m_curScaleUpTime / ScaleUpTime);
                m_curScaleUpTime += delta;
            }
            else
            {
                mob.charactor.transform.localScale = Vector3.one;
                // DriveMobState enters the stall only for mobs with a stall-type message.
                mob.message.GetReward();
                ChangeState<DriveMobState>();
            }
        }

        public override void Tap() {
        }
    }
}
