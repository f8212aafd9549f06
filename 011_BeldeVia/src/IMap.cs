namespace BeldeVia
{
    /// <summary>
    /// Represents a Map result (e.g. HeatMap)
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Map name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Data
        /// </summary>
        IImage Data { get; }

        /// <summary>
        /// Scale factor, image size = Toolsize / Scale
        /// </summary>
        double Scale { get; }

        /// <summary>
        /// Defines the color of the map
        /// </summary>
        string Color { get; }
    }
}
