/*
 * Shows a waiting dialog on a dedicated STA thread after an optional delay, while Wait returns its
 * handle at once. The thread first waits on the handle's event for the delay, and if the handle is
 * disposed by then no window is shown. Otherwise the thread records its dispatcher in the handle
 * and runs a message loop, which the handle's Dispose shuts down. Every handle not yet disposed
 * stays subscribed to Disposing, so disposing the waiter disposes them all.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using BeldeVia.Training.UI.Spinner.WindowManager;

namespace BeldeVia.Training.UI.Spinner
{
    /// <summary>
    /// Shows a WaitingDialog on its own UI thread, so the spinner keeps turning while the caller's
    /// thread is busy; disposing the handle returned by Wait closes it.
    /// </summary>
    public class BackgroundWaiter : IBackgroundWaiter, IDisposable
    {
        private readonly IWindowManager windowManager;
        private readonly object sync = new object();
        /// <summary>
        /// Holds the Dispose of every handle still live; adding and removing always happen under
        /// sync.
        /// </summary>
        private event Action Disposing;

        public BackgroundWaiter(IWindowManager windowManager)
        {
            this.windowManager = windowManager;
        }

        public IDisposable Wait(string message) => Wait(message, TimeSpan.Zero);

        public IDisposable Wait(string message, TimeSpan timeBeforeAppearing)
        {
            var handle = new WaitHandle();
            lock (sync) Disposing += handle.Dispose;
            // Closed unsubscribes the handle once it is disposed, so Disposing keeps only live
            // handles.
            handle.Closed = () => { lock (sync) Disposing -= handle.Dispose; };
            var thread = new Thread(() =>
            {
                // WaitOne returns true when Dispose set Done within the delay; with TimeSpan.Zero
                // it only checks once.
                if (handle.Done.WaitOne(timeBeforeAppearing))
                    return;
                var dialog = new WaitingDialog { Message = message };
                // Dispose locks the same handle, which orders the two: either Dispose runs first
                // and no dialog shows, or the dispatcher is stored first and Dispose shuts it
                // down.
                lock (handle)
                {
                    if (handle.IsDisposed)
                        return;
                    handle.Dispatcher = Dispatcher.CurrentDispatcher;
                }
                windowManager.ShowCentered(dialog);
                // The message loop runs until BeginInvokeShutdown from Dispose ends it, and the
                // thread then exits.
                Dispatcher.Run();
            });
            // WPF windows need an STA thread, and IsBackground keeps a spinner thread that is
            // still running from holding the process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return handle;
        }

        /// <summary>
        /// Closes every dialog still shown.
        /// </summary>
        public void Dispose()
        {
            Action disposing;
            // Delegates are immutable, so handles removing themselves through Closed during the
            // invocation do not change the copy being invoked.
            lock (sync) disposing = Disposing;
            disposing?.Invoke();
        }

        private sealed class WaitHandle : IDisposable
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Dispatcher Dispatcher;
            public bool IsDisposed;
            public Action Closed;

            public void Dispose()
            {
                lock (this)
                {
                    // A second Dispose returns at once, so Done is set, the dispatcher shut down
                    // and Closed run only once.
                    if (IsDisposed)
                        return;
                    IsDisposed = true;
                    Done.Set();
                    // Shutting the dialog's dispatcher down destroys its window; WaitingDialog refuses Close.
                    Dispatcher?.BeginInvokeShutdown(DispatcherPriority.Normal);
                }
                Closed?.Invoke();
            }
        }
    }
}
