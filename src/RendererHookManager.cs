/*
 * Sorts RendererHooks into segments, one per 800-unit cell of x and y, and spreads their
 * visibility notifications over frames. Segments call ScheduleEmit, and LateUpdate runs the queued
 * actions within a per-frame time allowance that is fed back to a shared SharedDispatchingTime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Type = System.Type;
using Object = UnityEngine.Object;


namespace President
{


    public class RendererHookManager : SingletonBehaviour<RendererHookManager>, ILockable
    {
        private static Logger logger = new Logger("grid");

        private Dictionary<Vector2, RendererHookSegment> m_segments = new Dictionary<Vector2, RendererHookSegment>();

        private Locker m_locker = new Locker();
        Locker ILockable.locker { get { return m_locker; } }

        private Queue<RendererHook> m_schedule = new Queue<RendererHook>();
        private Dictionary<RendererHook, Action> m_actionsDic = new Dictionary<RendererHook, Action>();

        private static SharedDispatchingTime s_dispatchingTime = new SharedDispatchingTime(0.002f);

        public void Add(RendererHook hook)
        {
            // key always contains 0 of Z
            var pos = hook.transform.position;
            // Rounds to the nearest multiple of 800. For example, (1250, 300, 55) gives key (1600,
            // 0), and the Vector3 is narrowed to a Vector2 for the dictionary.
            var key = new Vector3(Round(pos.x), Round(pos.y), 0);

            RendererHookSegment segment;
            if (!m_segments.TryGetValue(key, out segment)) m_segments[key] = segment = RendererHookSegment.Create(this, key);
            segment.Add(hook);
        }

        public void Remove(RendererHook hook)
        {
            // Requires that the hook was added earlier, since hook.segment is null otherwise.
            hook.segment.Remove(hook);
        }

        public void ScheduleEmit(RendererHook hook, Action action)
        {
            // A hook sits in the queue at most once. A later call only replaces its pending
            // action, so only the newest state is delivered.
            if (!m_actionsDic.ContainsKey(hook))
            {
                m_schedule.Enqueue(hook);
            }
            m_actionsDic[hook] = action;
        }

        void LateUpdate()
        {
            // 毎フレームかけていい時間を計算
            try
            {
                var dispatchingTimer = new DispatchingTimer(s_dispatchingTime.GetDuration());
                while (m_schedule.Count > 0 && dispatchingTimer.IsValid)
                {
                    var t = m_schedule.Dequeue();
                    if (m_actionsDic.ContainsKey(t))
                    {
                        var hookAction = m_actionsDic[t];
                        m_actionsDic.Remove(t);
                        hookAction();
                    }
                }

                // Skipped if an action throws. That action was already removed, and the rest stay
                // queued for the next frame.
                s_dispatchingTime.Feedback(dispatchingTimer);
            }
            catch (Exception ex)
            {
                ExceptionDebugger.DetectUnsupportedException(ex);
                UnityEngine.Debug.LogError(ex);
            }
        }

        float Round(float val)
        {
            return Mathf.Round(val / 800f) * 800f;
        }
    }
}
