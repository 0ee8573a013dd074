using System;
using UnityEngine;

namespace President
{
	/// <summary>
	/// One state of an owner's state machine. A state is a component on the owner's GameObject,
	/// so it runs its own Update and coroutines there; it is enabled only while it is the owner's
	/// current state. Enter and Leave catch and log any exception from the Impl methods, so it
	/// never reaches whoever switched states.
	/// </summary>
	public abstract class State<T> : MonoBehaviour
		where T : MonoBehaviour
	{
		private static Logger logger = new Logger("president.state");

		public T manager;

		/// <summary>
		/// True only while this exact instance is the owner's current state.
		/// </summary>
		protected bool isActiveState
		{
			get { return !ReferenceEquals(manager, null) && ReferenceEquals(StateExtensions.GetCurrentState(manager), this); }
		}

		public STATE Enter<STATE>() where STATE : State<T>
		{
			return manager.State().Enter<STATE>();
		}

		public STATE Enter<STATE>(Action<STATE> setup) where STATE : State<T>
		{
			return manager.State().Enter<STATE>(setup);
		}

		public virtual void Enter()
		{
			try
			{
				EnterImpl();
			}
			catch (Exception e)
			{
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("{0}", e);
			}
		}

		public virtual void Leave()
		{
			try
			{
				LeaveImpl();
			}
			catch (Exception e)
			{
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("{0}", e);
			}
		}

		protected virtual void EnterImpl()
		{
		}

		protected virtual void LeaveImpl()
		{
		}

		/// <summary>
		/// Stops this state where it stands: no more Update and none of its coroutines go on. It
		/// stays the current state until the next Enter.
		/// </summary>
		public void Freeze()
		{
			enabled = false;
			StopAllCoroutines();
		}
	}
}
