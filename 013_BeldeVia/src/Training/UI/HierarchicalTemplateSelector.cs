using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Select template for a tool chain.
    /// </summary>
    public class HierarchicalTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The tool template.
        /// </summary>
        public HierarchicalDataTemplate Template { get; set; }

        /// <summary>
        /// Always returns the same resource, whatever the item is; the Template property is not
        /// used here.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches up the element tree from the container and throws if
            // "toolTemplate" is missing.
            return (container as FrameworkElement).FindResource("toolTemplate") as DataTemplate;
        }
    }
}
