/*
 * Exposes each user setting as a typed property over the ApplicationSettingsBase indexer, keyed by
 * the property name, with its default given as text in DefaultSettingValue and converted to the
 * property type. Everyone shares the one synchronized instance returned by Default. Changes stay
 * in memory until Save is called, as SetLanguage does after writing CMD_SetLocale.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;

namespace BeldeVia.Training.GUI.Properties
{
    /// <summary>
    /// User settings of the program: start mode, workspace folder, service addresses, plug-ins,
    /// login and the saved startup options (CMD_*, each a whole "--option=value" argument; the option
    /// loaders parse them, so their defaults must be valid arguments).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once at type initialization; Synchronized wraps it so calls from several threads
        /// are serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// An XML-serialized empty string array: StringCollection defaults are read from such XML,
        /// so both lists start empty, not null.
        /// </summary>
        const string EmptyList = "<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />";

        /// <summary>
        /// Each indexer key must equal a property name; an unknown key throws
        /// SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string WorkspacePath { get => (string)this["WorkspacePath"]; set => this["WorkspacePath"] = value; }

        /// <summary>
        /// "00:05:00" is read as five minutes; CMD_AutoSaveInterval holds its own value of 5, and
        /// nothing here keeps the two in step.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("00:05:00")]
        public TimeSpan AutoSaveInterval { get => (TimeSpan)this["AutoSaveInterval"]; set => this["AutoSaveInterval"] = value; }

        [UserScopedSetting, DefaultSettingValue("tcp://localhost:46892")]
        public Uri ConnectUri { get => (Uri)this["ConnectUri"]; set => this["ConnectUri"] = value; }

        [UserScopedSetting, DefaultSettingValue(EmptyList)]
        public StringCollection HistoryUris { get => (StringCollection)this["HistoryUris"]; set => this["HistoryUris"] = value; }

        /// <summary>Assembly-qualified type names of the plug-ins created at start.</summary>
        [UserScopedSetting, DefaultSettingValue(EmptyList)]
        public StringCollection Plugins { get => (StringCollection)this["Plugins"]; set => this["Plugins"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ConnectToService { get => (bool)this["ConnectToService"]; set => this["ConnectToService"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LogDebug { get => (bool)this["LogDebug"]; set => this["LogDebug"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsExpertMode { get => (bool)this["IsExpertMode"]; set => this["IsExpertMode"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username { get => (string)this["Username"]; set => this["Username"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Password { get => (string)this["Password"]; set => this["Password"] = value; }

        /// <summary>
        /// Each CMD_* default is a whole argument; the switches below use 0 for off.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("--gpu-mode=SingleDevicePerTool")]
        public string CMD_GpuMode { get => (string)this["CMD_GpuMode"]; set => this["CMD_GpuMode"] = value; }

        /// <summary>
        /// 2048 is the number of megabytes, as the property name says.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("--optimized-gpu-memory=2048")]
        public string CMD_OptimizedGpuMemoryMegaBytes { get => (string)this["CMD_OptimizedGpuMemoryMegaBytes"]; set => this["CMD_OptimizedGpuMemoryMegaBytes"] = value; }

        [UserScopedSetting, DefaultSettingValue("--auto-save-interval=5")]
        public string CMD_AutoSaveInterval { get => (string)this["CMD_AutoSaveInterval"]; set => this["CMD_AutoSaveInterval"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CMD_TrainingImageCachePath { get => (string)this["CMD_TrainingImageCachePath"]; set => this["CMD_TrainingImageCachePath"] = value; }

        /// <summary>
        /// Empty by default; SetLanguage fills it with the chosen locale.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CMD_SetLocale { get => (string)this["CMD_SetLocale"]; set => this["CMD_SetLocale"] = value; }

        [UserScopedSetting, DefaultSettingValue("--activate-debug-logs=0")]
        public string CMD_DebugLogging { get => (string)this["CMD_DebugLogging"]; set => this["CMD_DebugLogging"] = value; }

        [UserScopedSetting, DefaultSettingValue("--logging-devel=0")]
        public string CMD_DevelLogging { get => (string)this["CMD_DevelLogging"]; set => this["CMD_DevelLogging"] = value; }

        [UserScopedSetting, DefaultSettingValue("--enable-preview-mode=0")]
        public string CMD_EnablePreviewMode { get => (string)this["CMD_EnablePreviewMode"]; set => this["CMD_EnablePreviewMode"] = value; }
    }
}
