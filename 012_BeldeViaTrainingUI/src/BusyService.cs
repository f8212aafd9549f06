using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.Spinner;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Shows the wait cursor from a long operation's start until the UI thread is idle again; when
    /// asked, a waiting dialog appears if the operation lasts longer than the threshold (2 s by
    /// default).
    /// </summary>
    public class BusyService : IBusyService, IDisposable
    {
        public static readonly TimeSpan DefaultSignificantDelay = TimeSpan.FromSeconds(2);

        private IDisposable waiting;

        public void PrepareForLongRunningOperation(bool shouldHandleSignificantDelays = true, TimeSpan? significantDelayThreshold = null)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
                return;
            dispatcher.Invoke(() =>
            {
                if (Mouse.OverrideCursor == Cursors.Wait)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                if (shouldHandleSignificantDelays && ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBackgroundWaiter>())
                    waiting = ServiceLocator.Instance.GetExistingInstance<IBackgroundWaiter>().Wait(string.Empty, significantDelayThreshold ?? DefaultSignificantDelay);
                dispatcher.BeginInvoke(new Action(Done), DispatcherPriority.ApplicationIdle);
            });
        }

        private void Done()
        {
            Mouse.OverrideCursor = null;
            waiting?.Dispose();
            waiting = null;
        }

        public void Dispose()
        {
            waiting?.Dispose();
            waiting = null;
        }
    }
}
