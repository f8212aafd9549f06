/*
 * Routes NLog output from loggers whose names start with "BeldeVia" to a console target at Info
 * and above and to a daily-archived file at Info and above, plus extra Debug or Trace files when
 * the matching command-line flags are present. The static constructor runs this setup once, on
 * first use of the class, and runs it again whenever NLog raises ConfigurationReloaded. File
 * targets are named per level and write under a per-user application-data folder built from
 * VersionImpl. Adding a target whose name is already in the current configuration throws
 * ArgumentException.
 */
using System;
using System.Linq;
using System.IO;
using NLog;
using NLog.Targets;
using NLog.Config;

namespace BeldeVia.Logging
{
    public static class RalteFenLogManager
    {
        private static readonly System.Version AssemblyVersion = typeof(RalteFenLogManager).Assembly.GetName().Version;

        /// <summary>
        /// Computed once at type initialization, so every log file from one process shares this
        /// timestamp.
        /// </summary>
        private static readonly string formattedDate = DateTime.Now.ToString("yyyyMMdd_HHmmss") ?? "";
        /// <summary>
        /// Only the process name is lowercased here; GetLogFilename lowercases the whole name
        /// later, so ".NET" ends up as ".net".
        /// </summary>
        private static readonly string LogCommonFileName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName).ToLower() +"_"+ formattedDate+".NET";

        private static string LogDirectory
        {
            get
            {
                // The parameterless VersionImpl reads the assembly version, so BrandMajor is the
                // assembly major minus 4.
                var version = new VersionImpl();
                return string.Format("{0}/Cognex Corporation/{1} {2}.{3}/logs", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), version.ProductPathForVPDL, version.BrandMajor, version.Minor);
            }
        }

        private const string fileTargetName = "RalteFenLogFile";
        internal const string consoleTargetName = "RalteFenLogConsole";
        private const string LogFilter = "BeldeVia*";

        /// <summary>
        /// Example: process "Viewer.exe" at level Info gives "viewer_&lt;stamp&gt;.net.info.log".
        /// </summary>
        internal static string GetLogFilename(LogLevel level)
        {
            return (LogCommonFileName + "." + level + ".log").ToLower();
        }

        /// <summary>
        /// Example: Debug gives "RalteFenLogFile_Debug"; this name is also the duplicate check key.
        /// </summary>
        internal static string GetLogTargetName(LogLevel level)
        {
            return fileTargetName + "_" + level;
        }

        static RalteFenLogManager()
        {
            EnableRalteFenLogs();
            LogManager.ConfigurationReloaded += LogManager_ConfigurationReloaded;
        }

        /// <summary>
        /// Uses the full type name, so types in the BeldeVia namespaces pass the rule filter.
        /// </summary>
        public static ILogger GetLogger(Type T) => LogManager.GetLogger(T.ToString());

        private static void LogManager_ConfigurationReloaded(object sender, LoggingConfigurationReloadedEventArgs e)
        {
            EnableRalteFenLogs();
        }

        private static void EnableLogsFromCommandLine()
        {
            var args = Environment.GetCommandLineArgs();
            // Exact argument match; both flags may be given, and each adds its own file.
            if (args.Contains("--logging-debug"))
            {
                EnableRalteFenFileLogs(LogLevel.Debug);
            }
            if (args.Contains("--logging-trace"))
            {
                EnableRalteFenFileLogs(LogLevel.Trace);
            }
        }

        public static void EnableRalteFenFileLogs(LogLevel minLevel)
        {
            var config = LogManager.Configuration ?? new LoggingConfiguration();
            if (config == null)
            {
                return;
            }

            string targetName = GetLogTargetName(minLevel);

            // A second call for the same level throws.
            if (config.AllTargets.Count(t => (t.Name == targetName)) != 0)
            {
                throw new ArgumentException("File logging for level " + minLevel + "  already initialized");
            }

            string logFileName = GetLogFilename(minLevel);
            // Rolls over daily and keeps at most 89 archived files.
            var target = new FileTarget(GetLogTargetName(minLevel))
            {
                FileName = LogDirectory + "/" + logFileName,
                MaxArchiveFiles = 89,
                ArchiveEvery = FileArchivePeriod.Day
            };
            config.AddTarget(target);
            // Only loggers whose names start with "BeldeVia" reach this file, from minLevel up to
            // Fatal.
            config.AddRule(minLevel, LogLevel.Fatal, target, LogFilter);
            // Assigning the configuration activates it; ReconfigExistingLoggers then applies the
            // new rules to loggers created earlier.
            LogManager.Configuration = config;
            LogManager.ReconfigExistingLoggers();

            // This class's logger name starts with "BeldeVia", so this line reaches the new file.
            LogManager.GetCurrentClassLogger().Info("log for level : " + minLevel + " started to " + logFileName);
        }

        public static void EnableLogConsole()
        {
            var config = LogManager.Configuration ?? new LoggingConfiguration();
            if (config != null)
            {
                if (config.AllTargets.Where(t => (t.Name == consoleTargetName)).Count() != 0)
                {
                    throw new ArgumentException("Console logger already initialized");
                }
                var target = new ConsoleTarget(consoleTargetName);
                config.AddTarget(target);
                config.AddRule(LogLevel.Info, LogLevel.Fatal, target, LogFilter);
                LogManager.Configuration = config;
                LogManager.ReconfigExistingLoggers();
            }
        }

        private static void EnableRalteFenLogs()
        {
            // Console first, then the Info file, then any Debug or Trace files from flags.
            EnableLogConsole();
            EnableRalteFenFileLogs(LogLevel.Info);
            EnableLogsFromCommandLine();
        }
    }
}
