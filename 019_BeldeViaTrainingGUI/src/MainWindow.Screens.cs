/*
 * Wraps the window's hosted controls and the tool chain view model in small adapter classes, so
 * plug-ins reach them only through interface members. Each adapter holds the one reference given
 * to its constructor and forwards property gets, sets, method calls and event subscriptions
 * straight to it. The explorer adapter keeps ImageEffect in itself, and the overview adapter turns
 * messenger messages into its own event.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Xml;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// The hosted screens seen through the plug-in interfaces of IMainWindow.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Forwards Tool, Stream and Workspace to the tool chain view model; handlers added to its
        /// events are stored on the view model, so removing them through this adapter or the view
        /// model has the same effect.
        /// </summary>
        class ToolChainOf : IToolChain
        {
            readonly IToolChainViewModel viewModel;
            public ToolChainOf(IToolChainViewModel viewModel) { this.viewModel = viewModel; }
            public ITool Tool { get => viewModel.Tool; set => viewModel.Tool = value; }
            public IStream Stream { get => viewModel.Stream; set => viewModel.Stream = value; }
            public IWorkspace Workspace { get => viewModel.Workspace; set => viewModel.Workspace = value; }
            public event StreamSelectedHandler StreamSelected { add => viewModel.StreamSelected += value; remove => viewModel.StreamSelected -= value; }
            public event ToolSelectedHandler ToolSelected { add => viewModel.ToolSelected += value; remove => viewModel.ToolSelected -= value; }
        }

        /// <summary>
        /// Forwards to the Viewer control; EditingMode can only be read here.
        /// </summary>
        class ViewerOf : IViewer
        {
            readonly UI.Viewer viewer;
            public ViewerOf(UI.Viewer viewer) { this.viewer = viewer; }
            public IDatabase Database { get => viewer.Database; set => viewer.Database = value; }
            public Effect ImageEffect { get => viewer.ImageEffect; set => viewer.ImageEffect = value; }
            public string DisplayChannelFormat { get => viewer.DisplayChannelFormat; set => viewer.DisplayChannelFormat = value; }
            public ViewKey ViewKey { get => viewer.ViewKey; set => viewer.ViewKey = value; }
            public void ResetZoom() => viewer.ResetZoom();
            public EditingMode EditingMode => viewer.EditingMode;
            /// <summary>As in the other screens: read from the view model, not set through the view.</summary>
            public bool IsExpertMode { get => viewer.ViewModel?.IsExpertMode == true; set => throw new NotSupportedException(); }
        }

        class DatabaseExplorerOf : IDatabaseExplorer
        {
            readonly UI.DatabaseExplorer explorer;
            public DatabaseExplorerOf(UI.DatabaseExplorer explorer) { this.explorer = explorer; }
            /// <summary>
            /// An auto-property: a value set here stays in this adapter and does not reach the
            /// explorer control.
            /// </summary>
            public Effect ImageEffect { get; set; }
            public IDatabase Database { get => explorer.Database; set => explorer.Database = value; }
            public Filter Filter { get => explorer.Filter; set => explorer.Filter = value; }
            public Orientation Orientation { get => explorer.Orientation; set => explorer.Orientation = value; }
            public bool IsExpertMode { get => explorer.IsExpertMode; set => explorer.IsExpertMode = value; }
            public ItemCollection StatusItemContainer { get => explorer.StatusItemContainer; set => explorer.StatusItemContainer = value; }
            public event SelectedViewChangedHandler SelectedViewChanged { add => explorer.SelectedViewChanged += value; remove => explorer.SelectedViewChanged -= value; }
        }

        /// <summary>
        /// FilterRequested passes on the filter requests the overview sends for its database.
        /// </summary>
        class DatabaseOverviewOf : IDatabaseOverview
        {
            readonly UI.DatabaseOverview overview;
            public DatabaseOverviewOf(UI.DatabaseOverview overview) { this.overview = overview; }
            public IDatabase Database
            {
                get => overview.Database;
                set
                {
                    // Unregister drops every FilterRequestedMessage registration of this adapter,
                    // so after a switch requests for the earlier database no longer raise
                    // FilterRequested.
                    Messenger.Default.Unregister<FilterRequestedMessage>(this);
                    overview.Database = value;
                    // The database is the messenger token, so only messages sent with that same
                    // database reach the handler; a null database leaves the adapter unregistered
                    // until a database is set.
                    if (value != null)
                        Messenger.Default.Register<FilterRequestedMessage>(this, value, m => FilterRequested?.Invoke(m.Filter));
                }
            }
            public void Show(XmlDocument summary) => overview.Show(summary);
            /// <summary>
            /// Raised with the message's Filter; with no handler attached the message is dropped.
            /// </summary>
            public event FilterRequestHandler FilterRequested;
        }
    }
}
