/*
 * Code-behind that shows a WorkspaceBrowserViewModel's workspace list and forwards the
 * IWorkspaceBrowser contract to that model. Assigning ViewModel binds the control, gives the model
 * a back-reference and puts a name filter on the list's default collection view. Selecting an item
 * in the list then pushes that workspace into the model. Every interface member goes through
 * ViewModel, so ViewModel must be assigned before any of them is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// View of the workspace browser: the workspace list (filtered by the view model's Filter);
    /// selecting a workspace makes it the current one.
    /// </summary>
    public partial class WorkspaceBrowser : UserControl, IWorkspaceBrowser
    {
        public WorkspaceBrowser()
        {
            InitializeComponent();
        }

        public WorkspaceBrowserViewModel ViewModel
        {
            get => DataContext as WorkspaceBrowserViewModel;
            set
            {
                DataContext = value;
                value.View = this;
                // The lambda reads value.Filter each time it runs, so a changed Filter shows only
                // after RefreshItemsSourceCollection. A null Filter becomes "", and IndexOf("") is
                // 0, so every item passes. For example, Filter "cam" keeps "Camera 2".
                CollectionViewSource.GetDefaultView(value.WorkspaceList).Filter = item =>
                    ((IWorkspaceItemViewModel)item).Workspace.DisplayName.IndexOf(value.Filter ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        void WorkspaceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = ViewModel?.SelectedWorkspaceItemViewModel?.Workspace;
            // The assignment is skipped when the item is already current, so reselecting it leaves
            // CurrentWorkspace untouched.
            if (selected != null && selected != ViewModel.CurrentWorkspace)
                ViewModel.CurrentWorkspace = selected;
        }

        #region IWorkspaceBrowser

        public IControl Control { get => ViewModel.Control; set => ViewModel.Control = value; }
        public IWorkspace CurrentWorkspace { get => ViewModel.CurrentWorkspace; set => ViewModel.CurrentWorkspace = value; }
        public ItemCollection StatusItemContainer { get => ViewModel.StatusItemContainer; set => ViewModel.StatusItemContainer = value; }

        /// <summary>
        /// Handlers attach to the model assigned at subscription time; assigning a new ViewModel
        /// later does not move them.
        /// </summary>
        public event WorkspaceSelectedHandler WorkspaceSelected
        {
            add => ViewModel.WorkspaceSelected += value;
            remove => ViewModel.WorkspaceSelected -= value;
        }

        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return WindowService.ShowMessageBox(messageBoxText, caption, button, icon);
        }

        public void RefreshItemsSourceCollection()
        {
            // GetDefaultView returns null for a null ItemsSource, hence the ?.
            CollectionViewSource.GetDefaultView(workspaceList.ItemsSource)?.Refresh();
        }

        /// <summary>Fits every column to its content again.</summary>
        public void AutoSizeColumns()
        {
            foreach (var column in ((GridView)workspaceList.View).Columns)
            {
                // NaN means auto width, and setting NaN on a column already at NaN changes
                // nothing, so the width goes through 0 first to force a new measure.
                column.Width = 0;
                column.Width = double.NaN;
            }
        }

        #endregion
    }
}
