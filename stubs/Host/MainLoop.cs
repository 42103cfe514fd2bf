// Stand-in of the phone (the console host that runs the app headless): the app's main thread. One dedicated
// thread runs posted work and timers in order, as its SynchronizationContext, and reports when it has been
// quiet for a while (nothing run for QuietTime and the busy check false): the app has settled.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalriRa.Host
{
    public sealed class MainLoop : SynchronizationContext
    {
        static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(200);

        readonly object gate = new object();
        readonly Queue<(Action Work, bool Counts)> queue = new Queue<(Action, bool)>();
        readonly List<(DateTime Due, Action Work)> timers = new List<(DateTime, Action)>();
        readonly Thread thread;
        DateTime lastActivity = DateTime.UtcNow;
        bool quietReported;
        bool settled;
        bool stopping;
        long generation;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>True while something outside the loop is still working (a request in flight, an animation).</summary>
        public Func<bool> IsBusy { get; set; }

        /// <summary>Runs on the main thread after each turn (the renderer's duties).</summary>
        public Action AfterTurn { get; set; }

        /// <summary>Runs on the main thread when the app has settled.</summary>
        public Action Quiet { get; set; }

        /// <summary>An exception the app's code let through (an async void method, a handler).</summary>
        public Action<Exception> Error { get; set; }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>Counts the settles so far.</summary>
        public long Generation
        {
            get { lock (gate) return generation; }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action work) => Post(work, true);

        // Work that does not count (reading the screen) neither unsettles the app nor runs the renderer's duties.
        void Post(Action work, bool counts)
        {
            lock (gate)
            {
                if (stopping)
                    return;
                queue.Enqueue((work, counts));
                if (counts)
                    settled = false;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Device.StartTimer: the callback runs on the main thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add((DateTime.UtcNow + interval, () =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs func on the main thread and waits for it; its exception comes back to the caller. Unless it
        /// counts, it is taken as only looking (the app stays settled).</summary>
        public T Invoke<T>(Func<T> func, bool counts = true)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (gate)
            {
                if (stopping)
                    throw new ObjectDisposedException(nameof(MainLoop));
            }
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, counts);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() =>
        {
            action();
            return true;
        });

        /// <summary>Waits until the app has settled; false when it has not within the time.</summary>
        public bool WaitSettled(int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (!settled && !stopping)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left);
                }
                return true;
            }
        }

        /// <summary>Waits for a settle after the given one; false when none came within the time.</summary>
        public bool WaitNextSettle(long after, int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (generation <= after && !stopping)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left);
                }
                return generation > after;
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                stopping = true;
                Monitor.PulseAll(gate);
            }
            if (!IsMainThread)
                thread.Join(5000);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                var counts = true;
                lock (gate)
                {
                    while (work == null)
                    {
                        if (stopping)
                            return;
                        var now = DateTime.UtcNow;
                        if (queue.Count > 0)
                        {
                            (work, counts) = queue.Dequeue();
                            break;
                        }
                        var next = -1;
                        for (var i = 0; i < timers.Count; i++)
                        {
                            if (timers[i].Due <= now && (next < 0 || timers[i].Due < timers[next].Due))
                                next = i;
                        }
                        if (next >= 0)
                        {
                            work = timers[next].Work;
                            timers.RemoveAt(next);
                            break;
                        }
                        if (!quietReported && now - lastActivity >= QuietTime && !Busy())
                        {
                            quietReported = true;
                            counts = false;
                            work = ReportQuiet;
                            break;
                        }
                        Monitor.Wait(gate, 20);
                    }
                    if (counts)
                    {
                        quietReported = false;
                        settled = false;
                    }
                }
                Guard(work);
                if (!counts)
                    continue;
                Guard(AfterTurn);
                lock (gate)
                    lastActivity = DateTime.UtcNow;
            }
        }

        bool Busy()
        {
            try
            {
                return IsBusy?.Invoke() ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        void ReportQuiet()
        {
            Quiet?.Invoke();
            lock (gate)
            {
                if (queue.Count > 0 || !quietReported)
                    return;
                settled = true;
                generation++;
                Monitor.PulseAll(gate);
            }
        }

        void Guard(Action work)
        {
            if (work == null)
                return;
            try
            {
                work();
            }
            catch (Exception e)
            {
                if (Error != null)
                    Error(e);
                else
                    Console.Error.WriteLine(e);
            }
        }
    }
}
