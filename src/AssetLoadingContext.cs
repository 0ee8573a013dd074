/*
 * Tracks one pending load: the observers waiting on it, each with a label and an optional timeout,
 * and the progress reported through IProgressable. AssetLoader adds observers with AddObserver and
 * calls Finish once the holder is ready, or with null on failure. Finish takes one holder
 * reference per observer, releases the reference the holder was created with, and then calls every
 * callback.
 */
namespace President
{
    using System;
    using System.Collections.Generic;

    public class AssetLoadingContext : IProgressable
    {
        private class Observation
        {
            public float startAt;
            public Action<AssetHolder> callback;
            public int timeout;
            public string label;

            public Observation(Action<AssetHolder> callback, int timeout, string label)
            {
                startAt = UnityEngine.Time.time;
                this.callback = callback;
                this.timeout = timeout;
                this.label = label;
            }
        }

        static Logger logger = new Logger("assets");

        /// <summary>
        /// Returned for requests served from the loaded table; it has no location or label.
        /// </summary>
        public static readonly AssetLoadingContext nullContext = new AssetLoadingContext();

        private float m_progress = 0;

        float IProgressable.value
        {
            get { return m_progress; }
        }

        /// <summary>
        /// Number of observers still waiting; Finish uses it to index m_labels, which holds one
        /// label per observer.
        /// </summary>
        private int m_reserveCount = 0;

        private List<string> m_labels
            = new List<string>();

        private LinkedList<Observation> m_observers
            = new LinkedList<Observation>();

        public AssetLoadingContext()
        {
        }

        public AssetLoadingContext(AssetLocation location, string label)
        {
            this.location = location;
            this.label = label;
        }

        /// <summary>
        /// The download fills the first 75% of progress: 0.5 becomes 0.375, and Finish sets it to
        /// 1.
        /// </summary>
        public float downloadProgress
        {
            set { m_progress = 0.75f * value; }
        }

        public bool isStarted { get; set; }

        public UnityEngine.AssetBundle temporaryBundle
        {
            get;
            set;
        }

        public string label
        {
            get;
            private set;
        }

        public AssetLocation location
        {
            get;
            private set;
        }

        public void AddObserver(Action<AssetHolder> callback, int timeout, string label)
        {
            m_labels.Add(label);
            m_reserveCount += 1;
            m_observers.AddLast(new Observation(callback, timeout, label));
        }

        public void ProcessTimeouts()
        {
            if (m_observers.Count == 0)
                return;

            // The next node is saved before any removal and the count is fixed up front, so
            // removing nodes does not break the walk.
            var iter = m_observers.First;

            int count = m_observers.Count;
            for (var index = 0; index < count; index++)
            {
                var peek = iter;
                iter = peek.Next;

                var ob = peek.Value;
                // A timeout of 0 or less never expires, and elapsed time is measured in seconds
                // since AddObserver. An expired observer gets AssetHolder.NULL and takes no
                // reference.
                if (UnityEngine.Time.time - ob.startAt > ob.timeout && ob.timeout > 0)
                {
                    m_observers.Remove(peek);
                    m_labels.Remove(ob.label);
                    m_reserveCount -= 1;

                    ob.callback(AssetHolder.NULL);
                }
            }
        }

        public void Finish(AssetHolder holder)
        {
            m_progress = 1f;

            if (holder != null)
            {
                // Example: a new holder at count 1 with two observers goes to 3, and the Release
                // below brings it to 2, one reference per observer.
                for (var i = 0; i < m_reserveCount; ++i)
                {
                    holder.Acquire(m_labels[i]);
                }

                holder.Release(label);
                InvokeFinish(holder);
            }
            else {
                // Observers still get a callback on failure, carrying the shared empty holder.
                InvokeFinish(AssetHolder.NULL);
            }
        }

        private void InvokeFinish(AssetHolder holder)
        {
            foreach (var observation in m_observers)
            {
                // Each callback is isolated, so an observer that throws does not stop the rest.
                try {
                    observation.callback(holder);
                }
                catch (Exception ex) {
                    ExceptionDebugger.DetectUnsupportedException(ex);
                }
            }

            // Cleared so a later Finish or timeout pass finds no observers.
            m_observers.Clear();
        }
    }
}
