using System;

namespace BeldeVia.Training.UI.Spinner
{
    /// <summary>
    /// Represents a tool which blocks user input until a background job finishes or until disposed.
    /// </summary>
    public interface IBackgroundWaiter
    {
        /// <summary>
        /// Shows the blocking user interface.
        /// </summary>
        /// <param name="message">Message to show in the spinner.</param>
        IDisposable Wait(string message);

        /// <summary>
        /// Shows the blocking user interface.
        /// </summary>
        /// <param name="message">Message to show in the spinner</param>
        /// <param name="timeBeforeAppearing">Time to wait before showing the message.</param>
        IDisposable Wait(string message, TimeSpan timeBeforeAppearing);
    }
}
