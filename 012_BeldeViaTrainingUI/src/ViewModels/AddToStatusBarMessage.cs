using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Add an element to the <see cref="MainStatusBarViewModel"/>.
    /// </summary>
    public class AddToStatusBarMessage
    {
        /// <summary>
        /// Only code inside this assembly can create this message.
        /// </summary>
        internal AddToStatusBarMessage(IStatusBarItem element)
        {
            Element = element;
        }

        public IStatusBarItem Element { get; }
    }
}
