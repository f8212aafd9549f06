using System;
using System.Windows;

namespace BeldeVia.UI
{
    /// <summary>
    /// IDispatcher over the WPF application's dispatcher; without an application the action runs on
    /// the calling thread.
    /// </summary>
    public class ApplicationDispatcher : IDispatcher
    {
        public void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }

        public void InvokeAndBlock(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
