/*
 * Viewer view model for Red tools that adds an Edit Regions command, inserted relative to EditMask
 * in the base context menu. The command either opens a RegionEditorViewModel for the current view
 * key or closes the editor that is open, and its availability is refreshed through the dispatcher.
 */
using System.Collections.Generic;
using System.Windows.Input;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedToolViewerViewModel : ToolViewerViewModel
    { 
        public RedToolViewerViewModel(IRedDatabase database)
            : base(database)
        {
            // Always shows the overlay first, then either opens a region editor or runs the open
            // editor's Close command. The command is disabled while no view key is set or while an
            // editor of another type is open.
            EditRegions = new RelayCommand(
               () =>
               {
                   ShowOverlay = true;
                   if (EditorViewModel == null)
                       EditorViewModel = new RegionEditorViewModel(this) { ViewKey = this.ViewKey };
                   else (EditorViewModel.Close as ICommand)?.Execute(null);
               },
               () => ViewKey != null && (EditorViewModel == null || EditorViewModel is RegionEditorViewModel)
            );
        }
        public override IList<IMenuItemViewModel> ContextMenuViewModel => base.ContextMenuViewModel.InsertAtCommand(EditMask, new MenuItemViewModel(BeldeVia.UI.Properties.Resources.ViewCommand_EditRegions, EditRegions) { AutomationId = "ViewerContextMenu_EditRegions", InputGestureText = "Ctrl+R" });

        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // Raises the refresh through IDispatcher.Invoke instead of directly on the calling
            // thread.
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => EditRegions.RaiseCanExecuteChanged());
        }
        public IRelayCommand EditRegions { get; }
    }
}
