using System.Windows.Controls;
using System.Windows.Markup;

namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// A scroll viewer around a zoom and pan control; content given in XAML goes into the zoom
  /// control.
  /// </summary>
  [ContentProperty(nameof(ZoomContent))]
  public class ZoomControlScrollViewer : ScrollViewer
  {
    public ZoomControlScrollViewer()
    {
      HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
      VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
      Content = ZoomAndPanContent;
    }

    public ZoomAndPanControl ZoomAndPanContent { get; } = new ZoomAndPanControl();

    public object ZoomContent
    {
      get => ZoomAndPanContent.Content;
      set => ZoomAndPanContent.Content = value;
    }
  }
}
