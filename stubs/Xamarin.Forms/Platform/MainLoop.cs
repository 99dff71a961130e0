// Stand-in for Xamarin.Forms' platform: the one main-thread loop (also the SynchronizationContext), timers, alerts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Text
{
    public static class MainLoop
    {
        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            /// <summary>
            /// Unlike the base SynchronizationContext, which runs the callback on the calling
            /// thread, this hands it to the main thread and blocks until the loop runs it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    MainLoop.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            /// <summary>
            /// The base class does nothing here; counting lets RunUntilIdle wait for async void
            /// methods still in flight.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref pendingOps);
            public override void OperationCompleted() { Interlocked.Decrement(ref pendingOps); signal.Set(); }
            /// <summary>
            /// The base class returns a new context; here every copy is this one.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class Timer { public DateTime Due; public TimeSpan Interval; public Func<bool> Callback; }

        static readonly Context context = new Context();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly AutoResetEvent signal = new AutoResetEvent(false);
        static Thread mainThread;
        static int pendingOps;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> Messages = new List<string>();

        // Makes the calling thread the main thread and installs the loop as its SynchronizationContext; reset drops what is left.
        public static void Attach(bool reset = false)
        {
            if (reset)
            {
                lock (queue) queue.Clear();
                lock (timers) timers.Clear();
                Volatile.Write(ref pendingOps, 0);
                Alert.Reset();
            }
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static bool IsMainThread => Thread.CurrentThread == mainThread;
        public static int PendingOperations => Volatile.Read(ref pendingOps);
        public static SynchronizationContext SynchronizationContext => context;

        public static void Post(Action action)
        {
            lock (queue) queue.Enqueue(action);
            signal.Set();
        }

        internal static void Invoke(Action action) { if (IsMainThread) action(); else Post(action); }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (timers) timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
            signal.Set();
        }

        internal static void Log(string message) { lock (Messages) Messages.Add(message); }

        internal static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { lock (Errors) Errors.Add(e); }
        }

        // Runs what is queued and the timers that are due; true if anything ran.
        public static bool RunPending()
        {
            var caller = SynchronizationContext.Current;
            if (mainThread != Thread.CurrentThread) Attach();
            SynchronizationContext.SetSynchronizationContext(context);
            try { return RunQueued(); }
            finally { SynchronizationContext.SetSynchronizationContext(caller); }
        }

        static bool RunQueued()
        {
            bool any = false;
            while (true)
            {
                Action a;
                lock (queue) { if (queue.Count == 0) break; a = queue.Dequeue(); }
                Run(a);
                any = true;
            }
            List<Timer> due;
            lock (timers) due = timers.Where(t => t.Due <= DateTime.UtcNow).ToList();
            foreach (var t in due)
            {
                any = true;
                bool again = false;
                Run(() => again = t.Callback());
                lock (timers) { if (again) t.Due = DateTime.UtcNow + t.Interval; else timers.Remove(t); }
            }
            return any;
        }

        static bool QueueEmpty { get { lock (queue) return queue.Count == 0; } }

        static TimeSpan NextTimer(TimeSpan max)
        {
            lock (timers)
            {
                if (timers.Count == 0) return max;
                var d = timers.Min(t => t.Due) - DateTime.UtcNow;
                return d < TimeSpan.Zero ? TimeSpan.Zero : d < max ? d : max;
            }
        }

        // Pumps until nothing is queued and no async operation is in flight (or only ones waiting for input), or the timeout.
        public static bool RunUntilIdle(TimeSpan timeout, Func<bool> waitingForInput = null)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (QueueEmpty && (PendingOperations <= 0 || waitingForInput?.Invoke() == true)) return true;
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                signal.WaitOne(NextTimer(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50)));
            }
        }

        // Pumps for the given time: background work comes back, timers fire.
        public static void RunFor(TimeSpan span)
        {
            var end = DateTime.UtcNow + span;
            while (true)
            {
                RunPending();
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return;
                signal.WaitOne(NextTimer(left));
            }
        }
    }

    // An open DisplayAlert, answered by the screen with one of its buttons.
    public sealed class Alert
    {
        static readonly List<Alert> open = new List<Alert>();
        readonly TaskCompletionSource<string> answer = new TaskCompletionSource<string>();
        public string Title { get; private set; }
        public string Message { get; private set; }
        public IReadOnlyList<string> Buttons { get; private set; }
        public string Cancel { get; private set; }

        internal static void Reset() { lock (open) open.Clear(); }
        public static Alert Current { get { lock (open) return open.FirstOrDefault(); } }

        static Task<string> Open(Alert a)
        {
            lock (open) open.Add(a);
            return a.answer.Task;
        }

        internal static Task<string> Show(string title, string message, string accept, string cancel)
            => Open(new Alert { Title = title, Message = message, Cancel = cancel, Buttons = new[] { accept, cancel }.Where(b => b != null).ToList() });

        // Closes the alert with the button whose text (or 1-based number) is given; false if none matches.
        public bool Answer(string text)
        {
            text = (text ?? "").Trim().Trim('"');
            var b = Buttons.FirstOrDefault(x => string.Equals(x.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (b == null && int.TryParse(text, out var n) && n >= 1 && n <= Buttons.Count) b = Buttons[n - 1];
            if (b == null) return false;
            lock (open) open.Remove(this);
            answer.SetResult(b);
            return true;
        }

        public override string ToString() => $"*** {Title}: {Message} " + string.Join(" ", Buttons.Select(b => $"[{b}]"));
    }
}
