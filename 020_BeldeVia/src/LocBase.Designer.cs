namespace BeldeVia
{
    /// <summary>
    /// Strings of this assembly, looked up in LocBase.resx.
    /// </summary>
    internal class LocBase
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("BeldeVia.LocBase", typeof(LocBase).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to The pixel format {0} is not supported..
        /// </summary>
        internal static string Error_BitmapSourceUnsupportedPixelFormat => ResourceManager.GetString("Error_BitmapSourceUnsupportedPixelFormat", Culture);
    }
}
