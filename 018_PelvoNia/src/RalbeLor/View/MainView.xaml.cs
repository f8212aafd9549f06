/*
 * Code-behind for the main window: a click on a row's checkbox flips that row's
 * IHighDetailModel.IsChecked, adds or removes the model in the grid's selection to match, and then
 * calls CheckData on the window's IMainViewModel. On closing, the window asks the view model to
 * cancel an unfinished task, and stays open when CancelTask returns false. The _isClosing flag
 * makes repeated Closing events run that check only once per close attempt.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

using RalbeLor.Interface;
using System.Windows.Controls;

namespace RalbeLor.View
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Set on the first pass through Window_Closing so the cancel check runs once; it is
        /// cleared again when cancellation fails, so the next close attempt checks anew.
        /// </summary>
        private bool _isClosing = false;

        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 切换复选框，添加了功能：复选框选中行
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.Source != null)
                {
                    // Handling the preview click stops the CheckBox from toggling itself, because
                    // IsChecked is flipped by hand below.
                    e.Handled = true;
                    FrameworkElement fressource = e.Source as FrameworkElement;
                    IHighDetailModel model = fressource.DataContext as IHighDetailModel;

                    if (!model.IsChecked)
                    {
                        // 若未选中，通过选中此单元格的方式选中一行
                        model.IsChecked = true;

                        // 这是我们自己添加的逻辑：模拟鼠标点击表格行的逻辑
                        if (suaDataGrid.SelectedItems != null && !suaDataGrid.SelectedItems.Contains(model))
                        { 
                            suaDataGrid.SelectedItems.Add(model);
                        }

                        // The row's index locates its generated container, which then receives the
                        // focus move below.
                        int index = suaDataGrid.Items.IndexOf(model);
                        DataGridRow row1 = (DataGridRow)suaDataGrid.ItemContainerGenerator.ContainerFromIndex(index);
                        object item = suaDataGrid.Items[index];
                        suaDataGrid.ScrollIntoView(item);
                        // 设置跳转到下一行，否则会碰到选中时无法取消选中的bug
                        row1.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    else
                    {
                        // 取消选中行
                        model.IsChecked = false;

                        // 这是我们自己添加的逻辑：模拟鼠标点击表格行的逻辑
                        if (suaDataGrid.SelectedItems != null && suaDataGrid.SelectedItems.Contains(model))
                        {
                            suaDataGrid.SelectedItems.Remove(model);
                        }
                    }

                    // This runs after both branches, so every toggle is reported to the view
                    // model.
                    var vm = this.DataContext as IMainViewModel;
                    vm.CheckData(); // 更新导出按钮
                }
            }
            catch (Exception)
            {
                // 如果处理不对，则交给上层处理
                e.Handled = false;
            }
        }

        /// <summary>
        /// 关闭视窗事件，是否强制结束导出，如果是则取消
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_isClosing == false)
            {
                _isClosing = true;

                // 关闭窗口时，如果进度条能能在运行，则强制取消任务
                var viewModel = this.DataContext as IMainViewModel;
                // A hidden running indicator means no task is active, so closing goes ahead with
                // no cancel attempt.
                if(viewModel.Running == Visibility.Hidden)
                {
                    return;
                }

                if (viewModel.IsCompleted == false)
                {
                    // Only an unfinished task is cancelled, and CancelTask's result decides
                    // whether the close may continue.
                    bool flag = viewModel.CancelTask();
                    if (flag == false)
                    {
                        _isClosing = false;
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
