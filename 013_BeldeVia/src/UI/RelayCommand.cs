/*
 * Commands built on the MvvmLight RelayCommand. When an IErrorHandlerService is registered,
 * execution failures become an error dialog. CanExecuteChanged can be raised through a registered
 * IDispatcher. The non-generic form adapts parameterless delegates by ignoring the command
 * parameter.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using BeldeVia.Common.Utilities;

namespace BeldeVia.UI
{
    /// <summary>
    /// RelayCommand without parameter (not generic)
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        #region Constructors

        /// <summary>
        /// Without a canExecute delegate, the command is always executable.
        /// </summary>
        public RelayCommand(Action execute, string commandName = null) : this(execute, () => true, commandName)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute, string name = null) : base(_ => execute(), _ => canExecute(), name)
        {
        }
        #endregion
    }

    /// <summary>
    /// Generic implementation with automatic can execute changed in case of multithreaded gui applications
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RelayCommand<T> : GalaSoft.MvvmLight.Command.RelayCommand<T>, IRelayCommand
    {
        #region Properties
        public string Name { get; }
        #endregion
        #region Constructors
        public RelayCommand(Action<T> execute, string commandName = null) : this(execute, _ => true, commandName)
        {
        }

        /// <summary>
        /// keepTargetAlive defaults to true and is passed to the MvvmLight base. The base then
        /// holds the delegates strongly rather than weakly, so lambdas that close over temporary
        /// objects keep working.
        /// </summary>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute, string name = null, bool keepTargetAlive = true) : base(execute, canExecute, keepTargetAlive)
        {
            Name = name;
        }
        #endregion
        #region Functions
        public override void Execute(object parameter)
        {
            try
            {
                base.Execute(parameter);
            }
            catch (System.Exception e)
            {
                if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IErrorHandlerService>())
                {
                    var text = e.Message;

                    // The message shown comes from the innermost exception: an exception wrapping
                    // one with message "x" displays "x". The title is Name, or the shared Error
                    // resource when Name is null.
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                        text = e.Message;
                    }

                    ServiceLocator.Instance.GetNewInstance<IErrorHandlerService>().Show(text, Name ?? UI.Properties.Resources.Error, MessageBoxImage.Error);
                }
                else
                {
                    // Without an initialized locator or a registered error service, the original
                    // exception propagates unchanged.
                    throw;
                }
            }
        }

        /// <summary>
        /// With the flag set and an IDispatcher registered, the raise is handed to that dispatcher.
        /// Otherwise, or when false is passed, CanExecuteChanged is raised directly on the calling
        /// thread.
        /// </summary>
        public void RaiseCanExecuteChanged(bool invokeWithDispatcherIfRegistered = true)
        {
            if (invokeWithDispatcherIfRegistered && ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IDispatcher>())
            {
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(RaiseCanExecuteChanged);
            }
            else
            {
                base.RaiseCanExecuteChanged();
            }
        }
        #endregion
    }
}
