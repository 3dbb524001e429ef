// Stand-in for the Silverlight plug-in host's UI thread: one thread on which the start, the
// WebClient completions, clicks and resizes run one at a time; an exception escaping any of them
// is raised as Application.UnhandledException.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows
{
    public sealed class UIThread : SynchronizationContext
    {
        private static readonly UIThread context = new UIThread();

        private readonly Queue<Action> queue = new Queue<Action>();

        // queued and running actions, and asynchronous operations not yet completed
        private int busy;

        private UIThread()
        {
            Thread thread = new Thread(this.Loop);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action action;
                lock (this.queue)
                {
                    while (this.queue.Count == 0) Monitor.Wait(this.queue);
                    action = this.queue.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Application.OnUnhandledException(exception);
                }
                this.OperationCompleted();
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (this.queue)
            {
                this.busy++;
                this.queue.Enqueue(() => d(state));
                Monitor.PulseAll(this.queue);
            }
        }

        public override void OperationStarted()
        {
            lock (this.queue) this.busy++;
        }

        public override void OperationCompleted()
        {
            lock (this.queue)
            {
                this.busy--;
                Monitor.PulseAll(this.queue);
            }
        }

        // Runs the action on the UI thread and waits until it and all that it started are done.
        public static void Run(Action action)
        {
            context.Post(state => action(), null);
            lock (context.queue)
            {
                while (context.busy > 0) Monitor.Wait(context.queue);
            }
        }

        // The plug-in starts the application with the page's initParams.
        public static void Start(Func<Application> create, IDictionary<string, string> initParams)
        {
            Run(() => create().OnStartup(initParams));
        }
    }
}
