/*
 * Reports an error to the user, with the Hand icon unless another is given.
 */
using System.Windows;

namespace BeldeVia.UI
{
    public interface IErrorHandlerService
    {
        void Show(string text, string caption, MessageBoxImage icon = MessageBoxImage.Hand);
    }
}
