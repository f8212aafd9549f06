/*
 * Code-behind for a WPF control that lists the views of a training database in a list box and
 * keeps that list in step with an IDatabaseExplorerViewModel held as the DataContext. When
 * Database is assigned, the old view model is detached and cleaned up, and a new one is built
 * through the ServiceLocator factory; that new view model then drives the list. List box selection
 * flows into the view model's SelectedKeys and SelectedView, and the view model's Selected
 * property flows back into the list box selection. Files dragged onto the list are checked by
 * extension before they are passed to AddImagesFromFiles. Messenger status-bar messages add
 * elements to, or remove them from, a host-supplied StatusItemContainer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using Key = System.Windows.Input.Key;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for DatabaseExplorer.xaml
    /// </summary>
    public partial class DatabaseExplorer : IDatabaseExplorerView
    {
        /// <summary>
        /// The constructor binds this property two-way to the DataContext's "Filter", so a value
        /// set by the host reaches whatever view model is current.
        /// </summary>
        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register("Filter", typeof(Training.Filter), typeof(DatabaseExplorer),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        /// <summary>
        /// The constructor binds this property two-way to the DataContext's "SelectedView"; the
        /// null default means no view is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedViewProperty = DependencyProperty.Register("SelectedView", typeof(ViewKey), typeof(DatabaseExplorer),
                new PropertyMetadata(null));

        /// <summary>
        /// DragEnter and DragOver both route here, so every drag movement re-runs CheckDrop under
        /// this guard.
        /// </summary>
        private void CheckDropCatch(object sender, DragEventArgs e)
        {
            try
            {
                CheckDrop(sender, e);
            }
            catch (COMException)
            {
                // if the input is a too long path, this will throw a COMException. To not give a cryptic error message, we catch it here.
                MessageBox.Show(BeldeVia.UI.Properties.Resources.DBExplorer_DragDropPathLengthError, BeldeVia.UI.Properties.Resources.AddImages,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                // Marking the event handled stops it routing further once the error has been
                // shown.
                e.Handled = true;
            }
        }

        private void CheckDrop(object sender, DragEventArgs e)
        {
            // Null when the drag carries no file list; in that case only the busy or disabled
            // check below can change Effects.
            var files = (IEnumerable<string>)e.Data.GetData(DataFormats.FileDrop);

            // Drops are refused while images cannot be added or the database stream is busy,
            // whatever files are dragged.
            if (!ViewModel.CanAddImages || Database.Stream.IsBusy)
            {
                e.Effects = DragDropEffects.None;
            }
            else if (files != null)
            {
                // Only the first dropped path decides the effect; the other paths are not
                // inspected here.
                var file = new System.IO.FileInfo(files.First());

                // FileInfo.Extension includes the leading dot and is lower-cased for comparison,
                // so "X.IDB" counts as a database file.
                var bDatabase = (file.Extension.ToLower() == ".cdb" || file.Extension.ToLower() == ".idb");

                // Because && binds tighter than ||, the ImageDatabaseFileHandler requirement
                // applies only to .cdb and .idb files, not to the image extensions.
                if (file.Extension.ToLower() == ".png"
                    || file.Extension.ToLower() == ".bmp"
                    || file.Extension.ToLower() == ".jpg"
                    || file.Extension.ToLower() == ".jpeg"
                    || file.Extension.ToLower() == ".tif"
                    || file.Extension.ToLower() == ".tiff"
                    || file.Extension.ToLower() == ".gif"
                    || bDatabase && ViewModel.ImageDatabaseFileHandler != null)
                {
                    // An accepted extension still needs a loaded database before the drop is
                    // allowed.
                    if (ViewModel.Database != null && e.Data.GetData(DataFormats.FileDrop) != null)
                    {
                        e.Effects = DragDropEffects.All;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }

            // Handled is set on every path, so when no file list is present and adding is allowed,
            // Effects keeps the value it arrived with.
            e.Handled = true;
        }

        /// <summary>
        /// Returns the DataContext of the list box item under the mouse cursor, but only if that
        /// item is selected; otherwise null. SelectionChanged uses this to tell a mouse selection
        /// from a keyboard one.
        /// </summary>
        private object GetClickedListBoxItem()
        {
            object result = null;
            if (listBox != null)
            {
                // The hit test uses the current mouse position relative to listBox, so it reflects
                // the pointer, not the key that caused the change.
                var hit = VisualTreeHelper.HitTest(listBox, Mouse.GetPosition(listBox));
                if (hit != null)
                {
                    DependencyObject element = hit.VisualHit;
                    // Walks up the visual parents from the hit element to its ListBoxItem
                    // container; the result is null when the point lies outside any item.
                    while (element != null && !(element is ListBoxItem))
                    {
                        element = VisualTreeHelper.GetParent(element);
                    }

                    // A click that deselects an item gives null here, because that item is no
                    // longer selected.
                    if (element != null && ((ListBoxItem)element).IsSelected)
                    {
                        result = ((ListBoxItem)element).DataContext;
                    }
                }
            }

            return result;
        }
        public DatabaseExplorer()
        {
            InitializeComponent();
            // Binding by path against the DataContext means these dependency properties follow
            // each view model that the Database setter installs.
            SetBinding(SelectedViewProperty, new Binding("SelectedView") { Mode = BindingMode.TwoWay });
            SetBinding(FilterProperty, new Binding("Filter") { Mode = BindingMode.TwoWay });

            listBox.Drop += (o, e) =>
            {
                // The Drop handler checks CanAddImages again and asks for auto-converted file
                // data; any other drop shows the file-list error.
                if (ViewModel.CanAddImages && e.Data.GetDataPresent(DataFormats.FileDrop, true))
                {
                    ViewModel.AddImagesFromFiles((IEnumerable<string>)e.Data.GetData(DataFormats.FileDrop, true));
                }
                else
                {
                    MessageBox.Show(BeldeVia.UI.Properties.Resources.FailedToGetFileList, BeldeVia.UI.Properties.Resources.AddImages,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            };

            // check selected file types for dragging
            listBox.DragEnter += CheckDropCatch;
            // Handling DragOver as well as DragEnter updates the effect as the pointer moves and
            // keeps other handlers from overriding it.
            listBox.DragOver += CheckDropCatch;

            // it is necessary to add a delegate to allow selecting multiple items.
            listBox.SelectionChanged += (o, e) => this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This runs later on the dispatcher, after the list box has finished changing its
                // selection; the view model may still be null if no DataContext has been set.
                if (ViewModel == null)
                {
                    return;
                }
                
                // SelectedKeys holds the filter string of each selected item's ViewKey, in
                // SelectedItems order, and the count is copied from it.
                ViewModel.SelectedKeys = listBox.SelectedItems.Cast<ViewItemViewModel>().Select(v => ((ViewKey)v.Key).ToFilterString()).ToList();
                ViewModel.SelectedViewsCount = ViewModel.SelectedKeys.Count;

                var clicked = GetClickedListBoxItem();
                // select on right mouse click
                if (clicked != null)
                {
                    // A selected item under the mouse becomes SelectedView.
                    ViewModel.SelectedView = (ViewKey)((ViewItemViewModel)clicked).Key;
                }
                else if (listBox.SelectedItems.Count != 0)
                {
                    // select on space key
                    var last = listBox.SelectedItems.Cast<ViewItemViewModel>().LastOrDefault();
                    // With no item under the mouse, the last entry in SelectedItems becomes
                    // SelectedView only if its Image is loaded; otherwise SelectedView stays as it
                    // was.
                    if (last != null && last.Image != null)
                    {
                        ViewModel.SelectedView = (ViewKey)last.Key;
                    }
                }

                // These selection-dependent commands are asked to re-query CanExecute, because the
                // selection they read has just changed.
                ViewModel.LabelViewsForMultiSelection.RaiseCanExecuteChanged(true);
                ViewModel.AcceptView.RaiseCanExecuteChanged(true);
                ViewModel.ClearViewMarking.RaiseCanExecuteChanged(true);
                ViewModel.ClearViewLabels.RaiseCanExecuteChanged(true);
                ViewModel.ClearViewMarkingAndLabels.RaiseCanExecuteChanged(true);
                ViewModel.ProcessView.RaiseCanExecuteChanged(true);
                ViewModel.Sets.RaiseCanExecuteChanged(true);
                ViewModel.AddSampleToSet.RaiseCanExecuteChanged(true);
                ViewModel.RemoveSamplesForMultiSelection.RaiseCanExecuteChanged(true);
                ViewModel.SetViewTrainFlagsForMultiSelection.RaiseCanExecuteChanged(true);
            }));

            // ItemWidth follows the list box width so the view model can lay out its items.
            listBox.SizeChanged += (o, e) => { if (ViewModel != null) { ViewModel.ItemWidth = e.NewSize.Width; } };

            // Runs for each new DataContext. It registers this control as the view model's UI view
            // and seeds ItemWidth from the current width.
            DataContextChanged += (o, e) =>
            {
                if (ViewModel != null)
                {
                    ViewModel.UIView = this;
                    ViewModel.ItemWidth = listBox.ActualWidth;

                    // Unsubscribing first keeps a view model that is assigned again from receiving
                    // two subscriptions.
                    ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    ViewModel.PropertyChanged += ViewModel_PropertyChanged;
                }                
            };
        }

        /// <summary>
        /// Mirrors the view model's Selected property into the list box selection and scrolls to
        /// it; other property names are ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ViewModel.Selected))
            {
                return;
            }

            if (listBox?.ItemsSource == null)
            {
                return;
            }

            var items = listBox.ItemsSource.Cast<ViewItemViewModel>().ToList();
            if (items == null || !items.Any())
            {
                return;
            }

            if (ViewModel.Selected == null)
            {
                return;
            }

            // Items are matched by the SampleName of their FrameKey, so the first item with the
            // same sample name as Selected is chosen.
            var selectedViewItemViewModel = items.FirstOrDefault(element => ((FrameKey)element.Key).SampleName == ((FrameKey)ViewModel.Selected).SampleName);
            if (selectedViewItemViewModel == null)
            {
                // With no match, the first item is added to the existing selection and nothing is
                // scrolled.
                listBox.SelectedItems.Add(items.First());
            }
            else
            {
                // Setting SelectedItem replaces the whole selection with one item, which raises
                // SelectionChanged and updates SelectedKeys above.
                listBox.SelectedItem = selectedViewItemViewModel;
                listBox.ScrollIntoView(selectedViewItemViewModel);
            }
        }

        /// <summary>
        /// The getter casts DataContext to DatabaseExplorerViewModel, so it returns null for any
        /// other DataContext type. The setter assigns DataContext, which triggers the
        /// DataContextChanged handler.
        /// </summary>
        public IDatabaseExplorerViewModel ViewModel
        {
            get { return DataContext as DatabaseExplorerViewModel; }
            set { DataContext = value; }
        }

        MessageBoxResult IDatabaseExplorerView.ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return WindowService.ShowMessageBox(messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Reads the live list box width on each call.
        /// </summary>
        public double ItemWidth
        {
            get { return listBox.ActualWidth; }
        }

        /// <summary>
        /// Makes cmd1 run cmd2 with the same parameter and take its CanExecute from cmd2. Bindings
        /// added this way are removed by CommandBindings.Clear in the Database setter.
        /// </summary>
        protected void BindCommand(System.Windows.Input.ICommand cmd1, System.Windows.Input.ICommand cmd2)
        {
            CommandBindings.Add(new CommandBinding(cmd1,
              (o2, e2) => cmd2.Execute(e2.Parameter),
              (o2, e2) => e2.CanExecute = cmd2.CanExecute(e2.Parameter)));
        }


        /// <summary>
        /// Forwards the view model's SelectedView changes to SelectedViewChanged subscribers; the
        /// check on the property name filters out every other property.
        /// </summary>
        private void SelectedViewChangedHandler(object o, PropertyChangedEventArgs e)
        {
            if (SelectedViewChanged != null && e.PropertyName == "SelectedView")
            {
                SelectedViewChanged(ViewModel.SelectedView);
            }

        }

        public BeldeVia.Training.IDatabase Database
        {
            get { return ViewModel?.Database; }
            set
            {
                // Detaches from the old view model before it is replaced, so stale changes no
                // longer raise SelectedViewChanged.
                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged -= SelectedViewChangedHandler;
                }

                (ViewModel as BeldeVia.UI.ViewModels.IViewModelBase)?.Cleanup();
                // Unregister removes both status-bar registrations made below, so repeated
                // assignments do not stack handlers.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
                CommandBindings.Clear();

                ViewKey viewToKeep = null;
                // When the old and new databases compare equal by Stream, including both being
                // null, the current SelectedView is carried over to the new view model.
                if (Database?.Stream == value?.Stream)
                {
                    viewToKeep = ViewModel?.SelectedView;
                }

                // Assigning ViewModel sets DataContext, so the DataContextChanged handler has
                // already run for the new view model before the following lines execute.
                ViewModel = ServiceLocator.Instance
                    .GetNewInstance<IDatabaseExplorerViewModelFactory>().Create(value, null);

                // If the factory returns null, the control is left with no view model and no
                // selection or status-bar handlers.
                if (ViewModel == null)
                    return;

                // try to honour falls where the same database is used updated.
                if (viewToKeep != null)
                {
                    ViewModel.SelectedView = viewToKeep;
                }

                ViewModel.PropertyChanged += SelectedViewChangedHandler;

                // Status-bar messages are ignored while the host has not supplied
                // StatusItemContainer.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AddToStatusBarMessage>(this, s =>
                {
                    if (StatusItemContainer != null)
                    {
                        StatusItemContainer.Add(s.Element);
                    }
                });

                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<RemoveFromStatusBarMessage>(this, s =>
                {
                    if (StatusItemContainer != null)
                    {
                        StatusItemContainer.Remove(s.Element);
                    }
                });
            }
        }

        public Training.Filter Filter
        {
            get { return (Training.Filter)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        public ViewKey SelectedView
        {
            get { return (ViewKey)GetValue(SelectedViewProperty); }
            set { SetValue(SelectedViewProperty, value); }
        }

        /// <summary>
        /// Reads and writes go straight to the view model, so using this property before a view
        /// model exists throws NullReferenceException.
        /// </summary>
        public System.Windows.Controls.Orientation Orientation
        {
            get { return this.ViewModel.Orientation; }
            set { this.ViewModel.Orientation = value; }
        }

        public bool IsExpertMode
        {
            get => ViewModel.IsExpertMode;
            // Read-only in practice: the value comes from the view model, and assigning it throws
            // NotSupportedException.
            set => throw new NotSupportedException();
        }

        public event SelectedViewChangedHandler SelectedViewChanged;
        public ItemCollection StatusItemContainer { get; set; }

        /// <summary>
        /// Applies the filter picked in the combo box when its drop-down closes; nothing happens if
        /// no item is selected.
        /// </summary>
        private void filterCmb_DropDownClosed(object sender, EventArgs e)
        {
            if (filterCmb.SelectedItem != null)
            {
                ViewModel.Filter = ((Filter)filterCmb.SelectedItem);
            }
        }

        private void sortCriteria_DropDownClosed(object sender, EventArgs e)
        {
            if (sortCriteriaComboBox.SelectedItem != null)
            {
                // Changes the current Filter object in place, storing the combo box's Text rather
                // than its SelectedItem, then runs Refresh so the list is re-sorted.
                var filter = ViewModel.Filter;
                filter.SortCriteria = sortCriteriaComboBox.Text;
                ViewModel.Refresh.Execute(null);
            }
        }

        private void ShowFilterInfoPopup(object sender, RoutedEventArgs e)
        {
            filterInfoPopup.IsOpen = true;
            e.Handled = true;
        }

        private void ShowDetailedFilterHelp(object sender, RoutedEventArgs e)
        {
            // Opens the hyperlink's NavigateUri as a new process.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo((e.Source as Hyperlink).NavigateUri.ToString()));
            e.Handled = true;
        }

        public void ScrollToSelectedView()
        {
            if (ViewModel != null && ViewModel.SelectedView != null)
            {
                // Only the selected items are searched, matched by SampleName against
                // SelectedView.
                var itemToScrollTo = listBox.SelectedItems.Cast<ViewItemViewModel>().Where(a => ((FrameKey)a.Key).SampleName.Equals(((FrameKey)ViewModel.SelectedView).SampleName))
                    .FirstOrDefault();
                listBox.ScrollIntoView(itemToScrollTo);
            }
        }

        private void UpdateComboBoxTextSource(object sender, KeyEventArgs e)
        {
            // Return commits the text typed into the filter combo box to its bound source straight
            // away, without waiting for the binding's own update trigger.
            if (e.Key == Key.Return)
            {
                var be = filterCmb.GetBindingExpression(ComboBox.TextProperty);
                be?.UpdateSource();
            }
        }

        private void Ignore(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse event handled stops it routing to parent elements.
            e.Handled = true;
        }
    }
}
