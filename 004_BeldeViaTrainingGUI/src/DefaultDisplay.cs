/*
 * Implements IDisplay by showing each message in a modal OK-only box titled with the
 * Generic_Options resource.
 */
using System.Windows;
using BeldeVia.Training.GUI.Properties;

namespace BeldeVia.Training.GUI
{
    using Resources = Properties.Resources; // namespace BeldeVia.Resources (024) would be found first

    public class DefaultDisplay : IDisplay
    {
        public void ShowMessage(string message)
        {
            MessageBox.Show(message, Resources.Generic_Options, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }
}
