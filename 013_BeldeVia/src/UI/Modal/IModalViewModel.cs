using System.Windows.Input;
using BeldeVia.UI;
using System.ComponentModel;

namespace BeldeVia.UI.Modal
{
    /// <summary>
    /// Keeps the registered modal controls. Implementers report changes of IsOpen and
    /// IsApplicationActive through PropertyChanged; registering and unregistering take the same
    /// control instance.
    /// </summary>
    public interface IModalViewModel : INotifyPropertyChanged
    {
        #region Values

        /// <summary>
        /// Display overlay and force focus 
        /// </summary>
        bool IsOpen { get; }
        
        /// <summary>
        /// Application is active if one of its windows icon property is set to true
        /// Windows of a not active application are behind windows of active applications
        /// Transparent executable are always active
        /// </summary>
        bool IsApplicationActive { get; }
        #endregion

        #region Updaters
        /// <summary>
        /// Registers the modal in the visual list of modals. 
        /// </summary>
        /// <param name="modal">Modal control object</param>
        void RegisterModal(IModalControl modal);

        /// <summary>
        /// Unregisters the modal from the visual list of modals. 
        /// </summary>
        /// <param name="modal">Modal control object</param>
        void UnregisterModal(IModalControl modal);
        #endregion

        /// <summary>
        /// Backdrop click (disables forcing dialog and also closes)
        /// </summary>
        event MouseEventHandler BackdropClicked;
        /// <summary>
        /// Command exposed so the view can bind the backdrop click.
        /// </summary>
        IRelayCommand BackdropClickCommand { get; }
    }
}
