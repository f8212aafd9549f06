namespace PluginResources.ReportCreator {
    /// <summary>Strongly typed access to Resources.resx (report creator plug-in texts).</summary>
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("PluginResources.ReportCreator.Resources", typeof(Resources).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string CreateDatabaseReport => ResourceManager.GetString("CreateDatabaseReport", Culture);
        public static string CreateReport => ResourceManager.GetString("CreateReport", Culture);
        public static string CreatesAReportOfTheResultsInTheCurrentDatabaseIt => ResourceManager.GetString("CreatesAReportOfTheResultsInTheCurrentDatabaseIt", Culture);
        public static string ReportCreator => ResourceManager.GetString("ReportCreator", Culture);
    }
}
