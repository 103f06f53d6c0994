/*
 * Runs a background thread that raises Tick repeatedly, waiting Interval between ticks by polling
 * a stopwatch and sleeping in short steps. The sleep step comes from the configured travel timer
 * sleep interval, read once at construction. StopTimer only clears a flag, so the thread finishes
 * its current wait and then exits without raising Tick. The underlying Thread can be started only
 * once.
 */
using System;
using System.Threading;

namespace WS4000
{
    internal class MyTimer
    {
        private Thread timerThread;
        private Org.Mentalis.Utilities.StopWatch stopwatch;
        private int _interval;
        private bool timerRunning;
        private object _sleepInt;
        public event TickEventHandler Tick;

        public int Interval
        {
            get
            {
                return this._interval;
            }
            set
            {
                this._interval = value;
            }
        }

        public MyTimer()
        {
            timerRunning = false;
            timerThread = new Thread(new ThreadStart(timerTicker));
            _interval = 250;
            stopwatch = new Org.Mentalis.Utilities.StopWatch();
            _sleepInt = Startup.config.travelTimerSleepInterval;
            // With a step below 1, the polling loop barely sleeps, so the thread runs at reduced
            // priority.
            if (Convert.ToInt32(_sleepInt) < 1)
                timerThread.Priority = ThreadPriority.BelowNormal;
        }

        private void timerTicker()
        {
            while (true)
            {
                stopwatch.Reset();
                // The wait ends once the stopwatch reading divided by 10 reaches Interval; with
                // the default 250, it runs until Peek returns 2500.
                while ((double)stopwatch.Peek() / 10.0 < (double)_interval)
                {
                    Thread.Sleep(Convert.ToInt32(_sleepInt));
                }
                // The flag is checked after the wait, so a stop takes effect at the next tick
                // boundary and that pending tick is not raised.
                if (!timerRunning)
                    break;
                // Copying the delegate keeps a handler removed on another thread from making it
                // null between the check and the call. Handlers run on the timer thread.
                TickEventHandler handler = Tick;
                if (handler != null)
                    handler();
            }
        }

        public void StartTimer()
        {
            timerRunning = true;
            timerThread.Start();
        }

        public void StopTimer()
        {
            // A thread that was never started or has already ended needs no stop, and the flag is
            // left unchanged.
            if (!timerThread.IsAlive)
                return;
            timerRunning = false;
        }

        public delegate void TickEventHandler();
    }
}
