/*
 * Checks that info messages from the project's loggers reach an info log file under the
 * application data folder, in a directory whose name carries the brand major version. Debug
 * messages and messages from the GUI_Log logger must not reach it. Fresh GUIDs make both texts
 * unique to this run.
 */
using System;
using System.IO;
using System.Linq;
using BeldeVia.Logging;
using NLog;
using Xunit;

namespace BeldeVia.Logging.Tests
{
    public class LogManagerTests
    {
        /// <summary>
        /// Scans every *.info.log below application data and returns the files whose text contains
        /// the given string.
        /// </summary>
        static string[] InfoLogsContaining(string text) =>
            Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "*.info.log", SearchOption.AllDirectories)
                .Where(f => File.ReadAllText(f).Contains(text)).ToArray();

        [Fact]
        public void InfoMessagesOfTheProjectsLoggersReachTheLogFile()
        {
            string kept = "kept " + Guid.NewGuid(), filtered = "filtered " + Guid.NewGuid();
            // Enabling file logs at Info level is refused, yet the messages below must still land
            // in exactly one info log.
            Assert.Throws<ArgumentException>(() => RalteFenLogManager.EnableRalteFenFileLogs(LogLevel.Info));
            RalteFenLogManager.GetLogger(typeof(LogManagerTests)).Info(kept);
            RalteFenLogManager.GetLogger(typeof(LogManagerTests)).Debug(filtered);
            LogManager.GetLogger("GUI_Log").Info(filtered);
            // Flushes before reading so that buffered targets have written their files.
            LogManager.Flush();

            var file = Assert.Single(InfoLogsContaining(kept));
            Assert.Contains(" " + new VersionImpl().BrandMajor + ".", Path.GetDirectoryName(file));
            Assert.EndsWith(".info.log", file);
            Assert.Empty(InfoLogsContaining(filtered));
        }
    }
}
