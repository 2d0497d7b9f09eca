// Stand-in for Android.OS.Looper and Handler (Mono.Android, not served here): the phone's main thread, a message
// queue run by one thread, with a SynchronizationContext so that async/await continuations come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        [ThreadStatic] private static Looper t_looper;

        private readonly object _gate = new object();
        private readonly Queue<Action> _ready = new Queue<Action>();
        private readonly List<(long Due, long Seq, Action Action)> _delayed = new List<(long, long, Action)>();
        private readonly List<Exception> _crashes = new List<Exception>();
        private long _seq;
        private bool _busy = true;
        private bool _quit;

        private Looper(string name)
        {
            SynchronizationContext = new LooperSynchronizationContext(this);
            Thread = new Thread(Loop) { Name = name, IsBackground = true };
        }

        /// <summary>The application's main looper (the one the Phone started last).</summary>
        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; }

        public SynchronizationContext SynchronizationContext { get; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>The looper of the calling thread, or null.</summary>
        public static Looper MyLooper() => t_looper;

        /// <summary>Starts a fresh main thread with its own queue; the previous main looper, if any, quits.</summary>
        public static Looper StartMainLooper()
        {
            var looper = new Looper("main");
            var previous = MainLooper;
            MainLooper = looper;
            // Android has no such call. Its main looper is prepared once, and preparing it again
            // throws. Here, a new looper replaces the previous one and the previous one quits.
            previous?.Quit();
            looper.Thread.Start();
            return looper;
        }

        public void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public void PostDelayed(Action action, TimeSpan delay)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            lock (_gate)
            {
                if (_quit)
                {
                    return;
                }
                if (delay <= TimeSpan.Zero)
                {
                    _ready.Enqueue(action);
                }
                else
                {
                    var entry = (Environment.TickCount64 + (long)Math.Ceiling(delay.TotalMilliseconds), ++_seq, action);
                    int i = _delayed.FindIndex(d => d.Due > entry.Item1);
                    _delayed.Insert(i < 0 ? _delayed.Count : i, entry);
                }
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs the function on this looper's thread and waits for it; its exception is rethrown here.</summary>
        public T Send<T>(Func<T> func, TimeSpan? timeout = null)
        {
            if (IsCurrentThread)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                if (!done.Wait(timeout ?? TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The main thread is not responding (ANR).");
                }
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public void Send(Action action, TimeSpan? timeout = null) => Send<object>(() => { action(); return null; }, timeout);

        /// <summary>Waits until nothing is queued that is due now and nothing runs; false if the timeout passed first.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            long end = Environment.TickCount64 + (long)timeout.TotalMilliseconds;
            lock (_gate)
            {
                while (!_quit && (_busy || _ready.Count > 0 || (_delayed.Count > 0 && _delayed[0].Due <= Environment.TickCount64)))
                {
                    long left = end - Environment.TickCount64;
                    if (left <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(_gate, (int)Math.Min(left, 50));
                }
                return true;
            }
        }

        /// <summary>Exceptions that escaped a message (the app would have crashed), taken out of the list.</summary>
        public IReadOnlyList<Exception> TakeCrashes()
        {
            lock (_gate)
            {
                var crashes = _crashes.ToArray();
                _crashes.Clear();
                return crashes;
            }
        }

        /// <summary>Stops the loop; what is still queued is dropped.</summary>
        public void Quit()
        {
            lock (_gate)
            {
                _quit = true;
                _ready.Clear();
                _delayed.Clear();
                Monitor.PulseAll(_gate);
            }
        }

        private void Loop()
        {
            t_looper = this;
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            while (true)
            {
                Action next;
                lock (_gate)
                {
                    while (true)
                    {
                        if (_quit)
                        {
                            return;
                        }
                        long now = Environment.TickCount64;
                        while (_delayed.Count > 0 && _delayed[0].Due <= now)
                        {
                            _ready.Enqueue(_delayed[0].Action);
                            _delayed.RemoveAt(0);
                        }
                        if (_ready.Count > 0)
                        {
                            next = _ready.Dequeue();
                            _busy = true;
                            break;
                        }
                        _busy = false;
                        Monitor.PulseAll(_gate);
                        Monitor.Wait(_gate, _delayed.Count > 0 ? (int)Math.Max(1, _delayed[0].Due - now) : Timeout.Infinite);
                    }
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // An exception that escapes a message is logged and kept for TakeCrashes, and
                    // the loop keeps running. On Android, the same exception would end the
                    // process.
                    Console.Error.WriteLine($"E/AndroidRuntime: FATAL EXCEPTION: {Thread.Name}{Environment.NewLine}{e}");
                    lock (_gate)
                    {
                        _crashes.Add(e);
                    }
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _looper.Send(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler
    {
        public Handler(Looper looper)
        {
            Looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            // Always returns true, even after Quit, when the looper silently drops the message.
            // Android's Handler.post returns false once its queue is quitting.
            Looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }
}
