using System.ComponentModel;

namespace BeldeVia.UI.Modal
{
    /// <summary>
    /// Implementers raise PropertyChanged so listeners see IsActive change.
    /// </summary>
    public interface IModalControl : INotifyPropertyChanged
    {
        /// <summary>
        /// IsActive is true when modal catches focus
        /// </summary>
        bool IsActive { get; }
    }
}
