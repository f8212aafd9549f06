/*
 * List box item container that turns the item's View into an overlay view model for drawing. The
 * View property is bound asynchronously to the item data, and its change callback either creates a
 * new IViewOverlayViewModel through the ServiceLocator factory or re-initializes the existing one,
 * and the template can then bind to ViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class DatabaseExplorerListBoxItem : ListBoxItem
    {
        public DatabaseExplorerListBoxItem()
        {
            // IsAsync fetches "View" from the item data off the UI thread, so the container shows
            // before the view is available.
            SetBinding(ViewProperty, new Binding("View") { IsAsync = true });
        }

        public IView View
        {
            get => (IView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public IViewOverlayViewModel ViewModel
        {
            get => (IViewOverlayViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(IView), typeof(DatabaseExplorerListBoxItem),
                new PropertyMetadata(null, (o, e) =>
                    {
                        var That = o as DatabaseExplorerListBoxItem;
                        var oldValue = e.OldValue as IView;
                        var newValue = e.NewValue as IView;
                        if (newValue != null)
                        {
                            // A new overlay view model is created only for the first view or when
                            // the runtime type changes; a view of the same type is passed to
                            // Initialize instead. A null new value leaves ViewModel as it was.
                            if (oldValue == null || oldValue.GetType() != newValue.GetType())
                            {
                                That.ViewModel = ServiceLocator.Instance.GetNewInstance<IViewOverlayViewModelFactory>()
                                    .Create(null, null, newValue, null, new DatabaseExplorerDrawingContext { ShowLabels = true, AsyncLoading = true, PreferSimpleGraphics = true });
                            }
                            else if (That.ViewModel != null)
                            {
                                That.ViewModel.Initialize(newValue);
                            }
                        }
                    }));

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IViewOverlayViewModel), typeof(DatabaseExplorerListBoxItem),
                new PropertyMetadata(null));
    }
}
