/*
 * Keeps list-item expanders in step with selection and reports selection and focus changes as
 * SelectionChangedMessage through MVVM Light's default Messenger. In the step list, the item that
 * lost selection is collapsed and unchecked and the item that gained it is expanded, checked and
 * broadcast. The scenario list takes focus, scrolls to its current item and broadcasts it. Two
 * focus handlers send messages that carry only IsBefore. When the tests DataGrid loads, it is
 * handed to the TestWindowViewModel held in DataContext.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using AutomaticTest.Interface;

namespace AutomaticTest.View
{
    /// <summary>
    /// TestWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TestWindow : Window
    {
        public TestWindow()
        {
            InitializeComponent();
        }
        #region Control Event
        private void unitTestList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only single-item changes are handled; a change that removes or adds several items at
            // once leaves expanders and IsChecked untouched.
            if (e.RemovedItems != null && e.RemovedItems.Count == 1)
            {
                Model.StepSample RemoveStep = e.RemovedItems[0] as Model.StepSample;
                if (RemoveStep != null)
                {
                    ListBox listBox = sender as ListBox;
                    // Cast throws unless every item in ItemsSource is a StepSample; the index is
                    // used to find the item's generated container.
                    var list = listBox.ItemsSource.Cast<Model.StepSample>().ToList();
                    int index = list.IndexOf(RemoveStep);

                    // ContainerFromIndex gives null when the item has no container, as with a
                    // virtualized row off screen, and then neither the expander nor IsChecked
                    // changes.
                    ListBoxItem listBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                    Expander expander = listBoxItem != null ? VisualTreeHelperUtil.FindChild<Expander>(listBoxItem) : null;
                    if (expander != null)
                    {
                        expander.IsExpanded = false;
                        RemoveStep.IsChecked = false;
                    }
                }
            }

            if (e.AddedItems != null && e.AddedItems.Count == 1)
            {
                Model.StepSample addStep = e.AddedItems[0] as Model.StepSample;
                if (addStep != null)
                {
                    ListBox listBox = sender as ListBox;
                    var list = listBox.ItemsSource.Cast<Model.StepSample>().ToList();
                    int index = list.IndexOf(addStep);

                    ListBoxItem listBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                    Expander expander = listBoxItem != null ? VisualTreeHelperUtil.FindChild<Expander>(listBoxItem) : null;
                    if (expander != null)
                    {
                        expander.IsExpanded = true;
                        addStep.IsChecked = true;
                    }

                    // The message is still sent for the new item when its expander could not be
                    // found.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ViewModel.SelectionChangedMessage()
                    {
                        ChangedTarget = addStep,
                    });
                }
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            scenariosList.Focus();
            scenariosList.ScrollIntoView(scenariosList.SelectedItem);

            // ChangedTarget is null when nothing is selected or the selected item is not a
            // StepSample.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ViewModel.SelectionChangedMessage()
            {
                ChangedTarget = scenariosList.SelectedItem as Model.StepSample,
            });

        }

        private void ContentControl_GotFocus_Before(object sender, RoutedEventArgs e)
        {
            // ChangedTarget stays null; receivers can tell these two focus handlers apart only by
            // IsBefore.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ViewModel.SelectionChangedMessage()
            {
                 IsBefore = true
            });
        }

        private void ContentControl_GotFocus_After(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ViewModel.SelectionChangedMessage()
            {
                 IsBefore = false
            });
        }

        private void testCaseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }

            // Without a TestWindowViewModel as DataContext, the grid is not passed on and the view
            // model's TestsDataGrid keeps its earlier value.
            var viewModel = this.DataContext as ViewModel.TestWindowViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.TestsDataGrid = sender as DataGrid;
        }

        #endregion
    }
}
