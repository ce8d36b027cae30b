// Stand-in for the phone's UI thread: one thread running a queue of work, with a
// SynchronizationContext so that awaits in the app come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Phone
{
    public static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread thread;
        static int pending;

        public static bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>How many queued actions have not finished yet.</summary>
        public static int Pending => pending;

        public static void Start()
        {
            if (thread != null)
                return;
            thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new Context());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("!! " + e);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref pending);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>
        /// Posts an animation tick: pending while it waits in the queue, so a settle waits for
        /// running animations, but not while it runs.
        /// </summary>
        public static void PostTick(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(() => { Interlocked.Decrement(ref pending); action(); Interlocked.Increment(ref pending); });
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public static T Run<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Waits until the queue has stayed empty for the given quiet time.</summary>
        public static void Settle(int quietMilliseconds = 400, int maxMilliseconds = 5000)
        {
            var start = Environment.TickCount64;
            var quietSince = Environment.TickCount64;
            while (Environment.TickCount64 - start < maxMilliseconds)
            {
                Thread.Sleep(20);
                if (pending > 0)
                    quietSince = Environment.TickCount64;
                else if (Environment.TickCount64 - quietSince >= quietMilliseconds)
                    return;
            }
        }

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        }
    }
}
