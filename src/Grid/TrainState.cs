/*
 * Train behaviour as a state machine: each step calls the current state's Move with a time delta,
 * which sets mob.speed, advances the mob, then reads movement.railState and stationState to switch
 * states with Enter. Running trains brake at an entry end point and stop at the end point, either
 * plainly or at a station. Station entry eases speed to 50, a station stop waits StopDuration
 * before moving off, and moving ramps speed back up over 3 units.
 */
using UnityEngine;

namespace President.Grid
{
    public abstract class TrainState : State<MobTrain>
    {
        /// <summary>
        /// Exposes the state's manager typed as the train.
        /// </summary>
        public MobTrain mob
        {
            get { return manager; }
        }

        /// <summary>
        /// The default step only advances the train at its current speed; subclasses adjust speed
        /// first and check rail and station state after moving.
        /// </summary>
        public virtual void Move(float delta)
        {
            mob.Move(delta);
        }
    }

    /// <summary>
    /// 移動状態
    /// </summary>
    public class TrainMoveState : TrainState
    {
        public float duration;

        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("walk");
            mob.speed = 100f;
        }

        public override void Move(float delta)
        {
            // The run sound plays once, on the step that carries duration across 10; e.g. at 9.9
            // with delta 0.2 it fires, and from 10.1 on it cannot.
            if (duration < 10f)
            {
                if (duration + delta >= 10f)
                {
                    Singleton<SoundManager>.I.PlaySE("210_e_train_run");
                }
            }
            duration += delta;
            mob.Move(delta);
            // Both checks run with no return between them, so both transitions can be requested on
            // the same step.
            if (mob.movement.railState == TrainMovement.RailState.EntryEndPoint)
            {
                this.Enter<TrainStoppingState>();
            }
            if (mob.movement.stationState == TrainMovement.StationState.InStation)
            {
                this.Enter<TrainEntryStationState>();
            }
        }
    }

    public class TrainStoppingState : TrainState
    {
        public float duration;

        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("walk");
        }

        public override void Move( float delta )
        {
            duration += delta;

            // The target speed falls from 100 to 25 over the first unit of duration, and Lerp by
            // the same fraction pulls the current speed toward it; e.g. duration 0.5 gives target
            // 62.5 and moves speed halfway there.
            var f = Mathf.Clamp01(duration);
            var s = 25f + (1f - f) * 75f;
            mob.speed = Mathf.Lerp(mob.speed, s, f);
            mob.Move(delta);

            // Returning to InRail resumes moving, any state other than EndPoint keeps braking, and
            // at EndPoint the train stops, at the station if inside one.
            if (mob.movement.railState == TrainMovement.RailState.InRail)
            {
                this.Enter<TrainMovingState>();
                return;
            }
            if (mob.movement.railState != TrainMovement.RailState.EndPoint)
            {
                return;
            }
            if (mob.movement.stationState == TrainMovement.StationState.InStation)
            {
                this.Enter<TrainStopStationState>();
                return;
            }
            this.Enter<TrainStopState>();
        }
    }

    public class TrainEntryStationState : TrainState
    {
        public float duration;

        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("walk");
        }

        public override void Move( float delta )
        {
            duration += delta;
            var f = Mathf.Clamp01(duration);
            // Speed eases toward 50 and reaches it once duration reaches 1.
            mob.speed = Mathf.Lerp(mob.speed, 50f, f);
            mob.Move(delta);
            // Reaching EndPoint is checked first, so the station stop wins over braking or leaving
            // the station on the same step.
            if (mob.movement.railState == TrainMovement.RailState.EndPoint)
            {
                this.Enter<TrainStopStationState>();
                return;
            }
            if (mob.movement.railState == TrainMovement.RailState.EntryEndPoint)
            {
                this.Enter<TrainStoppingState>();
                return;
            }
            if (mob.movement.stationState != TrainMovement.StationState.InStation)
            {
                this.Enter<TrainMovingState>();
            }
        }
    }

    public class TrainStopState : TrainState
    {
        public float duration;

        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("idol");
            mob.speed = 0;
        }

        public override void Move(float delta)
        {
            duration += delta;
            // The train holds still for just over 0.3 before pulling away, into station entry if
            // it is already inside a station.
            if (duration > 0.3f)
            {
                if (mob.movement.stationState == TrainMovement.StationState.InStation)
                {
                    this.Enter<TrainEntryStationState>();
                    return;
                }
                this.Enter<TrainMovingState>();
            }
        }
    }

    public class TrainStopStationState : TrainState
    {
        /// <summary>
        /// Dwell time at a station, in the same units as the delta passed to Move.
        /// </summary>
        public static readonly float StopDuration = 10f;
        public float duration;

        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("idol");
            mob.speed = 0;
            Singleton<SoundManager>.I.PlaySE("211_e_train_stop");
            // Raised once per stop, on entry, after speed is set to zero.
            mob.OnStopStation.SafeInvoke();
        }

        public override void Leave()
        {
            // The departure sound is tied to leaving the stop rather than to the next state's
            // entry.
            Singleton<SoundManager>.I.PlaySE("209_e_train_start");
        }

        public override void Move(float delta)
        {
            duration += delta;
            if (duration > StopDuration)
            {
                this.Enter<TrainMovingState>();
            }
        }
    }

    public class TrainMovingState : TrainMoveState
    {
        public override void Enter()
        {
            // Starts over on every entry: a TrainState is kept and entered again.
            duration = 0f;
            mob.SetAnimation("walk");
        }

        public override void Move( float delta )
        {
            var f1 = duration + delta;
            // Puts a floor under speed that rises from 0 to 100 over 3 units of duration without
            // ever lowering it; e.g. after a station stop at speed 0, duration 1.5 gives at least
            // 50. base.Move then adds delta, plays the run sound and checks transitions.
            mob.speed = Mathf.Max(mob.speed, Mathf.Clamp01(f1 / 3f) * 100f);
            base.Move(delta);
        }
    }
}
