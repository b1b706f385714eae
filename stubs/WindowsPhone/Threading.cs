// Stands in for the phone's runtime: its one UI thread. The dispatcher is that thread's
// SynchronizationContext, so WebClient completions come back on it, and it runs DispatcherTimer ticks.
// Nothing runs by itself: the host and the tests pump it with Run.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        // Asynchronous operations started on this thread that have not completed, such as web requests.
        int pendingOperations;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
                queue.Enqueue(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref pendingOperations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pendingOperations);
        }

        /// <summary>
        /// Runs the posted work and the due ticks on this thread, and goes on while a web request is
        /// pending or work is posted, for timeout at the most.
        /// </summary>
        public void Run(TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (true)
            {
                foreach (DispatcherTimer timer in timers.ToArray())
                {
                    if (timer.due <= DateTime.Now)
                    {
                        timer.due = DateTime.Now + timer.Interval;
                        Invoke(timer.RaiseTick);
                    }
                }
                Action work = null;
                lock (queue)
                    if (queue.Count > 0)
                        work = queue.Dequeue();
                if (work != null)
                {
                    Invoke(work);
                    continue;
                }
                if (pendingOperations == 0 || DateTime.Now >= end)
                {
                    lock (queue)
                        if (queue.Count == 0)
                            return;
                }
                else
                    Thread.Sleep(10);
            }
        }

        // An exception that the app lets through raises Application.UnhandledException; unhandled, it
        // ends the run, as it ends the app on the phone.
        static void Invoke(Action work)
        {
            try
            {
                work();
            }
            catch (Exception exception)
            {
                if (!Application.Current.RaiseUnhandledException(exception))
                    throw;
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        /// <summary>
        /// Ticks once per Interval from now on, on the dispatcher of this thread.
        /// </summary>
        public void Start()
        {
            due = DateTime.Now + Interval;
            ((DispatcherSynchronizationContext)SynchronizationContext.Current).timers.Add(this);
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
