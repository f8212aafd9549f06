/*
 * Command binding that turns failures into feedback. An exception from the execute handler shows
 * an error message box captioned with the command's name. An exception from the can-execute
 * handler reports the command as not executable.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BeldeVia.UI
{
    public class SaveCommandBinding : CommandBinding
    {
        public SaveCommandBinding(RoutedCommand command, ExecutedRoutedEventHandler execute, CanExecuteRoutedEventHandler canExecute) : base(command, (o, e) =>
        {
            try
            {
                execute(o, e);
            }
            catch (Exception ex)
            {
                WindowService.ShowMessageBox(ex.Message, command.Name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        })
        {
            this.CanExecute += (o, e) => CanExecuteHandler(o, e, canExecute);
        }

        /// <summary>
        /// DebuggerNonUserCode lets a debugger using Just My Code treat exceptions caught here as
        /// outside user code.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void CanExecuteHandler(object o, CanExecuteRoutedEventArgs e, CanExecuteRoutedEventHandler canExecute)
        {
            try
            {
                canExecute(o, e);
            }
            catch(Exception)
            {
                e.CanExecute = false;
            }
        }
    }
}
