/*
 * Walking state for hunt mobs that ignores taps and shown details. Its own MovePos hides the
 * inherited one and turns the mob straight to each new angle, with no easing or scale-up.
 */
using UnityEngine;

namespace President.Grid
{
	public class HuntMobWalkState : WalkMobState
	{
		public HuntMobWalkState()
		{

		}

		public override void Move(float delta) {
			mob.duration += delta;
			MovePos(delta);
		}

		protected new void MovePos(float delta) {
			Vector3 pos;
			float angle;
			mob.movement.MovePosition(delta * mob.speed, true, out pos, out angle);
			mob.transform.localPosition = pos;
			if(!angle.Equals(LastAngle)) {
				mob.Roate(angle);
			}
			LastAngle = angle;
		}

		public override void Tap() {
		}
	}
}
