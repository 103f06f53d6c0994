// Stand-in for the outside Org.Mentalis.Utilities.StopWatch that WS4000.dll was built with (not shipped).
// Only the members MyTimer calls: the constructor, Reset() and Peek(), which counts tenths of a millisecond.
using System.Diagnostics;

namespace WS4000.Org.Mentalis.Utilities
{
    internal class StopWatch
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public void Reset()
        {
            watch.Restart();
        }

        public long Peek()
        {
            return watch.Elapsed.Ticks / 1000;
        }
    }
}
