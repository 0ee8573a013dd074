/*
 * Provides lightweight states whose Enter and Leave wrap the overridable EnterImpl and LeaveImpl
 * and report exceptions without rethrowing them. A generic state carries its manager. Transitions
 * go through LightWeightStateManager, a struct that the LState extension makes on each call. It
 * builds the new state, sets its manager, runs an optional initializer and passes the state to the
 * manager's state holder. The current state is read back from the holder with an as cast, so a
 * holder state of another type reads as null.
 */
using System;

namespace President
{
    public class LightWeightState
    {
        private static Logger logger = new Logger("president.state");

        public StateHolder holder;

        /// <summary>
        /// Errors from EnterImpl go to ExceptionDebugger and the log, so the caller of Enter keeps
        /// running.
        /// </summary>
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

        /// <summary>
        /// Same error handling as Enter, applied to LeaveImpl.
        /// </summary>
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
    }
    public abstract class LightWeightState<T> : LightWeightState
        where T : IHasStateHolder
    {
        public T manager;

        /// <summary>
        /// True only while the holder's current state is this exact instance.
        /// </summary>
        protected bool isActiveState { get { return manager.GetCurrentLState() == this; } }

        public void Enter<STATE>() where STATE : LightWeightState<T>, new()
        {
            manager.LState().Enter<STATE>();
        }
        public void Enter<STATE>(Action<STATE> initializer) where STATE : LightWeightState<T>, new()
        {
            manager.LState().Enter<STATE>(initializer);
        }

    }

    /// <summary>
    /// Holds only the manager, so making a new one for each LState call leaves nothing behind
    /// between calls.
    /// </summary>
    public struct LightWeightStateManager<T> where T : IHasStateHolder
    {
        T m_manager;

        public LightWeightStateManager(T manager)
        {
            m_manager = manager;
        }

        public void Leave()
        {
            m_manager.GetStateHolder().Leave();
        }
        public STATE Enter<STATE>() where STATE : LightWeightState<T>, new()
        {
            // Uses an initializer that does nothing.
            return Enter<STATE>(x => { });
        }
        public STATE Enter<STATE>(Action<STATE> initializer) where STATE : LightWeightState<T>, new()
        {
            var nextState = new STATE();
            nextState.manager = m_manager;
            // The initializer runs before holder.Enter receives the state, so any fields it sets
            // are already in place at that point.
            initializer(nextState);
            IStateHolder holder = m_manager.GetStateHolder();
            holder.Enter(nextState);

            return nextState;
        }
    }

    static class LightWeightStateExtensions
    {
        public static LightWeightStateManager<T> LState<T>(this T manager)
            where T : IHasStateHolder
        {
            return new LightWeightStateManager<T>(manager);
        }
        public static LightWeightState<T> GetCurrentLState<T>(this T manager)
            where T : IHasStateHolder
        {
            // Yields null when the holder is empty or its state is not a LightWeightState<T>.
            return manager.GetStateHolder().state as LightWeightState<T>;
        }
    }
}
