using System;

namespace BeldeVia.UI
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Runs at once on the UI thread, otherwise queues the action and returns.
        /// </summary>
        void Invoke(Action action);

        /// <summary>
        /// Runs the action on the UI thread and waits until it has finished.
        /// </summary>
        void InvokeAndBlock(Action action);
    }
}
