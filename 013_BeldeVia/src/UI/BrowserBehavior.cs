/*
 * Pushes string content into a WebBrowser each time the attached value changes; targets other than
 * WebBrowser are ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.UI
{
    /// <summary>
    /// Attached property that shows bound HTML content in a WebBrowser.
    /// </summary>
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached(
            "Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        private static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = dependencyObject as WebBrowser;
            // A null or non-string value is replaced by a non-breaking space, so clearing the
            // binding shows a blank page instead of passing null to NavigateToString.
            webBrowser?.NavigateToString(e.NewValue as string ?? "&nbsp;");
        }
    }
}
