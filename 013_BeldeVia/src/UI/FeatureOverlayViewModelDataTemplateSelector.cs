/*
 * Picks between the read and the general feature overlay templates for a feature overlay view
 * model. The read interface is tested first, so an item implementing both gets
 * ReadFeatureOverlayDataTemplate; a null item, a container that is not a FrameworkElement, or an
 * item with neither interface gets null.
 */
using System.Windows;
using System.Windows.Controls;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class FeatureOverlayViewModelDataTemplateSelector : DataTemplateSelector
{
    #region Overrides of DataTemplateSelector

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement && item != null)
        {
            if (item is IReadFeatureOverlayViewModel)
            {
                return ReadFeatureOverlayDataTemplate;
            }

            if (item is IFeatureOverlayViewModel)
            {
                return FeatureOverlayDataTemplate;
            }
        }

        return null;
    }
    #endregion

    #region Public Properties

    public DataTemplate ReadFeatureOverlayDataTemplate { get; set; }

    public DataTemplate FeatureOverlayDataTemplate { get; set; }
    #endregion

}
