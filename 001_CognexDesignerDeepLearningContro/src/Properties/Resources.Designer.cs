namespace Cognex.Designer.DeepLearning.Controls.VisionPro.Properties
{
    /// <summary>
    /// Strongly typed access to the command texts in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Cognex.Designer.DeepLearning.Controls.VisionPro.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        internal static string OpenTrainingWorkspace => ResourceManager.GetString("OpenTrainingWorkspace", resourceCulture);
        internal static string Save => ResourceManager.GetString("Save", resourceCulture);
        internal static string SavesTheCurrentWorkspace => ResourceManager.GetString("SavesTheCurrentWorkspace", resourceCulture);
        internal static string UpdateRuntime => ResourceManager.GetString("UpdateRuntime", resourceCulture);
        internal static string SaveWorkspaceAndUpdateRuntimeWorkspace => ResourceManager.GetString("SaveWorkspaceAndUpdateRuntimeWorkspace", resourceCulture);
        internal static string Export => ResourceManager.GetString("Export", resourceCulture);
        internal static string ExportsTheCurrentWorkspace => ResourceManager.GetString("ExportsTheCurrentWorkspace", resourceCulture);
        internal static string Close => ResourceManager.GetString("Close", resourceCulture);
        internal static string CloseWorkspace => ResourceManager.GetString("CloseWorkspace", resourceCulture);
    }
}
