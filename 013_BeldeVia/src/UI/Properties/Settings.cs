namespace BeldeVia.UI.Properties
{
    /// <summary>
    /// User settings of the UI library: whether match feature strings are shown prettified.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool PrettifyMatchFeatureStrings
        {
            get => (bool)this["PrettifyMatchFeatureStrings"];
            set => this["PrettifyMatchFeatureStrings"] = value;
        }
    }
}
