/*
 * Shows a hover tooltip as a WPF Popup, opening it only if the pointer is still over the element
 * after 300 ms and closing it once neither the element nor the popup is hovered. The caller sets
 * ElementEnter and calls Open and Close, while the popup's mouse handlers keep PopupEnter. While
 * the popup is open, a repeating timer retries Close and a global input hook clears it on a mouse
 * press outside any popup. Each open and close is announced on the MVVM Light messenger as a
 * PropertyChangedMessage for IsOpen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.UI
{
    public class ToolTipPopup : ViewModelBase
    {
        /// <summary>
        /// Shared by all instances; set 300 ms after a popup opens, and reset to null by any
        /// instance's Clear.
        /// </summary>
        public static ToolTipPopup CurrentToolTip;

        public bool ElementEnter { get; set; }
        public bool PopupEnter { get; set; }
        /// <summary>
        /// Set from the start of Open until 300 ms after the popup opens, or until the open delay
        /// ends without opening; Open returns at once while it is set.
        /// </summary>
        public bool IsShowing { get; private set; }

        Popup _popup;
        /// <summary>
        /// Replaced on each popup MouseEnter, so a newer MouseEnter can cancel a pending 500 ms
        /// leave delay.
        /// </summary>
        CancellationTokenSource _popupLeaveDelayCancelTokenSource = null;
        const int _popupOpenDelayTime = 300;// Popup打开延时时间
        const int _popupCloseDelayTime = 300;// Popup关闭延时时间

        /// <summary>
        /// Ticks every 300 ms while the popup is open, and each tick starts a Close.
        /// </summary>
        DispatcherTimer _closeTimer; //关闭计时器

        //UI元素打开
        public async void Open(ContentControl contentControl, object dataContext)
        {
            if (IsShowing) return;

            if (CurrentToolTip?._popup?.IsOpen == true) //只有一个ToolTip同时显示
                CurrentToolTip.Clear();

            IsShowing = true;
            await Task.Delay(_popupOpenDelayTime); //延时打开

            if (ElementEnter) //延时后鼠标仍然悬停在UI元素上，才打开Popup
            {
                //创建，打开Popup
                _popup = CreatePopup(contentControl, dataContext);
                _popup.MouseEnter += Popup_MouseEnter;
                _popup.MouseLeave += Popup_MouseLeave;
                MessengerInstance.Send(new PropertyChangedMessage<bool>(_popup.IsOpen, true, nameof(_popup.IsOpen)));
                _popup.IsOpen = true;

                // Watches all application input so that a click outside the popup can close it;
                // Clear removes this handler.
                InputManager.Current.PostProcessInput += Current_PostProcessInput;

                await Task.Delay(_popupCloseDelayTime); //延时后标志设置为未显示
                IsShowing = false;

                CurrentToolTip = this;

                //延时关闭本ToolTip
                _closeTimer = new DispatcherTimer(DispatcherPriority.Normal);
                _closeTimer.Interval = TimeSpan.FromMilliseconds(_popupCloseDelayTime);
                _closeTimer.Tick += _closeTimer_Tick;
                _closeTimer.Start();
            }
            else
            {
                IsShowing = false;
            }
        }

        //关闭Popup
        public async void Close(int delay = _popupCloseDelayTime)
        {
            // Waiting before the flags are rechecked lets the pointer move from the element onto
            // the popup without the popup closing.
            await Task.Delay(delay);

            if (!ElementEnter && !PopupEnter)
            {
                ResetCloseTimer();

                if (_popup != null)
                {
                    MessengerInstance.Send(new PropertyChangedMessage<bool>(_popup.IsOpen, false, nameof(_popup.IsOpen)));
                    _popup.IsOpen = false;
                }

                IsShowing = false;
                Clear();
            }
        }

        //清楚资源
        public void Clear()
        {
            ResetCloseTimer();

            if (_popup != null)
            {
                _popup.Child = null;
                _popup.MouseEnter -= Popup_MouseEnter;
                _popup.MouseLeave -= Popup_MouseLeave;
                MessengerInstance.Send(new PropertyChangedMessage<bool>(_popup.IsOpen, false, nameof(_popup.IsOpen)));
                _popup.IsOpen = false;
                _popup = null;
            }

            InputManager.Current.PostProcessInput -= Current_PostProcessInput;

            //重置鼠标进入UI元素标志
            ElementEnter = false;
            PopupEnter = false;
            IsShowing = false;

            if (_popupLeaveDelayCancelTokenSource != null)
            {
                _popupLeaveDelayCancelTokenSource.Dispose();
                _popupLeaveDelayCancelTokenSource = null;
            }

            if (CurrentToolTip != null)
            {
                CurrentToolTip = null;
            }
        }

        //创建Popup
        private Popup CreatePopup(ContentControl contentControl, object dataContext)
        {
            //只有一个ToolTip同时显示
            CurrentToolTip?.Clear();

            //创建Popup
            contentControl.DataContext = dataContext;
            // Placed at the mouse pointer. The child is a new ContentControl that takes the given
            // control's Content and Template, and dataContext is set on both controls.
            var popup = new Popup()
            {
                AllowsTransparency = true,
                Placement = PlacementMode.MousePoint,
                Child = new ContentControl()
                {
                    Content = contentControl.Content,
                    Template = contentControl.Template,
                    DataContext = dataContext
                }
            };

            return popup;
        }

        //重置关闭计时器
        private void ResetCloseTimer()
        {
            if (_closeTimer != null)
            {
                _closeTimer.Stop();
                _closeTimer.Tick -= _closeTimer_Tick;
                _closeTimer = null;
            }
        }

        //计时器关闭
        void _closeTimer_Tick(object sender, EventArgs e)
        {
            Close(_popupCloseDelayTime);
        }

        //点击弹窗外关闭弹窗
        void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
        {
            if (_popup == null) return;

            if (e.StagingItem.Input.RoutedEvent == Mouse.MouseDownEvent && _popup?.IsOpen == true)
            {
                // A null result means the press landed outside every popup, so this tooltip is
                // cleared.
                if (FindPopupControl(e.StagingItem.Input.OriginalSource as DependencyObject) == null)
                {
                    Clear();
                }
            }
        }

        /// <summary>
        /// Walks up the visual parents, starting from the control's parent, and returns the first
        /// one whose logical parent is a Popup, or null. Any Popup counts, not only this tooltip's.
        /// </summary>
        private DependencyObject FindPopupControl(DependencyObject control)
        {
            if (control == null) return null;

            var p = VisualTreeHelper.GetParent(control);
            while (p != null)
            {
                var o = LogicalTreeHelper.GetParent(p);
                if (o is Popup)
                    break;
                p = VisualTreeHelper.GetParent(p);
            }

            return p;
        }

        //鼠标进入弹窗
        void Popup_MouseEnter(object sender, MouseEventArgs e)
        {
            // Cancelling stops an earlier MouseLeave delay from resetting PopupEnter after the
            // pointer has come back.
            _popupLeaveDelayCancelTokenSource?.Cancel();
            _popupLeaveDelayCancelTokenSource = new CancellationTokenSource();

            PopupEnter = true;
        }

        //鼠标离开弹窗
        async void Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) //鼠标左键单击不触发
                return;
            if (e.RightButton == MouseButtonState.Pressed) //鼠标右键单击不触发
                return;

            // PopupEnter clears only if the pointer stays out for 500 ms; a MouseEnter during that
            // time cancels the token, and the resulting exception is ignored.
            try
            {
                await Task.Delay(500, _popupLeaveDelayCancelTokenSource.Token);

                PopupEnter = false;
            }
            catch (OperationCanceledException)
            {}
        }
    }
}
