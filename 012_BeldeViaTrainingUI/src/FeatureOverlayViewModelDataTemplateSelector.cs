using System.Windows;
using System.Windows.Controls;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class FeatureOverlayViewModelDataTemplateSelector : BeldeVia.UI.FeatureOverlayViewModelDataTemplateSelector
    {
        /// <summary>
        /// Selects a specific <see cref="DataTemplate"/> based on the type of the specified item.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>Returns a <see cref="DataTemplate"/> or null. The default value is null.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A container that is not a FrameworkElement, or a null item, yields no template.
            if (!(container is FrameworkElement) || item == null)
                return null;

            // If LabeledFeatures is null the sum is null, the comparison is false, and the base
            // selector decides.
            if( item is ViewModels.IFeatureOverlayViewModel featureOverlayViewModel &&
                featureOverlayViewModel.Context.PreferSimpleGraphics &&
                (featureOverlayViewModel.Parent.Features.Count + featureOverlayViewModel.Parent.LabeledFeatures?.Count) > 100 &&
                SimplifiedFeatureOverlayDataTemplate != null )
            {
                return SimplifiedFeatureOverlayDataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
        /// <summary>
        /// While this is unset, the simplified template is never chosen.
        /// </summary>
        public DataTemplate SimplifiedFeatureOverlayDataTemplate { get; set; }
    }
}
