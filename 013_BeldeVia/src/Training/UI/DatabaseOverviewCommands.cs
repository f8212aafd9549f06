/*
 * Declares routed commands for the database overview, one to change a tag's colour and one to
 * rename a feature, whose display name comes from the resource strings.
 */
using BeldeVia.Training.UI.Properties;
using System.Windows.Input;

namespace BeldeVia.Training.UI
{
    public static class DatabaseOverviewCommands
    {
        public static readonly RoutedCommand ChangeTagColor = new RoutedCommand("ChangeTagColor", typeof(DatabaseOverviewCommands));

        public static readonly RoutedCommand RenameFeature = new RoutedCommand(Resources.RenameFeature, typeof(DatabaseCommands));
    }
}
