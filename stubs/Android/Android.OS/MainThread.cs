// Stand-in for the Android framework: the app's main (UI) thread, its message queue and synchronization context.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// The main thread of the app's process: one dedicated thread that runs posted messages in order,
    /// with a synchronization context installed on it so that await in an activity continues there,
    /// as on Android. Worker threads and Task.Run stay on the thread pool.
    /// </summary>
    internal static class MainThread
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static Thread thread;
        private static int pending;

        /// <summary>Exceptions that escaped a message (on Android they would end the process), oldest first.</summary>
        internal static readonly List<Exception> Crashes = new List<Exception>();

        internal static bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>True when no message is waiting or running.</summary>
        internal static bool Idle => Volatile.Read(ref pending) == 0;

        /// <summary>Starts the main thread once.</summary>
        internal static void Start()
        {
            if (thread != null)
            {
                return;
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>Queues the action for the main thread.</summary>
        internal static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            Queue.Add(action);
        }

        /// <summary>Queues the action for the main thread after the delay.</summary>
        internal static void PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                Post(action);
                return;
            }
            Timer timer = null;
            timer = new Timer(state =>
            {
                timer.Dispose();
                Post(action);
            });
            timer.Change(delayMillis, Timeout.Infinite);
        }

        /// <summary>Runs the function on the main thread and waits for it; its exception is thrown to the caller.</summary>
        internal static T Run<T>(Func<T> function)
        {
            if (IsCurrent)
            {
                return function();
            }
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        internal static void Run(Action action)
        {
            Run<object>(() =>
            {
                action();
                return null;
            });
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext());
            foreach (Action action in Queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    lock (Crashes)
                    {
                        Crashes.Add(e);
                    }
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        /// <summary>Sends continuations to the main thread's queue.</summary>
        private sealed class MainSynchronizationContext : SynchronizationContext
        {
            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                MainThread.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Run(() => d(state));
            }
        }
    }
}
