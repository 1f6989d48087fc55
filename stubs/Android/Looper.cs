// Stand-in for Android's main looper: one thread that runs the app's code in order, with a
// SynchronizationContext so that awaits come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        static readonly Lazy<Looper> _main = new Lazy<Looper>(() => new Looper());
        public static Looper MainLooper => _main.Value;

        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        int _busy;

        Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        /// <summary>Raised on the main thread each time the queue runs empty.</summary>
        public event Action Idle;

        /// <summary>True while nothing is queued or running.</summary>
        public bool IsIdle => _queue.Count == 0 && Volatile.Read(ref _busy) == 0;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref _busy, 1);
                try { item.Callback(item.State); }
                catch (Exception ex) { lock (Handset.Crashes) Handset.Crashes.Add(ex); }
                finally { Interlocked.Exchange(ref _busy, 0); }
                if (_queue.Count == 0)
                {
                    try { Idle?.Invoke(); }
                    catch (Exception ex) { lock (Handset.Crashes) Handset.Crashes.Add(ex); }
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread) { d(state); return; }
            RunAsync(() => { d(state); return Task.FromResult(0); }).Wait();
        }

        public void Post(Action action) => Post(_ => action(), null);

        /// <summary>Runs <paramref name="work"/> on the main thread and completes with its result.</summary>
        public Task<T> RunAsync<T>(Func<Task<T>> work)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { done.TrySetResult(await work()); }
                catch (Exception ex) { done.TrySetException(ex); }
            });
            return done.Task;
        }

        public Task RunAsync(Action work) => RunAsync(() => { work(); return Task.FromResult(0); });
    }
}
