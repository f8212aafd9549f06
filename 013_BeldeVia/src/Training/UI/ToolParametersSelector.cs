/*
 * Picks a data template for tool parameter objects by the interface they implement, testing Blue,
 * then Red, then Green. An object implementing several gets the first match, and anything else
 * gets null.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    class ToolParametersSelector : DataTemplateSelector
    {
        public DataTemplate Blue { get; set; }
        public DataTemplate Red { get; set; }
        public DataTemplate Green { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var param = item as IToolParameters;
            if (param != null)
            {
                if (param is IBlueToolParameters)
                    return Blue;
                if (param is IRedToolParameters)
                    return Red;
                if (param is IGreenToolParameters)
                    return Green;
            }
            return null;
        }
    }
}
