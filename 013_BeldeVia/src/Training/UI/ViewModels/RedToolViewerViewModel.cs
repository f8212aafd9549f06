/*
 * Adds a region-editing command for red tools and places it in the context menu at the EditMask
 * entry. EditRegions works as a toggle: it turns the overlay on, then either opens a
 * RegionEditorViewModel for the current ViewKey or closes the open editor. It is enabled only with
 * a view key and when no other kind of editor is open.
 */
using System.Collections.Generic;

using BeldeVia.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedToolViewerViewModel : ToolViewerViewModel
    {
        public RedToolViewerViewModel(IRedDatabase database) : base(database)
        {
            EditRegions = new RelayCommand(() =>
                {
                    ShowOverlay = true;
                    if (EditorViewModel == null)
                        EditorViewModel = new RegionEditorViewModel(this) { ViewKey = ViewKey };
                    else
                        EditorViewModel.Close.Execute(null);
                }, () => ViewKey != null && (EditorViewModel == null || EditorViewModel is RegionEditorViewModel));
        }

        public IRelayCommand EditRegions { get; }

        public override IList<IMenuItemViewModel> ContextMenuViewModel => base.ContextMenuViewModel.InsertAtCommand(EditMask,
            new MenuItemViewModel(Properties.Resources.ViewCommand_EditRegions, EditRegions) { AutomationId = "ViewerContextMenu_EditRegions", InputGestureText = "Ctrl+R" });

        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // EditRegions is requeried through IDispatcher.Invoke, not directly on the calling
            // thread.
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => EditRegions.RaiseCanExecuteChanged());
        }
    }
}
