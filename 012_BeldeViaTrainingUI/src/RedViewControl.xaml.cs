/*
 * Tells a click from a drag on the red view. Pressing the left button installs temporary move and
 * release handlers, and any mouse move before release turns the gesture into a drag. A click runs
 * LabelView in preview mode or when more than one label is known, otherwise ToggleLabel.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RedViewControl.xaml
    /// </summary>
    public partial class RedViewControl : UserControl
    {
        public RedViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="RedViewControl"/> is a view for the <see cref="IRedViewOverlayViewModel"/> and
        /// will always get a view model of this type.
        /// </summary>
        public IRedViewOverlayViewModel ViewModel => (IRedViewOverlayViewModel)DataContext;

        private void RedViewControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var thisControl = sender as Grid;
            bool cancel = false;

            MouseEventHandler mouseMoveHandler = (o2, a2) =>
            {
                cancel = true;
            };

            // Assigned after declaration so the lambda can unsubscribe itself. Both handlers are
            // removed on release, so each press gets a fresh pair.
            MouseButtonEventHandler mouseUpHandler = null;
            mouseUpHandler = (o2, a2) =>
            {
                thisControl.MouseMove -= mouseMoveHandler;
                thisControl.MouseLeftButtonUp -= mouseUpHandler;
                if (!cancel)
                {
                    // A null KnownLabels makes the comparison false, which selects ToggleLabel.
                    if (ViewModel.IsPreviewMode || ViewModel.KnownLabels?.Count > 1)
                        ViewModel.LabelView.Execute(null);
                    else
                        ViewModel.ToggleLabel.Execute(null);
                }
            };

            thisControl.MouseMove += mouseMoveHandler;
            thisControl.MouseLeftButtonUp += mouseUpHandler;
        }

        private void ListBox_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops an enclosing scroll viewer from scrolling the item
            // into view.
            e.Handled = true;
        }
    }
}
