/*
 * Keeps a static registry of collection managers for debugging. Add gives each manager a
 * sequential index and stores a weak reference to it. Remove rebuilds the list without that
 * manager and without dead entries, and Dump logs each live manager's target, index and count. All
 * three touch the list under lockRoot.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models {
    public class CollectionManager {
        protected int m_index = 0;
        protected CollectionManager() {
        }

        static Logger logger = new Logger("model");

        public static List<WeakReference<CollectionManager>> s_collections = new List<WeakReference<CollectionManager>>();
        static object lockRoot = new object();
        protected static int s_index = 0;
        /// <summary>
        /// Virtual so that a subclass can report its size in Dump; the base reports 0.
        /// </summary>
        public virtual int count {
            get {
                return 0;
            }
        }

        ~CollectionManager() {
        }

        public static void Add(CollectionManager manager) {
            lock (lockRoot) {
                manager.m_index = s_index++;
                s_collections.Add(new WeakReference<CollectionManager>(manager));
            }
        }
        public static void Remove(CollectionManager manager) {
            lock (lockRoot) {
                s_collections = s_collections.Where(x => x.IsAlive && x.Target != manager).ToList();
            }
        }

        public static void Dump(){
            UnityEngine.Debug.Log("dump collection managers");
            lock (lockRoot) {
                foreach (var m in s_collections.Where(x => x.IsAlive)) {
                    UnityEngine.Debug.Log(string.Format("{0}#{1},{2}", m.Target, m.Target.m_index, m.Target.count));
                }
            }
        }
    }
}
