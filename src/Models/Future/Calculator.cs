/*
 * Runs a set of Takable forwardables in time order. Take(to) picks the enabled forwardable with
 * the earliest nextEventAt, runs it, then purges all of them. It repeats until the next event is
 * after to or maxLoop steps have run. Disabled types are excluded from selection. The constructor
 * makes this calculator each forwardable's parent. isOffline reflects the offline lock, and while
 * locker is locked Take does nothing.
 */
namespace President.Models.Future
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class Calculator : ILockable
	{
		private static Logger logger = new Logger("president.models.future.calculator");

		/// <summary>
		/// DateTime.MaxValue when no enabled forwardable remains, which ends the Take loop.
		/// </summary>
		public DateTime nextEventAt {
			get {
				var takable = this.ChooseMin();
				return takable != null ? takable.nextEventAt : DateTime.MaxValue;
			}
		}

		LinkedList<Takable> m_forwardables = new LinkedList<Takable>();
		public IEnumerable<Takable> forwardables {
			get {
				return this.m_forwardables;
			}
		}
		HashSet<Type> m_disables = new HashSet<Type>();

		public Locker m_offlineLock = new Locker();
		public Locker offlineLock {
			get {
				return this.m_offlineLock;
			}
		}

		public bool isOffline {
			get {
				return this.m_offlineLock.isLocked;
			}
		}

		public Calculator() {
			this.m_forwardables = new LinkedList<Takable>();
		}

		public Calculator(IEnumerable<Takable> forwardables) {
            m_forwardables = new LinkedList<Takable>(forwardables);
			foreach (var x in m_forwardables) {
				x.parent = this;
			}
		}

		protected virtual void OnTake() {
		}

		public T Get<T>() where T : Takable {
			return m_forwardables.FirstOrDefault(x => x is T) as T;
		}

		public void Disable(Type t) {
			this.m_disables.Add(t);
            this.Purge();
		}

		public void Enable(Type t) {
			this.m_disables.Remove(t);
            this.Purge();
		}

		public void Take(DateTime to, int maxLoop = 0) {
            if (this.locker.isLocked) return;
            var i = 0;
			// maxLoop 0 means no limit; maxLoop 3 allows exactly three steps because i is
			// post-incremented.
			while (this.nextEventAt <= to && (maxLoop == 0 || maxLoop > i++)) {
				if (this.ChooseMin() == null) break;
				this.Take();
                this.Purge();
			}
		}

        public void Purge() {
            foreach (var f in m_forwardables) {
                f.Purge();
            }
        }

		void Take() {
			this.OnTake();
			var f = this.ChooseMin();
		    f.Take();
		}

		Takable ChooseMin() {
			var t = DateTime.MaxValue;
			Takable f = null;
			foreach (var x in m_forwardables.Where(x => !this.m_disables.Contains(x.GetType()))) {
				var t2 = x.nextEventAt;
				// Strict less-than keeps the earlier forwardable in list order when times tie.
				if (t2 < t) {
					f = x;
					t = t2;
				}
			}
			return f;
		}

        Locker m_locker = new Locker();

		public Locker locker {
			get {
                return this.m_locker;
			}
		}
    }
}
