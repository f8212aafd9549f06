using System.Windows;

namespace BeldeVia.UI
{
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon);
    }

    public interface IErrorMessageBoxService
    {
        void Show(string text, string caption);
    }

    public interface IWarningMessageBoxService
    {
        void Show(string text, string caption);
    }

    public interface IExclamationMessageBoxService
    {
        void Show(string text, string caption);
    }

    /// <summary>
    /// True only when the user answers Yes.
    /// </summary>
    public interface IQuestionMessageBoxService
    {
        bool Show(string text, string caption);
    }

    /// <summary>
    /// True only when the user confirms with OK.
    /// </summary>
    public interface IConfirmationMessageBoxService
    {
        bool Show(string text, string caption);
    }
}
