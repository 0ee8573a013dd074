using System;
using UnityEngine;

namespace President
{
	/// <summary>
	/// Short-lived wrapper made by each State() call; it keeps only the owner reference.
	/// </summary>
	public struct StateManager<T> where T : MonoBehaviour
	{
		T m_owner;

		public StateManager(T owner)
		{
			m_owner = owner;
		}

		public STATE Enter<STATE>() where STATE : State<T>
		{
			return Enter<STATE>(null);
		}

		/// <summary>
		/// The next state is made (or, when it is not a [DestroyableState], the one left earlier is
		/// taken again), gets its manager and then the initializer, all before the current state
		/// leaves. The current state leaves first (LeaveImpl), is disabled and, if it is a
		/// [DestroyableState], destroyed; only then does the next state enter (EnterImpl). The next
		/// state is current before its EnterImpl runs, so an Enter from inside EnterImpl leaves it
		/// properly.
		/// </summary>
		public STATE Enter<STATE>(Action<STATE> initializer) where STATE : State<T>
		{
			STATE nextState = null;
			if (!IsDestroyable(typeof(STATE)))
			{
				foreach (var left in m_owner.gameObject.GetComponents<STATE>())
				{
					if (left.GetType() == typeof(STATE) && ReferenceEquals(left.manager, m_owner))
					{
						nextState = left;
						break;
					}
				}
			}
			if (nextState == null)
			{
				nextState = m_owner.gameObject.AddComponent<STATE>();
			}
			nextState.manager = m_owner;
			if (initializer != null)
			{
				initializer(nextState);
			}

			var slot = StateExtensions.GetSlot(m_owner);
			var prevState = slot.current as State<T>;
			slot.current = null;
			if (prevState != null)
			{
				prevState.Leave();
				prevState.enabled = false;
				if (IsDestroyable(prevState.GetType()))
				{
					UnityEngine.Object.Destroy(prevState);
				}
			}

			slot.current = nextState;
			nextState.enabled = true;
			nextState.Enter();
			m_owner.gameObject.SendMessage("OnEnterState", null, SendMessageOptions.DontRequireReceiver);

			return nextState;
		}

		static bool IsDestroyable(Type stateType)
		{
			return stateType.IsDefined(typeof(DestroyableStateAttribute), true);
		}
	}
}
