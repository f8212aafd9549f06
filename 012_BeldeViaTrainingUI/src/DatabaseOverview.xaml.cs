/*
 * Shows an overview of a database in a user control whose DataContext is the view model, and turns
 * actions on its data grids into view-model calls. Setting Database cleans up the old view model
 * and builds a new one through a factory. Show instead swaps in an offline view model built from
 * an XML summary. Double clicks on cells and group rows become filter commands on a tool view
 * model. Header clicks sort rows with a custom comparer, and grid styles follow the select-UI
 * state service on load and when an IsSelectUIChangedMessage arrives while the control is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

using GalaSoft.MvvmLight.Messaging;
using BeldeVia.IO;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.Common.Utilities;
using System.Windows.Media.Animation;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for DatabaseOverview.xaml
    /// </summary>
    public partial class DatabaseOverview : UserControl, IDatabaseOverviewView, INotifyPropertyChanged
    {
        public static readonly DependencyProperty DatabaseProperty =
            DependencyProperty.Register(
                nameof(Database),
                typeof(IDatabase),
                typeof(DatabaseOverview),
                new PropertyMetadata(
                    null,
                    (o, e) =>
                    {
                        // Runs on every change of Database, including a change to null; the
                        // previous view model gets Cleanup before a freshly fetched factory
                        // creates its replacement.
                        var view = o as DatabaseOverview;
                        view.ViewModel?.Cleanup();
                        var viewmodel = BeldeVia.Common.Utilities.ServiceLocator.Instance.GetNewInstance<IDatabaseOverviewViewModelFactory>().Create(e.NewValue as IDatabase);
                        view.ViewModel = viewmodel;
                    })
            );

        public DatabaseOverview()
        {
            // The binding names no source, so the path Filter resolves against the DataContext;
            // TwoWay keeps this control's Filter and the view model's Filter in step both ways.
            SetBinding(FilterProperty, new Binding(nameof(Filter))
            {
                Mode = BindingMode.TwoWay
            });

            // Hidden controls ignore the message; a control that is visible when loaded restyles
            // through the Loaded handler instead.
            Messenger.Default.Register<IsSelectUIChangedMessage>(this, (m) =>
            {
                if (!IsVisible)
                    return;

                UpdateDataGridStyle();
            });

            InitializeComponent();
        }

        public DatabaseOverview(IDatabaseOverviewViewModel viewModel)
        {
            DataContext = viewModel;

            SetBinding(FilterProperty, new Binding(nameof(Filter))
            {
                Mode = BindingMode.TwoWay
            });

            UpdateDataGridStyle();
            InitializeComponent();
        }

        public IDatabaseOverviewViewModel ViewModel { get => DataContext as IDatabaseOverviewViewModel; set => DataContext = value; }

        public IDatabase Database { get => (IDatabase)GetValue(DatabaseProperty); set => SetValue(DatabaseProperty, value); }
        /// <summary>
        /// The value is read through from the current view model, and any assignment throws
        /// NotSupportedException.
        /// </summary>
        public bool IsExpertMode { get => ViewModel.IsExpertMode; set => throw new NotSupportedException(); }


        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(string), typeof(DatabaseOverview), new PropertyMetadata(string.Empty));

        public void Show(XmlDocument summary)
        {
            // Bypasses the Database property and its factory; the offline view model is built from
            // the given XML summary alone.
            ViewModel = new OfflineDatabaseOverviewViewModel(summary);
        }

        public void Cell_DoubleClick(object sender, MouseEventArgs e)
        {
            // Double-click filtering works only with the tool view model; with any other view
            // model the click does nothing.
            var s = (ViewModel) as ToolDatabaseOverviewViewModel;
            if (s == null)
                return;

            var dataGridCell = (DataGridCell)sender;             
            var dataContext = (XmlElement)dataGridCell.DataContext;
            // The column is identified by its header text, which requires the header to be a
            // TextBlock; the clicked row's XmlElement becomes the command parameter.
            var name = ((TextBlock)dataGridCell.Column.Header).Text;

            // Example: a double click in the "Train" column runs FilterTrained, one in "Labeled"
            // runs FilterLabeled, and one in any other column runs FilterFound.
            if (name == "Train")
            {
                s.FilterTrained.Execute(dataContext);
            }
            else if (name == "Labeled")
            {
                s.FilterLabeled.Execute(dataContext);
            }
            else
            {
                s.FilterFound.Execute(dataContext);
            }
        }

        public void GroupRow_DoubleClick(object sender, MouseEventArgs e)
        {
            var s = (ViewModel) as ToolDatabaseOverviewViewModel;
            if (s == null)
                return;

            var dataGridRow = (DataGridRow)sender;
            var dataContext = (XmlElement)dataGridRow.DataContext;

            s.FilterGroup.Execute(dataContext);
        }

        private void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void DataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                throw new ArgumentException("sender");

            // Sorting is taken over only when the grid's default view is a ListCollectionView;
            // otherwise the event stays unhandled and the DataGrid sorts by itself.
            var listCollectionView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource) as ListCollectionView;
            if (listCollectionView != null)
            {
                // Ascending becomes Descending, while Descending or no direction yet becomes
                // Ascending, so the first click on a column sorts ascending.
                e.Column.SortDirection = (e.Column.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                // Sets the sorter to the datagrids built in ListCollectionView
                listCollectionView.CustomSort = new XmlStringAttributeToDoubleSorter(e.Column.SortMemberPath, (ListSortDirection)e.Column.SortDirection);
                // std. datagrid would try to sort, but forget it. We did it.
                e.Handled = true;
            }
        }

        #region select color theme
        private void toolTypeContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsVisible)
                return;

            UpdateDataGridStyle();
        }

        private void UpdateDataGridStyle()
        {
            // Without a registered and existing select-UI service, the grids keep whatever style
            // they already have.
            if (!ServiceLocator.Instance.IsRegistered<ISelectUIStateService>() || ServiceLocator.Instance.GetExistingInstance<ISelectUIStateService>() == null)
            {
                return;
            }

            SetDataGridStyle();
        }

        private void SetDataGridStyle()
        {
            var ssus = ServiceLocator.Instance.GetExistingInstance<ISelectUIStateService>();
            Style style = null;
            // FindResource throws when a key cannot be found, so both styles must be reachable
            // from this control.
            if (ssus.IsSelectUI)
            {
                style = FindResource("NewClassTableDataGridStyle") as Style;
            }
            else
            {
                style = FindResource("ClassTableDataGridStyle") as Style;
            }

            // Every DataGrid under the content control gets the same style, including grids nested
            // inside other grids.
            foreach (var dataGrid in FindVisualChildren<DataGrid>(toolTypeContentControl))
            {
                dataGrid.Style = style;
            }
        }

        /// <summary>
        /// Walks the visual tree depth first, yielding each match before its own descendants; the
        /// root itself is never yielded, and a null root yields nothing.
        /// </summary>
        private IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        #endregion

    }
}
