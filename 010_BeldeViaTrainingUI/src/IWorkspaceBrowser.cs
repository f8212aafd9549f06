using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
	public interface IWorkspaceBrowser
	{
		IControl Control { get; set; }
        IWorkspace CurrentWorkspace { get; set; }
        ItemCollection StatusItemContainer { get; set; }
        /// <summary>
        /// Raised when the user selects a workspace.
        /// </summary>
        event WorkspaceSelectedHandler WorkspaceSelected;

        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
        /// <summary>
        /// Fits the column widths to the workspace and tool names shown.
        /// </summary>
        void AutoSizeColumns();
        void RefreshItemsSourceCollection();
    }
}
