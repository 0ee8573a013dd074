/*
 * Tappable garbage mobs in two states. Idle flashes the mob and drifts it along its path. A tap
 * switches to throw-in, which claims the message reward, launches the matching sprite texture as a
 * UI shot, and decrements the tap count. At zero taps the mob is removed; otherwise it shrinks,
 * rolls a new matryoshka type and goes back to idle.
 */
using UnityEngine;

namespace President.Grid
{
	public class GarbageIdleMobState : MobState
	{
		float timer = 0;

		public GarbageIdleMobState()
		{

		}

		public override void Enter() {
			mob.Flash();
		}

		public override void Move(float delta) {
			Vector3 pos;
			float angle;
			mob.movement.MovePosition(delta * mob.speed, true, out pos, out angle);
			mob.transform.localPosition = pos;
			mob.duration += delta;
		}

		public override void Tap() {
			ChangeState<GarbageThrowInMobState>();
		}

		public override void Leave() {
			mob.StopFlash();
			base.Leave();
		}
	}

	public class GarbageThrowInMobState : MobState
	{
		public GarbageThrowInMobState()
		{
		}

		public override void Enter() {
			mob.collider.enabled = false;
			
			// 報酬ゲット
			if(mob.message != null) {
				mob.message.GetReward();
			}
			
			// 紙飛行機飛ばす
			foreach(var renderer in mob.GetComponentsInChildren<MeshRenderer>()) {
				// Only the renderer named "Sprite" is launched, with the matryoshka type number
				// appended for matryoshka mobs.
				var name = "Sprite";
				if(mob.def.isMatryoshka) {
					name += mob.matryoshkaType.ToString();
				}
				if(renderer.gameObject.name != name || renderer == null) {
					continue;
				}

				Singleton<SoundManager> .I.PlaySE(mob.def.soundFile, -1f, 0f, false);
				// 背景描画距離に合わせる
				var pos = SingletonBehaviour<GridCamera>.Instance.camera.WorldToScreenPoint(mob.transform.position);
				pos.z = 0;
				pos = GameUI.Instance.GUICamera.ScreenToWorldPoint(pos);
				pos.z = 0;
				if(mob.def.isMatryoshka) {
					pos.y += mob.tapCountMax / 1.5f;
				}
				GameUI.Instance.ShotGarbage((Texture2D)renderer.sharedMaterial.mainTexture, pos, true, mob.def.isMatryoshka == false ? 1f : mob.spriteScale * 0.3f );
			}
			
			mob.tapCount--;
			if(mob.tapCount <= 0) {
				Singleton<MobController>.Instance.RemoveMob(mob, true);
			}
			else {
				mob.spriteScale -= mob.spriteScaleRate;

				if(mob.spriteScale <= mob.spriteScaleMin - 0.5f) {
					mob.spriteScale = mob.spriteScaleMin - 0.5f;
				}

				// マトリョーシカをまあるく朽ち果てさせたいんです
				int type = 0;
				// Rolls 0 to 999, so a rate of 9 means 10 in 1000 are rare. A fifth of those
				// become type 3 and the rest type 2; all others get type 0 or 1.
				int rand = Random.Range(0, 1000);
				if(rand <= mob.rareMatryoshkaRate) {
					if(Random.Range(0, 5) == 0) {
						type = 3; // ゴールデン
					}
					else {
						type = 2; // レア
					}
				}
				else {
					type = Random.Range(0, 2);
				}
				mob.SetMatryoshkaType(type);
				mob.UpdateSpriteScale();
				ChangeState<GarbageIdleMobState>();
			}
		}

		public override void Move(float delta) {

		}

		public override void Tap() {

		}
	}
}
