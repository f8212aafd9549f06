/*
 * Extends WPF's ICommand with RaiseCanExecuteChanged, whose invokeWithDispatcher flag defaults to
 * true when callers omit it.
 */
using System.Windows.Input;

namespace BeldeVia.UI
{
    public interface IRelayCommand : ICommand
    {
        void RaiseCanExecuteChanged(bool invokeWithDispatcher = true);
    }
}
