// Stand-in for the .NET MAUI main-thread dispatcher: a SynchronizationContext on which the pages' handlers and
// their continuations run, pumped by whoever plays the phone until the app is idle or waits for an answer.
namespace StandIn
{
    public sealed class Dispatcher : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback Callback, object? State)> _queue = [];
        readonly AsyncLocal<Dispatcher?> _origin;
        readonly Thread _thread = Thread.CurrentThread;
        int _handlers;
        int _backgroundThreads;

        Dispatcher()
        {
            // Work that the app starts (Task.Run, database calls) carries this value; counting the threads that
            // run with it tells when all of it has ended.
            _origin = new AsyncLocal<Dispatcher?>(change =>
            {
                if (change.ThreadContextChanged && Thread.CurrentThread != _thread)
                    Interlocked.Add(ref _backgroundThreads, change.CurrentValue == this ? 1 : change.PreviousValue == this ? -1 : 0);
            });
        }

        /// <summary>The dispatcher of the app's main thread.</summary>
        public static Dispatcher? Main { get; private set; }

        /// <summary>True on the thread that this dispatcher runs.</summary>
        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Makes a new dispatcher the current thread's, the app's main thread.</summary>
        public static Dispatcher Install()
        {
            var dispatcher = new Dispatcher();
            SetSynchronizationContext(dispatcher);
            Alert.Close();
            Microsoft.Maui.Controls.VisualElement.FocusedElement = null;
            Phone.TakeRequests();
            dispatcher._origin.Value = dispatcher;
            return Main = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object? state)
        {
            lock (_queue)
            {
                _queue.Enqueue((d, state));
                Monitor.PulseAll(_queue);
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref _handlers);

        public override void OperationCompleted() => Interlocked.Decrement(ref _handlers);

        /// <summary>Runs posted work until nothing is left to run, or only an open alert's answer is awaited.</summary>
        public void RunUntilIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            var quiet = 0;
            while (true)
            {
                (SendOrPostCallback Callback, object? State) next;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        var background = Volatile.Read(ref _backgroundThreads) > 0 || ThreadPool.PendingWorkItemCount > 0;
                        var handlers = Volatile.Read(ref _handlers) - (Alert.Open == null ? 0 : 1);
                        // A thread pool thread leaves the app's work and picks up the next piece in a moment in which
                        // neither is seen: idle is what stays idle for a few looks in a row.
                        quiet = handlers <= 0 && !background ? quiet + 1 : 0;
                        if (quiet == 5)
                            return;
                        if (DateTime.UtcNow > deadline)
                            throw new TimeoutException("The app did not become idle");
                        Monitor.Wait(_queue, quiet > 0 ? 2 : 5);
                        continue;
                    }
                    next = _queue.Dequeue();
                    quiet = 0;
                }
                next.Callback(next.State);
            }
        }
    }
}
