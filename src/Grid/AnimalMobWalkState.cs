/*
 * Walking state for animal mobs that checks for a state change each frame in a fixed order: shown
 * detail, HP rise, pending tasks, then zero HP. It moves the mob only if none of these applies.
 */
using UnityEngine;

namespace President.Grid
{
	public class AnimalMobWalkState : WalkMobState
	{
	    int m_lastHP;

		public AnimalMobWalkState()
		{

		}

		public override void Enter() {
			mob.anime.Play("walk");
			m_lastHP = mob.battle != null ? mob.battle.hp : 0;
		}
		
		public override void Move(float delta) {
			if(mob.message != null && mob.message.showDetail) {
				ChangeState<AnimalMobIdolState>();
				return;
			}

			if(mob.battle != null && mob.battle.hp > m_lastHP) {
				ChangeState<AnimalMobHappyState>();
				return;
			}

			// The HP snapshot is refreshed after the rise check, so only an increase since the
			// previous frame leads to the happy state.
			if(mob.battle != null) {
				m_lastHP = mob.battle.hp;
			}

			if(mob.battle != null && mob.battle.tasks.Count > 0) {
				ChangeState<AnimalMobMoveToRestaurant>();
				return;
			}

			if(mob.battle != null && mob.battle.hp <= 0) {
				ChangeState<AnimalMobKnockDownState>();
				return;
			}

			mob.duration += delta;
			
			MovePos(delta);
		}
		
		public override void Tap() {
			if(mob.battle != null) {
				ChangeState<AnimalMobBattleState>();
			}
			else if(mob.message != null) {
				ChangeState<AnimalMobCaptureState>();
			}
		}
	}
}
