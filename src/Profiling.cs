/*
 * Collects coarse load-time profiling. Labelled Mark calls become timed intervals with
 * managed-heap deltas, four running totals are summed from ProfilingSegment stopwatches, and Dump
 * writes both to the Unity log. The static Profiling wrappers forward to the ProfilingMarker
 * singleton. They carry the Conditional attribute, so calls to them are dropped at compile time
 * unless ENABLE_MARK_BASED_PROFILE is defined where they are called. The totals and the entry list
 * live in the singleton until Clear resets them.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace President
{
    public static class Profiling
    {
        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public static void Mark(string label) { }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public static void AddDefPrepare(ProfilingSegment seg) { Singleton<ProfilingMarker>.Instance.AddDefPrepare(seg); }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public static void AddDefLoad(ProfilingSegment seg) { Singleton<ProfilingMarker>.Instance.AddDefLoad(seg); }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public static void AddIndexBundle(ProfilingSegment seg) { Singleton<ProfilingMarker>.Instance.AddIndexBundle(seg); }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public static void AddIndexLoad(ProfilingSegment seg) { Singleton<ProfilingMarker>.Instance.AddIndexLoad(seg); }
    }

    public class ProfilingMarker : Singleton<ProfilingMarker>
    {
        /// <summary>
        /// One interval between two consecutive Mark calls: the labels that opened and closed it,
        /// its length in seconds, and the change in GC.GetTotalMemory over it. The memory change
        /// can be negative if a collection ran in between.
        /// </summary>
        private class Entry
        {
            public string start;
            public string end;
            public float duration;
            public long mem;
        }

        private List<Entry> m_entries = new List<Entry>();

        private float m_timeToDefPrepare;
        private float m_timeToDefLoad;
        private float m_timeToIndexBundle;
        private float m_timeToIndexLoad;

        private Stopwatch sw = new Stopwatch();
        private string m_last;
        private long m_lastMemory;

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public void Mark(string label)
        {
            var mem = GC.GetTotalMemory(false);

            // Each call closes the interval opened by the previous call, so the first call only
            // starts timing. Example: Mark("A") at 1,000 bytes, then Mark("B") 0.5 s later at
            // 1,500 bytes, adds an entry A - B of 0.5 s and 500 bytes.
            if (sw.IsRunning)
            {
                sw.Stop();
                var entry = new Entry
                {
                    start = m_last,
                    end = label,
                    duration = (float)sw.Elapsed.TotalSeconds,
                    mem = mem - m_lastMemory,
                };
                m_entries.Add(entry);

                sw.Reset();
            }
            m_lastMemory = mem;
            m_last = label;
            sw.Start();
        }

        /// <summary>
        /// These four methods are not conditional themselves. Each adds the segment's elapsed sw
        /// time, in seconds, to one running total.
        /// </summary>
        public void AddDefPrepare(ProfilingSegment seg) { m_timeToDefPrepare += (float)seg.sw.Elapsed.TotalSeconds; }
        public void AddDefLoad(ProfilingSegment seg) { m_timeToDefLoad += (float)seg.sw.Elapsed.TotalSeconds; }
        public void AddIndexBundle(ProfilingSegment seg) { m_timeToIndexBundle += (float)seg.sw.Elapsed.TotalSeconds; }
        public void AddIndexLoad(ProfilingSegment seg) { m_timeToIndexLoad += (float)seg.sw.Elapsed.TotalSeconds; }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public void Clear()
        {
            m_timeToDefPrepare = 0;
            m_timeToDefLoad = 0;
            m_timeToIndexBundle = 0;
            m_timeToIndexLoad = 0;

            // The stopwatch and m_lastMemory are left as they are, so a Mark after Clear still
            // closes the running interval, with a null start label.
            m_last = null;
            m_entries.Clear();
        }

        [Conditional("ENABLE_MARK_BASED_PROFILE")]
        public void Dump()
        {
            float sum = 0;
            long sumMem = 0;
            var b = new StringBuilder();
            b.Append("PROFILING INFO\n\n");
            foreach (var i in m_entries)
            {
                sum += i.duration;
                sumMem += i.mem;
                b.Append(string.Format("{0:0.00000} {1} - {2}, {3}\n", i.duration, i.start, i.end, i.mem));
            }
            b.Append(string.Format("sum: {0}, {1}\n", sum, sumMem));
            b.Append("----------------------\n");
            b.Append(string.Format("prepareDef: {0}\n", m_timeToDefPrepare));
            b.Append(string.Format("loadDef: {0}\n", m_timeToDefLoad));
            b.Append(string.Format("indexBundle: {0}\n", m_timeToIndexBundle));
            b.Append(string.Format("indexLoad: {0}\n", m_timeToIndexLoad));

            // Each line of the report becomes its own Debug.Log entry.
            var r = new StringReader(b.ToString());
            string l = string.Empty;
            do
            {
                l = r.ReadLine();
                if (l != null) UnityEngine.Debug.Log(l);
            } while (l != null);
        }
    }
}
