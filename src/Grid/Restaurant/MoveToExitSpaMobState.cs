using UnityEngine;

namespace President.Grid.Restaurant {
	/**
	 * 温浴モブ出口に移動中
	 * Walks back to the entry point (out of the water, if bathing) and then leaves as every
	 * customer does (ExitMobState).
	 */
	public class MoveToExitSpaMobState : SpaMobState {
		public override void Enter() {
			mob.Play("walk");
			var point = mob.GetEntryPoint();
			mob.movement.ResetTarget(point + new Vector2(0f, 1f));
		}

		public override void Move(float delta) {
			var progress = mob.Move(delta);
			if (progress >= 1f) {
				this.Enter<ExitMobState>();
			}
		}
	}
}
