namespace BeldeVia.UI.ViewModels
{
    /// <summary>
    /// Selection box drawn around a region, in view pixels; IsLabeled tells which list the region
    /// was picked from.
    /// </summary>
    public class RegionBoundingBoxModel
    {
        public RegionBoundingBoxModel(double x, double y, double width, double height, bool isLabeled)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            IsLabeled = isLabeled;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
        public bool IsLabeled { get; }
    }
}
