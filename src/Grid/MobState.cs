/*
 * Base state for a mob's state machine plus the common walk, run, idle, stay and mission states.
 * Each state reaches its mob and changes state through the MobStateHolder given to Initialize, so
 * Initialize must come before any other call. WalkMobState moves the mob, eases its rotation and
 * plays a scale-up pop; RunMobState reuses this at triple speed for three seconds, and the
 * idle-like states only pick an animation.
 */
using UnityEngine;
using System;

namespace President.Grid
{
	[DestroyableState]
	public abstract class MobState
	{
		MobStateHolder m_holder;

		protected MobState()
		{

		}

		protected Mob mob {
			get {
				return m_holder.mob;
			}
		}
		
		public void Initialize(MobStateHolder holder) {
			m_holder = holder;
		}
		

		public virtual void Move(float delta) {
		}

		
		public virtual void Tap() {
		}

		public virtual void Enter() {
			
		}

		public virtual void Leave() {
			
		}

		/// <summary>
		/// The holder leaves this state and enters the new one. Any code after the call still runs
		/// on this replaced instance.
		/// </summary>
		protected void ChangeState<TState>(Action<TState> initializer = null) where TState : MobState, new() {
			m_holder.ChangeState(initializer);
		}
	}
	
	public class WalkMobState : MobState
	{
		protected float LastAngle;
		protected float ScaleUpTime = 0.3f;
		/// <summary>
		/// Starts above ScaleUpTime, so no pop plays until a subclass resets it to zero.
		/// </summary>
		protected float CurScaleUpTime = 0.5f;
		protected float RotateTime = 0.3f;
		protected float CurRotateTime = 0.3f;
		// これ以降、angleに差がある場合は等速回転するようにする
		protected float CurAngle = float.MaxValue;

		public WalkMobState()
		{

		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("walk");
			}
		}

		public override void Move(float delta) {
			if(mob.message != null && mob.message.showDetail) {
				ChangeState<IdolMobState>();
				return;
			}
			mob.duration += delta;

			base.Move(delta);

			MovePos(delta);
		}

		protected void MovePos(float delta) {
			if(mob.movement == null) {
				return;
			}

			Vector3 pos;
			float angle;
			mob.movement.MovePosition(delta * mob.speed, true, out pos, out angle);
			mob.transform.localPosition = pos;

			// float.MaxValue marks the first move, so the mob snaps to the path angle instead of
			// turning.
			if(CurAngle.Equals(float.MaxValue)) {
				// 新規作成
				LastAngle = angle;
				CurAngle = angle;
				mob.Roate(CurAngle);
			}
			else if(Math.Abs(angle - CurAngle) > 5f) {
				// 角度差があったら補間する
				CurRotateTime = 0f;
				// Turns of more than 5 degrees restart a 0.3 s ease from the previous target to
				// the new angle. Smaller changes are ignored.
				LastAngle = CurAngle;
				CurAngle = angle;
			}


			if(RotateTime > CurRotateTime) {
				CurRotateTime += delta;
				// LerpAngle takes the short way round, so 350 to 10 degrees turns through 0.
				var newAngle = Mathf.LerpAngle(LastAngle, CurAngle, Mathf.Clamp01(CurRotateTime / RotateTime));
				mob.Roate(newAngle);
			}

			if(ScaleUpTime > CurScaleUpTime) {
				CurScaleUpTime += delta;
				// charaScale is a percentage, so 150 gives 1.5 times the curve value.
				mob.charactor.transform.localScale = Vector3.one * (mob.charaScale / 100f) * mob.ScaleUpAnimation.Evaluate(Mathf.Clamp01(CurScaleUpTime / ScaleUpTime));
			}
		}

		public override void Tap() {
			ChangeState<RunMobState>();
		}
	}

	public class RunMobState : WalkMobState
	{
		protected float Duration = 3.0f;

		public RunMobState()
		{

		}

		public override void Enter() {
			if(mob.movement != null) {
				mob.movement.Back();
			}
			// Triple speed lasts until Leave restores the defined speed; Duration then counts down
			// three seconds before returning to walking.
			mob.speed = mob.def.speed * 3;
			Singleton<SoundManager>.I.PlaySE(mob.def.soundFile, -1f, 0f, false);
			CurScaleUpTime = 0;
			if(mob.anime != null) {
				mob.anime.Play("run");
			}
		}

		public override void Leave() {
			mob.speed = mob.def.speed;
		}

		public override void Move(float delta) {
			base.Move(delta);
			Duration -= delta;
			if(Duration <= 0) {
				ChangeState<WalkMobState>();
			}
		}
	}

	public class IdolMobState : MobState
	{
		public IdolMobState()
		{

		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("idle");
			}
		}
		public override void Move(float delta) {
			if(mob.message != null && !mob.message.showDetail) {
				ChangeState<WalkMobState>();
			}
		}
	}

	public class StayMobState : WalkMobState
	{
		public StayMobState()
		{

		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("idle");
			}
		}
		
		public override void Tap() {
		}
	}

	public class ClearMissionMobState : StayMobState
	{
		public ClearMissionMobState()
		{
		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("waveHand");
			}
		}
	}

	public class RequestMissionMobState : StayMobState
	{
		public RequestMissionMobState()
		{
		}

		public override void Enter() {
			if(mob.anime != null) {
				mob.anime.Play("thinking");
			}
		}
	}
}
