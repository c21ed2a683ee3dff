// Stand-in of the Android host: the UI thread's message queue. One thread (the one that starts the app) is
// the UI thread; messages run on it in order of due time on a virtual clock that the device advances. Work the
// app starts with Task.Run runs for real on pool threads and posts back through the queue (Handler, RunOnUiThread,
// or the UI thread's SynchronizationContext for awaits and TaskScheduler.FromCurrentSynchronizationContext()).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.App
{
    public static partial class Device
    {
        private sealed class Message
        {
            public long Due;
            public long Sequence;
            public Action Action;
        }

        private static readonly List<Message> queue = new List<Message>();
        private static long sequence;
        private static long now;
        private static Thread uiThread;

        /// <summary>The UI thread: the thread that started the app on the device.</summary>
        public static Thread UiThread { get { return uiThread; } }

        public static bool IsUiThread { get { return uiThread == null || Thread.CurrentThread == uiThread; } }

        /// <summary>The virtual clock in milliseconds since the device started.</summary>
        public static long Now { get { return Interlocked.Read(ref now); } }

        /// <summary>Makes the calling thread the UI thread, with a synchronization context that posts to the queue.</summary>
        public static void BecomeUiThread()
        {
            uiThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
        }

        /// <summary>Queues an action to run on the UI thread after the delay (virtual milliseconds). Any thread may post.</summary>
        public static void Post(Action action, long delayMs)
        {
            lock (queue)
            {
                queue.Add(new Message { Due = Now + Math.Max(0, delayMs), Sequence = sequence++, Action = action });
            }
        }

        /// <summary>Runs, on the UI thread, the action at once when called there, else posts it.</summary>
        public static void RunOnUiThread(Action action)
        {
            if (IsUiThread)
            {
                action();
            }
            else
            {
                Post(action, 0);
            }
        }

        private static Message TakeDue(long until)
        {
            lock (queue)
            {
                Message first = null;
                foreach (Message message in queue)
                {
                    if (message.Due <= until && (first == null || message.Due < first.Due || (message.Due == first.Due && message.Sequence < first.Sequence)))
                    {
                        first = message;
                    }
                }
                if (first != null)
                {
                    queue.Remove(first);
                }
                return first;
            }
        }

        /// <summary>Runs every message that is due now (including those the messages post for now). Returns how many ran.</summary>
        public static int RunPending()
        {
            int count = 0;
            Message message;
            while ((message = TakeDue(Now)) != null)
            {
                Run(message.Action);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Advances the virtual clock by ms, running the messages that come due in order of their time. Real time passes
        /// too (up to MaxRealWaitMs), so that work running for real in the background (instruments, timers) goes on.
        /// </summary>
        public static void Advance(long ms)
        {
            DateTime realEnd = DateTime.UtcNow.AddMilliseconds(Math.Min(Math.Max(0, ms), MaxRealWaitMs));
            long target = Now + Math.Max(0, ms);
            Message message;
            while ((message = TakeDue(target)) != null)
            {
                if (message.Due > Now)
                {
                    Interlocked.Exchange(ref now, message.Due);
                }
                Run(message.Action);
                Settle();
            }
            Interlocked.Exchange(ref now, target);
            while (DateTime.UtcNow < realEnd)
            {
                if (RunPending() == 0)
                {
                    Thread.Sleep(10);
                }
            }
            Settle();
        }

        /// <summary>The most real time, in milliseconds, that advancing the clock lets pass.</summary>
        public static long MaxRealWaitMs { get; set; } = 2000;

        /// <summary>
        /// Lets the app's background work finish: runs due messages until the queue has been quiet and no pool work
        /// was pending for a while (at most a few seconds of real time).
        /// </summary>
        public static void Settle()
        {
            DateTime limit = DateTime.UtcNow.AddSeconds(SettleSeconds);
            int quiet = 0;
            while (quiet < 8 && DateTime.UtcNow < limit)
            {
                int ran = RunPending();
                bool busy = ran > 0 || ThreadPool.PendingWorkItemCount > 0 || BusyPoolThreads() > 0;
                quiet = busy ? 0 : quiet + 1;
                if (quiet < 8)
                {
                    Thread.Sleep(ran > 0 ? 0 : 15);
                }
            }
            RunPending();
        }

        /// <summary>
        /// The pool threads running work now. Background work in progress keeps the app busy; short periodic timer
        /// callbacks (the app's one-second timers, which run whenever an instrument is connected) mostly do not.
        /// </summary>
        private static int BusyPoolThreads()
        {
            ThreadPool.GetMaxThreads(out int maxWorkers, out int maxIo);
            ThreadPool.GetAvailableThreads(out int availableWorkers, out int availableIo);
            return maxWorkers - availableWorkers;
        }

        /// <summary>How long Settle waits at most for background work, in seconds of real time.</summary>
        public static double SettleSeconds { get; set; } = 5;

        /// <summary>The number of queued messages not yet run.</summary>
        public static int PendingMessages
        {
            get
            {
                lock (queue)
                {
                    return queue.Count;
                }
            }
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Device.Post(() => d(state), 0);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Device.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, 0);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
