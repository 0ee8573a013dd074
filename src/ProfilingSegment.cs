using System.Diagnostics;

namespace President
{
    /// <summary>
    /// One timed stretch of work (preparing or loading defs, an index bundle...); the
    /// ProfilingMarker adds the time its stopwatch measured to the matching total.
    /// </summary>
    public class ProfilingSegment
    {
        public Stopwatch sw = new Stopwatch();
    }
}
