/*
 * Wraps a command's execute and can-execute handlers so their exceptions do not propagate. An
 * exception from execute is shown in a message box over the main window, titled with the command
 * name. An exception from can-execute disables the command instead.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Cognex.Designer.DeepLearning.Controls.VisionPro.Properties;

namespace Cognex.Designer.DeepLearning.Controls.VisionPro
{
    public class SaveCommandBinding : CommandBinding
    {
        #region Contruction

        public SaveCommandBinding(RoutedCommand command, ExecutedRoutedEventHandler execute, CanExecuteRoutedEventHandler canExecute) : base(command, new ExecutedRoutedEventHandler((o, args) =>
        {
            try
            {
                execute.Invoke(o, args);
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, e.Message, command.Name, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }))
        {
            // The base constructor call cannot reference the instance method CanExecuteHandler, so
            // the can-execute handler is attached here in the constructor body.
            CanExecute += (o, args) => CanExecuteHandler(o, args, canExecute);
        }

        [DebuggerNonUserCode]
        void CanExecuteHandler(object o, CanExecuteRoutedEventArgs e, CanExecuteRoutedEventHandler canExecute)
        {
            try
            {
                canExecute.Invoke(o, e);
            }
            catch (Exception ex)
            {
                // Treating a failing check as false keeps the command disabled rather than
                // surfacing the error.
                e.CanExecute = false;
            }
        }
       #endregion
    }
}
