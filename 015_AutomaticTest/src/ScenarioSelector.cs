/*
 * Picks a WPF data template for a step by using the item's Content text as a key into
 * ResourceDictionary, and returns null when no template applies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AutomaticTest.Model;
using AutomaticTest.Interface;
using ISample = AutomaticTest.Interface.ISample;
using BeldeVia;
using BeldeVia.UI;
using BeldeVia.Training;
using BeldeVia.Training.UI;
namespace AutomaticTest
{
    public class ScenarioSelector : DataTemplateSelector
    {
        public ResourceDictionary ResourceDictionary { get; set; }

        /// <inheritdoc />
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            ISample sample = item as ISample;
            if (element != null && sample != null)
            {
                // ResourceDictionary must be assigned before use, and a matching entry that is not
                // a DataTemplate also yields null.
                if (ResourceDictionary.Contains(sample.Content))
                {
                    return ResourceDictionary[sample.Content] as DataTemplate;
                }
            }
            return null;
        }
    }
}
