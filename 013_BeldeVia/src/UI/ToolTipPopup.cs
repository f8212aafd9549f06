/*
 * Shows a hover popup for a content control after a 300 ms delay, with the static CurrentToolTip
 * marking the instance whose popup is open. ElementEnter is never set true in this class, so the
 * code tracking the hovered element sets and clears it around Open and Close; the popup's own
 * mouse handlers maintain PopupEnter. After opening, a repeating timer keeps calling Close, which
 * hides the popup only when neither flag is set. A global input hook also clears the popup on any
 * mouse-down outside a popup.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace BeldeVia.UI
{
    public class ToolTipPopup : ViewModelBase
    {
        /// <summary>
        /// Instance that owns the open popup, shared by every ToolTipPopup and reset to null by any
        /// instance's Clear, even when it refers to another instance.
        /// </summary>
        public static ToolTipPopup CurrentToolTip;

        private Popup _popup;
        private CancellationTokenSource _popupLeaveDelayCancelTokenSource;
        private const int _popupOpenDelayTime = 300;
        private const int _popupCloseDelayTime = 300;
        private DispatcherTimer _closeTimer;

        public bool ElementEnter { get; set; }
        public bool PopupEnter { get; set; }
        public bool IsShowing { get; private set; }

        public ToolTipPopup()
        {
        }

        /// <summary>
        ///  打开Popup
        /// </summary>
        public async void Open(ContentControl contentControl, object dataContext)
        {
            // IsShowing is true from here until about 600 ms later, covering both 300 ms delays,
            // so repeated Open calls in that window return at once.
            if (IsShowing == true) return;

            //如果已有Popup打开，则先关闭
            if (CurrentToolTip?._popup?.IsOpen == true)
            {
                //先关闭之前的popup
                CurrentToolTip.Clear();
            }

            IsShowing = true;
            await Task.Delay(_popupOpenDelayTime);
            // The element must still be hovered after the wait; if the caller cleared ElementEnter
            // meanwhile, no popup is created.
            if (ElementEnter)
            {
                _popup = CreatePopup(contentControl, dataContext);
                _popup.MouseEnter += Popup_MouseEnter;
                _popup.MouseLeave += Popup_MouseLeave;
                // Announced before opening, with the current IsOpen (false for a new popup) as old
                // value, true as new value, and "IsOpen" as property name.
                MessengerInstance.Send(new PropertyChangedMessage<bool>(_popup.IsOpen, true, nameof(_popup.IsOpen)));
                _popup.IsOpen = true;
                // Watches all input processed in the application to catch clicks outside the
                // popup; Clear removes this handler.
                InputManager.Current.PostProcessInput += Current_PostProcessInput;
                await Task.Delay(_popupCloseDelayTime);
                IsShowing = false;

                //这里要用 “唯一所有权” 的原则去判断，其实当前的popup的打开是属于最新的
                //而如果popup的鼠标快速来回，而上一个最新的应该是属于上一个元素的
                //因此，popup的打开实际上不一定由最新的Open()申请而来
                //所以这里先给采用所有权的方式
                CurrentToolTip = this;

                //还要开始timer 用来关闭Popup
                _closeTimer = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = TimeSpan.FromMilliseconds(_popupCloseDelayTime)
                };
                // Ticks every 300 ms until ResetCloseTimer, and each tick starts a Close that
                // checks the flags 300 ms later, so once both are false the popup hides within
                // about 600 ms.
                _closeTimer.Tick += _closeTimer_Tick;
                _closeTimer.Start();
            }
            else
            {
                IsShowing = false;
            }
        }

        /// <summary>
        ///  关闭Popup
        /// </summary>
        public async void Close(int delay = _popupCloseDelayTime)
        {
            // Both flags are read only after the delay, so re-entering the element or popup during
            // it prevents this close.
            await Task.Delay(delay);
            if (ElementEnter == false && PopupEnter == false)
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

        /// <summary>
        /// 清除Popup
        /// </summary>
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

        /// <summary>
        ///  创建ContentControl Popup
        /// </summary>
        /// <param name="contentControl"></param>
        /// <param name="dataContext"></param>
        private Popup CreatePopup(ContentControl contentControl, object dataContext)
        {
            // Cleared again here because another instance may have opened its popup during this
            // one's 300 ms wait.
            if (CurrentToolTip != null)
            {
                CurrentToolTip.Clear();
            }

            contentControl.DataContext = dataContext;

            // The popup, placed at the mouse pointer, hosts a new ContentControl reusing the
            // supplied control's content and template rather than the control itself.
            var popup = new Popup
            {
                AllowsTransparency = true,
                Placement = PlacementMode.MousePoint,
                Child = new ContentControl
                {
                    Content = contentControl.Content,
                    Template = contentControl.Template,
                    DataContext = dataContext
                }
            };

            return popup;
        }

        private void ResetCloseTimer()
        {
            if (_closeTimer != null)
            {
                _closeTimer.Stop();
                _closeTimer.Tick -= _closeTimer_Tick;
                _closeTimer = null;
            }
        }

        private void _closeTimer_Tick(object sender, EventArgs e)
        {
            Close(_popupCloseDelayTime);
        }

        //确定外部鼠标点击事件，关闭popup
        private void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
        {
            if (_popup == null) return;

            // Only mouse-down events while the popup is open matter; a click inside any popup
            // keeps it.
            if (e.StagingItem.Input.RoutedEvent == Mouse.MouseDownEvent && _popup?.IsOpen == true)
            {
                //如果不是在popup里面的话触发了鼠标点击
                if (FindPopupControl(e.StagingItem.Input.OriginalSource as DependencyObject) == null)
                {
                    Clear();
                }
            }
        }
        //是否在popup里
        private DependencyObject FindPopupControl(DependencyObject control)
        {
            if (control == null)
            {
                return null;
            }

            // Walks visual parents starting above the clicked element and stops at the first
            // visual whose logical parent is a Popup, returning it; reaching the root yields null,
            // meaning the click was outside every popup.
            DependencyObject visual = VisualTreeHelper.GetParent(control);
            while (visual != null)
            {
                DependencyObject logicalParent = LogicalTreeHelper.GetParent(visual);
                if (logicalParent is Popup)
                {
                    break;
                }
                else
                {
                    visual = VisualTreeHelper.GetParent(visual);
                }
            }

            return visual;
        }

        /******************** Popup Handle ********************/
        private void Popup_MouseEnter(object sender, MouseEventArgs e)
        {
            // Cancelling the old token aborts a pending leave delay, so PopupEnter stays true when
            // the mouse comes back within 500 ms.
            _popupLeaveDelayCancelTokenSource?.Cancel();
            _popupLeaveDelayCancelTokenSource = new CancellationTokenSource();
            PopupEnter = true;
        }

        private async void Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving with a mouse button held keeps PopupEnter as it is.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed) return;

            try
            {
                //500是为了防止lost focus后，一时没触发到PopupEnter=true
                await Task.Delay(_popupCloseDelayTime + 200, _popupLeaveDelayCancelTokenSource.Token);
                // Reached only after 300 + 200 = 500 ms without re-entry; cancellation is
                // swallowed below.
                PopupEnter = false;
            }
            catch (OperationCanceledException) { }
        }
    }
}
