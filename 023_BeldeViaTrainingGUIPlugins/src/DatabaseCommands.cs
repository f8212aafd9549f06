/*
 * Defines the routed UI command that the report creator plugin binds and exposes as a Database
 * menu item.
 */
using System.Windows.Input;

namespace BeldeVia.Training.GUI.Plugins
{
    public static class DatabaseCommands
    {
        public static readonly RoutedUICommand CreateReport = new RoutedUICommand(PluginResources.ReportCreator.Resources.CreateReport, PluginResources.ReportCreator.Resources.CreateReport, typeof(DatabaseCommands));
    }
}
