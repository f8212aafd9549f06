/*
 * Defines the routed FocusView command, taking both its display text and its name from resources.
 */
using System.Windows.Input;
using BeldeVia.UI.Properties;

namespace BeldeVia.UI;

public static class SampleViewerCommands
{
    public static readonly RoutedUICommand FocusView = new RoutedUICommand(Resources.FocusView, Resources.FocusView__2, typeof(SampleViewerCommands));
}
