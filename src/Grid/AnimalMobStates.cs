using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// An animal stands still while its detail is shown and walks on when it is closed.
	/// </summary>
	public class AnimalMobIdolState : MobState
	{
		public AnimalMobIdolState()
		{
		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("idle");
			}
		}

		public override void Move(float delta) {
			if(mob.message != null && !mob.message.showDetail) {
				ChangeState<AnimalMobWalkState>();
			}
		}
	}

	/// <summary>
	/// The animal's battle target got hp back: it is glad for Duration seconds where it stands,
	/// then walks on.
	/// </summary>
	public class AnimalMobHappyState : MobState
	{
		protected float Duration = 2.0f;

		public AnimalMobHappyState()
		{
		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("glad");
			}
		}

		public override void Move(float delta) {
			Duration -= delta;
			if(Duration <= 0) {
				ChangeState<AnimalMobWalkState>();
			}
		}
	}

	/// <summary>
	/// A restaurant customer was served this animal: it walks to the customer's sheet (the next
	/// of its battle tasks), marks it served there and walks on from it.
	/// </summary>
	public class AnimalMobMoveToRestaurant : WalkMobState
	{
		BuildingModel m_sheet;
		float m_remaining;

		public AnimalMobMoveToRestaurant()
		{
		}

		public override void Enter() {
			base.Enter();
			m_sheet = mob.battle.tasks.Dequeue();
			mob.battle.SetDirty();

			// Without a free movement there is no way to the sheet; the serving is done at once.
			var free = mob.movement as FreePointMovement;
			m_remaining = free != null ? free.SetNext(m_sheet.pos) : 0f;
		}

		public override void Move(float delta) {
			mob.duration += delta;
			MovePos(delta);

			m_remaining -= delta * mob.speed;
			if(m_remaining <= 0) {
				m_sheet.isServed = true;
				ChangeState<AnimalMobWalkState>();
			}
		}

		public override void Tap() {
		}
	}

	/// <summary>
	/// The animal's battle target has no hp left: it breaks down and is removed after a second.
	/// </summary>
	public class AnimalMobKnockDownState : MobState
	{
		protected float Duration = 1.0f;

		public AnimalMobKnockDownState()
		{
		}

		public override void Enter() {
			mob.collider.enabled = false;
			if(mob.anime != null) {
				mob.anime.CrossFade("breakDown_01", 0.5f);
			}
			Singleton<SoundManager>.I.PlaySE("179_e_at_disappear", -1f, 0f, false);
		}

		public override void Move(float delta) {
			Duration -= delta;
			if(Duration <= 0) {
				Singleton<MobController>.I.RemoveMob(mob, false);
			}
		}
	}

	/// <summary>
	/// An animal whose battle target is attacked (the battle taps it when its attacker strikes)
	/// stops and faces the player while the battle runs or its detail is open, then walks on.
	/// When its hp runs out the battle removes it.
	/// </summary>
	public class AnimalMobBattleState : MobState
	{
		public AnimalMobBattleState()
		{
		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("idle");
			}
			mob.Roate(135f);
		}

		public override void Move(float delta) {
			mob.duration += delta;
			bool detail = mob.message != null && mob.message.showDetail;
			if(!detail && !mob.battle.isBattleProcessing && mob.battle.hp > 0) {
				ChangeState<AnimalMobWalkState>();
			}
		}
	}
}
