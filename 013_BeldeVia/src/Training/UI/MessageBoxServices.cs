/*
 * Thin dialog services that pass text and caption to WindowService.ShowMessageBox, each with its
 * own fixed buttons and icon. The bool-returning services reduce the pressed button to true or
 * false. MessageBoxService is the only one that lets the caller choose buttons and icon, and it
 * returns the raw result.
 */
using System.Windows;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
  public class WarningMessageBoxService : IWarningMessageBoxService
  {
    public void Show(string text, string caption)
    {
      WindowService.ShowMessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }
  }

  public class ErrorMessageBoxService : IErrorMessageBoxService
  {
    public void Show(string text, string caption)
    {
      WindowService.ShowMessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
    }
  }

  public class QuestionMessageBoxService : IQuestionMessageBoxService
  {
    public bool Show(string text, string caption)
    {
      // True only when Yes is pressed; any other result gives false.
      return WindowService.ShowMessageBox(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
    }
  }

  public class ConfirmationMessageBoxService : IConfirmationMessageBoxService
  {
    public bool Show(string text, string caption)
    {
      // OK maps to true, and Cancel or any other result maps to false.
      return WindowService.ShowMessageBox(text, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK;
    }
  }

  public class ExclamationMessageBoxService : IExclamationMessageBoxService
  {
    public void Show(string text, string caption)
    {
      WindowService.ShowMessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }
  }

  public class MessageBoxService : IMessageBoxService
  {
    /// <summary>
    /// Returns the raw result, so the caller decides what each button means.
    /// </summary>
    public MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
    {
      return WindowService.ShowMessageBox(text, caption, buttons, icon);
    }
  }

  public class ErrorHandlerService : IErrorHandlerService
  {
    /// <summary>
    /// With no icon given, this shows the same Hand icon as ErrorMessageBoxService.
    /// </summary>
    public void Show(string text, string caption, MessageBoxImage icon = MessageBoxImage.Hand)
    {
      WindowService.ShowMessageBox(text, caption, MessageBoxButton.OK, icon);
    }
  }

}
