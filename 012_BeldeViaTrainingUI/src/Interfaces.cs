/*
 * Declares the contracts the training UI codes against. These are factories that build overlay,
 * pill, workspace-item, tool-select and status-bar view models, services that keep a view key or
 * database filter per tool, and thin view interfaces the view models call back into for zooming,
 * message boxes, focus and scrolling. There are also state services for the UI theme and plug-ins,
 * plus the message that announces a theme change. Each overlay factory extends its BeldeVia.UI
 * counterpart with a Create overload taking training types, just as IDrawingContext adds
 * ShowLabels to the base drawing context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BeldeVia.UI;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    // Interfaces of the training UI's factories, services and views, each taken from the class of
    // the same name (or its callers) with the members they use.

    public interface IDrawingContext : BeldeVia.UI.IDrawingContext
    {
        /// <summary>
        /// Adds a read-write label switch to the drawing context that
        /// IViewOverlayViewModelFactory.Create hands to each view overlay.
        /// </summary>
        bool ShowLabels { get; set; }
    }

    public interface IViewOverlayViewModelFactory : BeldeVia.UI.IViewOverlayViewModelFactory
    {
        /// <summary>
        /// The ViewKey picks which view of which frame the tool's overlay draws; index -1 in the
        /// key stands for the whole frame.
        /// </summary>
        IViewOverlayViewModel Create(IViewOverlayViewModelParent parent, ITool tool, IView view, ViewKey viewKey, IDrawingContext context);
    }

    public interface IFeatureOverlayViewModelFactory : BeldeVia.UI.IFeatureOverlayViewModelFactory
    {
        /// <summary>
        /// Feature and match overlays are children of a blue view overlay, while region overlays
        /// below hang under a red one; isLabeled is passed through to the created view model.
        /// </summary>
        IFeatureOverlayViewModel Create(IBlueViewOverlayViewModel parent, IFeature feature, bool isLabeled);
    }

    public interface IMatchOverlayViewModelFactory : BeldeVia.UI.IMatchOverlayViewModelFactory
    {
        IMatchOverlayViewModel Create(IBlueViewOverlayViewModel parent, IMatch match, bool isLabeled);
    }

    public interface IRegionOverlayViewModelFactory : BeldeVia.UI.IRegionOverlayViewModelFactory
    {
        IRegionOverlayViewModel Create(IRedViewOverlayViewModel parent, IRegion region, bool isLabeled);
    }

    public interface IStreamFactory
    {
        Stream OpenFileForReading(string file);
        Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess, FileShare fileShare);
    }

    public interface IImageFactory
    {
        IImage Create(Stream stream);
    }

    public interface IViewKeyProvider
    {
        ViewKey ViewKey { get; }
    }

    /// <summary>
    /// ImageFileProvider implements this: Item1 is empty for a file named directly, folder contents
    /// come in ordinal path order, and names that are neither file nor folder are skipped.
    /// </summary>
    public interface IImageFileProvider
    {
        /// <summary>
        /// Every image file named or lying under a named folder, each with the folder path (relative
        /// to the named folder's parent) its database name keeps.
        /// </summary>
        List<Tuple<string, IFileInfo>> GetAllImageFiles(IEnumerable<string> fileNames);
    }

    public delegate void CdbFileHandler(System.IO.FileInfo file, IDatabase database);

    public delegate void ExportToServiceDelegate(IWorkspace workspace, string serviceAddress, string workspaceName);

    public interface IToolPillViewModelFactory
    {
        IToolChainToolPillViewModel Create(IToolChainViewModel parent, ITool tool);
    }

    public interface IStreamPillViewModelFactory
    {
        IToolChainStreamPillViewModel Create(IToolChainViewModel parent);
    }

    public interface INewToolSelectViewModelFactory
    {
        INewToolSelectViewModel Create(ILicense license, IToolChainViewModel toolChain);
    }

    public interface IWorkspaceItemViewModelFactory
    {
        IWorkspaceItemViewModel Create(IWorkspaceBrowserViewModel parent, IWorkspace workspace);
    }

    public interface IStatusBarItemFactory
    {
        IStatusBarItem Create();
    }

    public interface IViewKeyService
    {
        /// <summary>
        /// Both per-tool services register a provider, not a fixed value, and RemoveViewKey or
        /// RemoveFilter drops it together with the tool.
        /// </summary>
        ViewKey GetViewKey(ITool tool);
        void AddViewKey(ITool tool, IViewKeyProvider viewKeyProvider);
        void RemoveViewKey(ITool tool);
    }

    public interface IToolDatabaseFilterService
    {
        Filter GetFilter(ITool tool);
        void AddFilter(ITool tool, IToolDatabaseFilterProvider viewKeyProvider);
        void RemoveFilter(ITool tool);
    }

    public interface IViewerView
    {
        /// <summary>
        /// The ShowMessageBox members take the arguments of WPF's MessageBox.Show and return its
        /// MessageBoxResult, so view models can ask the user through their view.
        /// </summary>
        void ResetZoom();
        System.Windows.Size DisplaySize { get; }
        System.Windows.MessageBoxResult ShowMessageBox(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon);
    }

    public interface IToolChainView
    {
        void FocusStreamTextBox();
    }

    public interface IToolParametersView
    {
        System.Windows.MessageBoxResult ShowMessageBox(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon);
    }

    public interface IDatabaseExplorerView
    {
        void ScrollToSelectedView();
        System.Windows.MessageBoxResult ShowMessageBox(string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon);
    }

    public interface IDatabaseOverviewView
    {
    }

    public interface IModelEditorView
    {
        /// <summary>
        /// ViewModel is settable so the editor can be given its tool models view model before Show
        /// is called.
        /// </summary>
        IToolModelsViewModel ViewModel { get; set; }
        void Show();
        void Close();
    }

    /// <summary>Whether the new (select) UI theme is in use.</summary>
    public interface ISelectUIStateService
    {
        /// <summary>
        /// SelectUIStateService answers false here, so the default theme is the one shown.
        /// </summary>
        bool IsSelectUI { get; }
    }

    /// <summary>Sent when the UI theme changes and carries the new state.</summary>
    public class IsSelectUIChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public IsSelectUIChangedMessage(bool isSelectUI)
        {
            IsSelectUI = isSelectUI;
        }

        public bool IsSelectUI { get; }
    }

    /// <summary>Whether the regex helper plug-in is loaded.</summary>
    public interface IRegexPluginLoadedStateService
    {
        bool IsRegexPluginLoaded { get; }
    }

    /// <summary>Commands offered by plug-ins.</summary>
    public interface IPluginCommandService
    {
        IRelayCommand ShowRegexHelperCommand { get; }
    }

    /// <summary>Choice of a workspace's deployment target, shown through the options dialog.</summary>
    public interface IEditDeploymentTargetViewModel
    {
        string Message { get; set; }
        List<DeploymentTarget> AvailableDeploymentTargets { get; set; }
        DeploymentTarget SelectedDeploymentTarget { get; set; }
    }
}
