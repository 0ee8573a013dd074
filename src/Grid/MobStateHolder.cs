/*
 * MonoBehaviour base that owns a mob's current state. ChangeState leaves the old state, binds a
 * new one to this holder, runs the optional initializer, then calls Enter. Move and Tap forward to
 * the current state and do nothing before the first change.
 */
using UnityEngine;
using System;

namespace President.Grid
{
	public abstract class MobStateHolder : MonoBehaviour
	{
		public abstract Mob mob {
			get;
		}

		MobState m_state;

		protected MobStateHolder()
		{

		}

		public MobState currentState {
			get {
				return m_state;
			}
		}

		public void ChangeState<TState>(Action<TState> initializer = null) where TState : MobState, new() {
			if(m_state != null) {
				m_state.Leave();
			}
			TState state = new TState();
			m_state = state;
			m_state.Initialize(this);
			
			initializer.SafeInvoke(state);
			m_state.Enter();
		}
		
		protected void Move(float delta) {
			if(m_state != null) {
				m_state.Move(delta);
			}
		}
		
		protected void Tap() {
			if(m_state != null) {
				m_state.Tap();
			}
		}
	}
}
