/*
 * Part of the phone stand-in: the phone's main (UI) thread. Work posted to it, by Forms or by
 * async code that resumes on the UI context, runs in order on the thread that pumps it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Stubs.Phone
{
    public class MainLoop : SynchronizationContext
    {
        /// <summary>One loop for the process: Forms and Rx keep the first UI context they see.</summary>
        public static MainLoop Instance { get; } = new MainLoop();

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private Thread _thread;
        private int _working;

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Attach()
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Invoke(Action action) => Post(_ => action(), null);

        /// <summary>Runs a piece of the main thread's work (a posted action, a typed command).</summary>
        public void Work(Action action)
        {
            Interlocked.Increment(ref _working);
            try { action(); }
            finally { Interlocked.Decrement(ref _working); }
        }

        /// <summary>Completes once the main thread has finished the work it is doing: a phone's
        /// network answers later than the UI thread sets up the page that asked. On the main
        /// thread itself, that work is done already.</summary>
        public async Task BetweenWork()
        {
            while (!IsMainThread && Volatile.Read(ref _working) > 0)
                await Task.Delay(5).ConfigureAwait(false);
        }

        /// <summary>Runs posted work until the phone has been quiet (no work, no request, no
        /// loading message) for a moment, or the timeout passes.</summary>
        public void RunUntilIdle(Func<bool> busy, int quietMs = 300, int timeoutMs = 30000)
        {
            var start = Environment.TickCount64;
            var quietSince = Environment.TickCount64;
            while (Environment.TickCount64 - start < timeoutMs)
            {
                if (_queue.TryTake(out var action, 20))
                {
                    Work(action);
                    quietSince = Environment.TickCount64;
                }
                else if (busy())
                {
                    quietSince = Environment.TickCount64;
                }
                else if (Environment.TickCount64 - quietSince >= quietMs)
                {
                    return;
                }
            }
        }
    }
}
