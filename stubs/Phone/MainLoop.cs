/*
 * Part of the phone stand-in: the phone's main (UI) thread. Work posted to it, by Forms or by
 * async code that resumes on the UI context, runs in order on the thread that pumps it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Norrilin.Stubs.Phone
{
    public class MainLoop : SynchronizationContext
    {
        /// <summary>One loop for the process: Forms and Rx keep the first UI context they see.</summary>
        public static MainLoop Instance { get; } = new MainLoop();

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private Thread _thread;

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
                    action();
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
