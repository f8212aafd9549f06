/*
 * Reports errors as an OK-only message box through WindowService, using the hand icon unless
 * another is given.
 */
using System.Windows;
using BeldeVia.UI.Extensions;

namespace BeldeVia.UI
{
    public class ErrorHandlerService : IErrorHandlerService
    {
        public void Show(string text, string caption, MessageBoxImage icon = MessageBoxImage.Hand)
        {
            WindowService.ShowMessageBox(text, caption, MessageBoxButton.OK, icon);
        }
    }
}
