/*
 * Implements a counting lock. Locker counts Lock and Unlock calls and raises OnStateChanged only
 * when it switches between unlocked and locked. LockingContext releases a lock taken elsewhere, at
 * most once. LockerController takes its lock when created and releases it once, on Unlock, Dispose
 * or finalization. Lists of controllers track the locks an owner holds, and
 * LockerControllerBehaviour keeps such a list on a GameObject and releases all of it when the
 * object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace President
{

    public class Locker
    {
        private static Logger logger = new Logger("locker");

        string m_label;
        public event Action OnStateChanged;
        int m_cnt;

        public Locker()
        {
            m_label = "DEFAULT";
            // Starts as an empty delegate so that Invoke needs no null check.
            OnStateChanged = () => { };
        }
        public Locker(Action handler)
        {
            m_label = "DEFAULT";
            OnStateChanged = () => { };
            // The given handler is added after the empty delegate, so it runs on every state
            // change.
            OnStateChanged += handler;
        }

        public int count { get { return m_cnt; } }
        public bool isLocked { get { return m_cnt > 0; } }

        public Locker SetLabel(string label)
        {
            m_label = label;
            return this;
        }

        /// <summary>
        /// Handler exceptions are reported and logged, so a failing listener cannot break Lock or
        /// Unlock.
        /// </summary>
        void Invoke()
        {
            try
            {
                OnStateChanged();
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                logger.Error("{0}", e);
            }
        }

        public Locker Lock()
        {
            // Notifies only on transitions. A count going from 0 to 1 raises the event, going from
            // 1 to 2 or from 2 to 1 does not, and going from 1 to 0 raises it again.
            var wasLocked = isLocked;
            m_cnt++;
            if (wasLocked != isLocked)
            {
                Invoke();
            }
            return this;
        }

        public void Unlock()
        {
            var wasLocked = isLocked;
            m_cnt--;
            // Extra unlocks are held at zero. Since wasLocked was already false, an Unlock at zero
            // raises nothing.
            if (m_cnt < 0)
            {
                m_cnt = 0;
            }
            if (wasLocked != isLocked)
            {
                Invoke();
            }
        }
    }
    public class LockingContext
    {
        private bool m_unlocked;
        private Locker m_locker;

        public LockingContext(Locker locker)
        {
            m_locker = locker;
        }

        /// <summary>
        /// ロックを解除する。明示的に実行できる。
        /// 何度実行しても、一度しかロック解除しない。
        /// </summary>
        public void Unlock()
        {
            if (m_unlocked == false)
            {
                m_locker.Unlock();
                m_unlocked = true;
            }
        }
    }
    static class LockingContextExtensions
    {
        /// <summary>
        /// Unlocks each context in turn; contexts that are already unlocked do nothing, because
        /// each one checks its own flag.
        /// </summary>
        public static void Unlock(this IEnumerable<LockingContext> contexts)
        {
            foreach (var c in contexts)
            {
                c.Unlock();
            }
        }
    }

    public class LockerController : IDisposable
    {
        Locker m_locker;

        /// <summary>
        /// The constructor is private so that instances come from Create. It takes the lock here,
        /// so each controller accounts for exactly one count on the locker.
        /// </summary>
        LockerController(Locker locker)
        {
            m_locker = locker;
            m_locker.Lock();
        }

        public Locker locker { get { return m_locker; } }

        public void Unlock()
        {
            if (m_locker != null)
            {
                m_locker.Unlock();
                // Clearing the reference makes any later Unlock, Dispose or finalizer call do
                // nothing, so the count is released only once.
                m_locker = null;
            }
        }

        /// <summary>
        /// If the controller is dropped without Dispose, the lock is released whenever the garbage
        /// collector finalizes it.
        /// </summary>
        ~LockerController()
        {
            Unlock();
        }

        /// <summary>
        /// Lets a using block release the lock when the block ends.
        /// </summary>
        public void Dispose()
        {
            Unlock();
        }

        public static LockerController Create(Locker locker)
        {
            return new LockerController(locker);
        }
        public static LockerController Create(ILockable locker)
        {
            // Locks the Locker exposed by the lockable's locker property.
            return new LockerController(locker.locker);
        }
    }
    static class LockerControllerExtensions
    {
        /// <summary>
        /// A null lockable is ignored.
        /// </summary>
        public static void Lock(this List<LockerController> list, ILockable locker)
        {
            if (locker != null)
            {
                list.Lock(locker.locker);
            }
        }
        /// <summary>
        /// Each call adds a new controller, so locking the same locker twice holds two counts, and
        /// releasing both needs two Unlock calls.
        /// </summary>
        public static void Lock(this List<LockerController> list, Locker locker)
        {
            if (locker != null)
            {
                list.Add(LockerController.Create(locker));
            }
        }
        public static void Unlock(this List<LockerController> list, ILockable locker)
        {
            if (locker != null)
            {
                list.Unlock(locker.locker);
            }
        }
        public static void Unlock(this List<LockerController> list, Locker locker)
        {
            if (locker != null)
            {
                // Finds the first controller for this locker, so one call releases only one count.
                // A locker that is not in the list is ignored.
                var ctrl = list.Find(x => x.locker == locker);
                if (ctrl == null)
                {
                    return;
                }
                ctrl.Unlock();
                list.Remove(ctrl);
            }
        }
        public static void UnlockAll(this List<LockerController> list)
        {
            list.Clear(x =>
            {
                x.Unlock();
            });
        }
    }
    public class LockerControllerBehaviour : MonoBehaviour
    {
        List<LockerController> m_lockerControllers = new List<LockerController>();

        public List<LockerController> lockerControllers { get { return m_lockerControllers; } }

        public void Lock(ILockable locker)
        {
            m_lockerControllers.Lock(locker);
        }
        public void Lock(Locker locker)
        {
            m_lockerControllers.Lock(locker);
        }
        public void Unlock(ILockable locker)
        {
            m_lockerControllers.Unlock(locker);
        }
        public void Unlock(Locker locker)
        {
            m_lockerControllers.Unlock(locker);
        }

        void OnDestroy()
        {
            // Releasing here stops a destroyed object's locks from staying held after it is gone.
            m_lockerControllers.UnlockAll();
            m_lockerControllers.Clear();
        }
    }
    static class LockerControllerBehaviourExtensions
    {
        /// <summary>
        /// Returns the GameObject's existing LockerControllerBehaviour or adds one, so every caller
        /// on the same GameObject shares one list.
        /// </summary>
        public static LockerControllerBehaviour LockerController(this MonoBehaviour behaviour)
        {
            var ctrl = behaviour.GetComponent<LockerControllerBehaviour>();
            if (ctrl == null)
            {
                ctrl = behaviour.gameObject.AddComponent<LockerControllerBehaviour>();
            }
            return ctrl;
        }
    }
}
