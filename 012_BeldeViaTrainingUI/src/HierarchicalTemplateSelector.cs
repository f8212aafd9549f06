/*
 * Picks the data template for every item by looking up the resource keyed "toolTemplate" through
 * the container's resource chain, whatever the item is.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    public class HierarchicalTemplateSelector : DataTemplateSelector
    {
        public HierarchicalDataTemplate Template { get; set; }

        public override DataTemplate
        SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            return element.FindResource("toolTemplate") as DataTemplate;
        }
    }
}
