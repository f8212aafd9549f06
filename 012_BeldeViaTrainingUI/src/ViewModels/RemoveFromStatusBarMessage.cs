using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Triggers removal of an element from the <see cref="MainStatusBarViewModel"/>.
    /// </summary>
    public class RemoveFromStatusBarMessage
    {
        /// <summary>
        /// Only code inside this assembly can create this message.
        /// </summary>
        internal RemoveFromStatusBarMessage(IStatusBarItem element)
        {
            Element = element;
        }

        public IStatusBarItem Element { get; }
    }
}
