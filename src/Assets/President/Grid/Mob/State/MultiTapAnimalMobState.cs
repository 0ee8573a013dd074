using UnityEngine;

namespace Assets.President.Grid.Mob.State
{
	/// <summary>
	/// A UFO mob: it keeps flying along its movement and takes several taps. Each tap uses one of
	/// the mob's tapCount and sends it off in a new direction; the tap that uses the last one
	/// catches it as a tapped animal is caught.
	/// </summary>
	public class MultiTapAnimalMobState : global::President.Grid.WalkMobState
	{
		public MultiTapAnimalMobState()
		{
		}

		public override void Move(float delta)
		{
			mob.duration += delta;

			MovePos(delta);
		}

		public override void Tap()
		{
			mob.tapCount--;
			if (mob.tapCount <= 0)
			{
				ChangeState<global::President.Grid.AnimalMobCaptureState>();
				return;
			}

			Singleton<SoundManager>.I.PlaySE(mob.def.soundFile, -1f, 0f, false);
			mob.movement.Back();
		}
	}
}
