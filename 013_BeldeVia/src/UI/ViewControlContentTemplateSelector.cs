/*
 * Selects the view template for a view overlay view model, testing the blue, red and green
 * interfaces in that order, so the first interface an item implements wins. A null item, a
 * container that is not a FrameworkElement, or an item matching none of the three gets null.
 */
using System.Windows;
using System.Windows.Controls;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class ViewControlContentTemplateSelector : DataTemplateSelector
{
    #region Overrides of DataTemplateSelector

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement && item != null)
        {
            if (item is IBlueViewOverlayViewModel) return BlueViewDataTemplate;
            if (item is IRedViewOverlayViewModel) return RedViewDataTemplate;
            if (item is IGreenViewOverlayViewModel) return GreenViewDataTemplate;
        }
        return null;
    }
    #endregion

    #region Public Properties

    public DataTemplate BlueViewDataTemplate { get; set; }

    public DataTemplate RedViewDataTemplate { get; set; }
    public DataTemplate GreenViewDataTemplate { get; set; }
    #endregion
}
