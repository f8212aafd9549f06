/*
 * Checks that CommandLineParser fills the GUI and service option containers from "--name=value"
 * arguments. It covers the value each option holds when absent, every accepted value form, and the
 * exception type each bad value raises. It also covers the switch that lets unknown arguments pass
 * and the help text built on --help. Each case parses into a fresh container through the Parse
 * helper, so no state carries over between cases.
 */
using System;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Training.GUI;
using BeldeVia.Training.Service;
using Xunit;

// The linked GUI options file names this namespace (part 012) without using it.
namespace BeldeVia.Training.UI.Properties { }

namespace Common.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Creates a new T and hands it to the parser cast to IPropertyContainer. The constraint
        /// only asks for a parameterless constructor, so a T that does not implement that interface
        /// compiles but fails the cast at run time with InvalidCastException.
        /// </summary>
        static T Parse<T>(params string[] args) where T : new() => CommandLineParser.Parse<T>(args, (IPropertyContainer)new T());

        [Fact]
        public void GuiCommandLine_DefaultsAndEveryOptionForm()
        {
            // With no arguments every option keeps its default: for example an auto-save interval
            // of 5, all flags false, and the optional path, locale and cache size null.
            var d = Parse<RalteFenGuiCommandLineOptions>();
            Assert.Equal(GpuMode.SingleDevicePerTool, d.GpuMode.Value);
            Assert.Empty(d.GpuDevices.Value);
            Assert.Equal(OptimizedGpuMemoryOverride.UseDefault, d.OptimizedGpuMemoryOverride.Value);
            Assert.Equal(5, d.AutoSaveInterval.Value);
            Assert.False(d.DebugLogging.Value || d.DevelLogging.Value || d.HelpRequested.Value || d.VersionRequested.Value);
            Assert.Null(d.TrainingImageCachePath.Value);
            Assert.Null(d.EnablePreviewMode.Value);
            Assert.Null(d.SetLocale.Value);
            Assert.Null(d.ImageCacheSize.Value);

            // Spaces around an argument and a wholly empty argument are expected to be tolerated.
            // Flags accept both the bare form and =1.
            var o = Parse<RalteFenGuiCommandLineOptions>(" --gpu-mode=MultipleDevicesPerTool ", "", "--gpu-devices=0,2",
                "--optimized-gpu-memory=512", "--auto-save-interval=-1", "--logging-debug", "--logging-devel=1",
                "--training-image-cache-path=/tmp/cache", "--version", "--enable-preview-mode=1", "--set-locale=de", "--image-cache-size=2048");
            Assert.Equal(GpuMode.MultipleDevicesPerTool, o.GpuMode.Value);
            Assert.Equal(new[] { 0, 2 }, o.GpuDevices.Value);
            // The memory option is given in megabytes and the bytes property scales by 1024*1024,
            // so 512 gives 536870912. A nonzero value also flips the override to UserSet.
            Assert.Equal(512u, o.OptimizedGpuMemoryMegaBytes.Value);
            Assert.Equal(512UL * 1024 * 1024, o.OptimizedGpuMemoryBytes);
            Assert.Equal(OptimizedGpuMemoryOverride.UserSet, o.OptimizedGpuMemoryOverride.Value);
            // -1 is accepted as an interval even though 0 is rejected in the bad-value test.
            Assert.Equal(-1, o.AutoSaveInterval.Value);
            Assert.True(o.DebugLogging.Value && o.DevelLogging.Value && o.VersionRequested.Value);
            Assert.Equal("/tmp/cache", o.TrainingImageCachePath.Value);
            Assert.True(o.EnablePreviewMode.Value);
            Assert.Equal("de", o.SetLocale.Value);
            Assert.Equal(2048UL, o.ImageCacheSize.Value);
            // --activate-debug-logs is accepted, and =0 leaves debug logging off.
            Assert.False(Parse<RalteFenGuiCommandLineOptions>("--activate-debug-logs=0").DebugLogging.Value);
            // A value of 0 megabytes keeps the override at UseDefault rather than UserSet.
            Assert.Equal(OptimizedGpuMemoryOverride.UseDefault, Parse<RalteFenGuiCommandLineOptions>("--optimized-gpu-memory=0").OptimizedGpuMemoryOverride.Value);
        }

        [Fact]
        public void ServiceCommandLine_DefaultsAndEveryOptionForm()
        {
            var d = Parse<RalteFenServiceCommandLineOptions>();
            Assert.True(d.UseHTTP.Value);
            Assert.False(d.EnableRuntime.Value || d.RuntimeOnly.Value);
            Assert.Equal("http://localhost:8080", d.HttpAddress.Value);
            Assert.Equal("", d.HttpsAddress.Value);
            Assert.Equal(46892u, d.TrainingPort.Value);
            Assert.Equal(46893u, d.RuntimePort.Value);
            Assert.Null(d.TrainingWorkspacePath.Value);
            Assert.Null(d.RuntimeWorkspacePath.Value);
            Assert.Equal(0u, d.MaxProcessCount.Value);

            // The gpu mode and memory override options parse in the service container as well as
            // the GUI one.
            var o = Parse<RalteFenServiceCommandLineOptions>("--use-http=0", "--enable-runtime=1", "--http-address=http://localhost:9000",
                "--https-address=https://localhost:9443", "--training-port=5000", "--runtime-port=5001", "--workspace-path=s3://bucket/6.1",
                "--runtime-workspace-path=/data/rt", "--max-process-count=3", "--gpu-mode=NoSupport", "--optimized-gpu-memory-override=1");
            Assert.False(o.UseHTTP.Value);
            Assert.True(o.EnableRuntime.Value);
            Assert.Equal("http://localhost:9000", o.HttpAddress.Value);
            Assert.Equal("https://localhost:9443", o.HttpsAddress.Value);
            Assert.Equal(5000u, o.TrainingPort.Value);
            Assert.Equal(5001u, o.RuntimePort.Value);
            // --workspace-path fills TrainingWorkspacePath, and the longer
            // --training-workspace-path name below fills the same value.
            Assert.Equal("s3://bucket/6.1", o.TrainingWorkspacePath.Value);
            Assert.Equal("/data/rt", o.RuntimeWorkspacePath.Value);
            Assert.Equal(3u, o.MaxProcessCount.Value);
            Assert.Equal(GpuMode.NoSupport, o.GpuMode.Value);
            Assert.Equal(OptimizedGpuMemoryOverride.UserSet, o.OptimizedGpuMemoryOverride.Value);

            Assert.Equal("/ws", Parse<RalteFenServiceCommandLineOptions>("--training-workspace-path=/ws").TrainingWorkspacePath.Value);
            // --runtime-only=0 given alongside a training port leaves that port in place.
            var r = Parse<RalteFenServiceCommandLineOptions>("--training-port=5000", "--runtime-only=0");
            Assert.False(r.RuntimeOnly.Value);
            Assert.Equal(5000u, r.TrainingPort.Value);
        }

        [Fact]
        public void BadValueThrows_EachCheckOnce()
        {
            // Each argument trips a single check. 99999999999 is past the unsigned 32-bit range,
            // which gives OverflowException for megabytes but InvalidArgumentException for a port.
            // An option value that is itself an option gives LogicException.
            Assert.Throws<InvalidArgumentException>(() => Parse<RalteFenGuiCommandLineOptions>("--gpu-mode=Turbo"));
            Assert.Throws<InvalidArgumentException>(() => Parse<RalteFenGuiCommandLineOptions>("--gpu-devices=0,x"));
            Assert.Throws<InvalidArgumentException>(() => Parse<RalteFenGuiCommandLineOptions>("--auto-save-interval=0"));
            Assert.Throws<OverflowException>(() => Parse<RalteFenGuiCommandLineOptions>("--optimized-gpu-memory=99999999999"));
            Assert.Throws<LogicException>(() => Parse<RalteFenGuiCommandLineOptions>("--training-image-cache-path=--help"));
            Assert.Throws<InvalidArgumentException>(() => Parse<RalteFenServiceCommandLineOptions>("--max-process-count=0"));
            Assert.Throws<InvalidArgumentException>(() => Parse<RalteFenServiceCommandLineOptions>("--training-port=99999999999"));
        }

        [Fact]
        public void Parse_UnknownArgumentIgnoredWhenAsked_NullContainerRejected()
        {
            // Passing false as the third argument lets the unknown --no-such-option through, while
            // the known option after it is still applied.
            var o = CommandLineParser.Parse<RalteFenServiceCommandLineOptions>(new[] { "--no-such-option", "--use-http=0" }, new RalteFenServiceCommandLineOptions(), false);
            Assert.False(o.UseHTTP.Value);
            // A null container is refused with InvalidArgumentException.
            Assert.Throws<InvalidArgumentException>(() => CommandLineParser.Parse(new string[0], null));
        }

        [Fact]
        public void Help_SetsFlagAndListsOptionsOfBaseAndProgramInPatternOrder()
        {
            var gui = Parse<RalteFenGuiCommandLineOptions>("--help");
            Assert.True(gui.HelpRequested.Value);
            var text = gui.HelpText;
            Assert.StartsWith("Available command line options:" + Environment.NewLine + Environment.NewLine, text);
            // These are positions in the help text. The order checked is alphabetical by option
            // name, with base options such as the debug and gpu ones interleaved with the
            // program's own.
            int debug = text.IndexOf(" --activate-debug-logs"), autoSave = text.IndexOf(" --auto-save-interval="),
                devices = text.IndexOf(" --gpu-devices="), mode = text.IndexOf(" --gpu-mode="), cache = text.IndexOf(" --image-cache-size=");
            Assert.True(0 < debug && debug < autoSave && autoSave < devices && devices < mode && mode < cache, text);
            // --logging-devel and --set-locale parse in the first test but are kept out of the
            // help.
            Assert.DoesNotContain("--logging-devel", text);
            Assert.DoesNotContain("--set-locale", text);

            var service = Parse<RalteFenServiceCommandLineOptions>("--help").HelpText;
            // Boolean options are listed with both their =0 and =1 forms, and path options with a
            // <path> placeholder. --training-port parses yet is left out of the service help.
            Assert.Contains(" --use-http=0 or --use-http=1", service);
            Assert.Contains(" --workspace-path=<path> or", service);
            Assert.DoesNotContain("--training-port", service);
        }
    }
}
