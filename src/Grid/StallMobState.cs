/*
 * Stalled vehicle state. It keeps the mob still, shows the stall effect, disables the collider and
 * plays the engine sound. A tap moves it to recovery, and Leave undoes the effect and collider
 * changes.
 */
using UnityEngine;

namespace President.Grid
{
    public class StallMobState : MobState
    {
        public StallMobState()
        {

        }

        public override void Enter() {
            mob.effect.showEffect = true;
            mob.mobEffect.SetActive(true);
            mob.collider.enabled = false;
            Singleton<SoundManager> .I.PlaySE("029_e_engine_stall", -1f, 0f, false);
        }

        public override void Leave() {
            mob.effect.showEffect = false;
            mob.mobEffect.SetActive(false);
            mob.collider.enabled = true;
        }

        public override void Move(float delta) {
        }

        public override void Tap() {
            ChangeState<StallRecoverMobState>();
        }
    }
}
