/*
 * Template selectors that choose DataTemplates from resources by looking them up from the
 * container element. ToolFilterToolTipSelector picks a tooltip by tool type, ActionSelector picks
 * a menu template by view model type, and ToolTypeSelector reads a tool type from a database
 * summary XML document and picks an overview template for the blue, red or green family.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Tool types that share a tooltip collapse onto one resource key per colour, e.g. every red
    /// type (product variant and quick high detail too) uses "RedLegacyFilterToolTip"; items that
    /// are not tools, and tools of Unknown type, get the generic "FilterToolTip".
    /// </summary>
    class ToolFilterToolTipSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ITool tool && tool.Type != ToolType.Unknown)
            {
                var type = tool.Type;

                // BlueRead shares the Blue tooltip. Colour tests are applied in this order, so a
                // type that tests as green maps to GreenLegacy before the red test is reached.
                if (type == ToolType.BlueRead)
                    type = ToolType.Blue;
                else if (type.IsGreen())
                    type = ToolType.GreenLegacy;
                else if (type.IsRed())
                    type = ToolType.RedLegacy;

                // The resource key is built from the enum name; for example, Blue yields
                // "BlueFilterToolTip". FindResource throws if no resource has that key.
                return (container as FrameworkElement).FindResource($"{type}FilterToolTip") as DataTemplate;
            }

            return (container as FrameworkElement).FindResource("FilterToolTip") as DataTemplate;
        }
    }

    public class ActionSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only ToolDatabaseExplorerViewModel items get the tool menu; any other item,
            // including null, gets the database menu.
            if (item is ToolDatabaseExplorerViewModel)
            {
                return (container as FrameworkElement).FindResource("DatabaseExplorerMenuTemplate") as DataTemplate;
            }

            return (container as FrameworkElement).FindResource("DatabaseExplorerDatabaseMenuTemplate") as DataTemplate;
        }
    }

    class ToolTypeSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var xmlDocument = item as XmlDocument;
            // Items that are not XmlDocuments get no template.
            if (xmlDocument == null) return null;

            // The tool type comes from the type attribute at database_summary/tool; when that node
            // is missing, null is passed to Parse.
            switch (ToolTypeExt.Parse(xmlDocument.SelectSingleNode("database_summary/tool/@type")?.Value))
            {
                case ToolType.Blue:
                case ToolType.BlueRead:
                    return (container as FrameworkElement).FindResource("BlueDatabaseOverviewTemplate") as DataTemplate;

                case ToolType.RedLegacy:
                case ToolType.RedStandard:
                // AnomalyDetection shares the red overview template.
                case ToolType.AnomalyDetection:
                case ToolType.RedProductVariant:
                case ToolType.ProductVariant_RedOrder_Dynamic:
                case ToolType.RedHighDetailQuick:
                    return (container as FrameworkElement).FindResource("RedDatabaseOverviewTemplate") as DataTemplate;

                case ToolType.GreenLegacy:
                case ToolType.GreenStandard:
                case ToolType.GreenProductVariant:
                case ToolType.GreenHighDetailQuick:
                    return (container as FrameworkElement).FindResource("GreenDatabaseOverviewTemplate") as DataTemplate;

                default:
                    // Types not listed here, such as Unknown, get no template.
                    return null;
            }
        }
    }
}
