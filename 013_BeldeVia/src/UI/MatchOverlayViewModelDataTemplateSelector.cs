/*
 * Picks the XAML data template for a match overlay view model by the interface it implements,
 * choosing from three templates set as properties. Checks run in the order node, read, layout, so
 * an item implementing more than one interface gets the first that matches. A null item, a
 * container that is not a FrameworkElement, or an item matching none of the three gets null.
 */
using System.Windows;
using System.Windows.Controls;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class MatchOverlayViewModelDataTemplateSelector : DataTemplateSelector
{
    #region Overrides of DataTemplateSelector

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement && item != null)
        {
            if (item is INodeMatchOverlayViewModel)
            {
                return NodeMatchOverlayViewModelDataTemplate;
            }

            if (item is IReadMatchOverlayViewModel)
            {
                return ReadMatchOverlayViewModelDataTemplate;
            }

            if (item is ILayoutMatchOverlayViewModel)
            {
                return LayoutMatchOverlayViewModelDataTemplate;
            }
        }

        return null;
    }

    #endregion

    #region Public Properties

    public DataTemplate NodeMatchOverlayViewModelDataTemplate { get; set; }
    public DataTemplate ReadMatchOverlayViewModelDataTemplate { get; set; }
    public DataTemplate LayoutMatchOverlayViewModelDataTemplate { get; set; }

    #endregion
}
