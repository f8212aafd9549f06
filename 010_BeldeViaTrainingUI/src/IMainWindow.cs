/*
 * Exposes the main window's panels, their view models, menu and status bar as one access point.
 * Plugins reach the UI this way through IPluginContext.MainWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public interface IMainWindow
	{
        /// <summary>
        /// The panels, view models, menu and status bar are getter-only here; only LossGraphWindow
        /// and the two display flags can be set.
        /// </summary>
        IWorkspaceBrowser WorkspaceBrowser { get; }
        IToolChain ToolChain { get; }
        IViewer Viewer { get; }
        IDatabaseExplorer DatabaseExplorer { get; }
        IDatabaseOverview DatabaseOverview { get; }
        ISampleViewer SampleViewer { get; }
        ViewModels.IToolChainViewModel ToolChainViewModel { get; }
        ViewModels.IWorkspaceBrowserViewModel WorkspaceBrowserViewModel { get; }
        /// <summary>
        /// The loss graph window shared by all tool pills; created on first use.
        /// </summary>
        Window LossGraphWindow { get; set; }

		bool IsFullScreen { get; set; }
        bool IsProductionMode { get; set; }

        Menu MainMenu { get; }
        StatusBar StatusBar { get; }
    }
}
