/*
 * Adds the GUI's extra command-line options to CommandLineOptionsBase. Each option is a Property
 * that pairs regexes with a handler, and the handler parses the captured group into the property's
 * Value. The handlers for preview mode, locale and image cache size check the argument with
 * DoesParameterExist and throw InvalidArgumentException when that check fails. The GPU bin size
 * handler parses without that check and also sets OptimizedGpuMemoryMaxBinSizeOverride, so callers
 * can tell a given value apart from the default.
 */
using BeldeVia.Common.CommandLine;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.GUI
{
    #region RalteFenGuiCommandLineOptions

    public class RalteFenGuiCommandLineOptions : CommandLineOptionsBase
    {
        public Property<bool?> EnablePreviewMode { get; set; }
        public Property<string> SetLocale { get; internal set; }
        public Property<ulong?> ImageCacheSize { get; internal set; }
        public Property<ulong> OptimizedGpuMemoryMaxBinSizeBytes { get; internal set; }
        /// <summary>
        /// True once --optimized-gpu-memory-max-bin-size was given; the engine default stays otherwise.
        /// </summary>
        public bool OptimizedGpuMemoryMaxBinSizeOverride { get; private set; }
        public RalteFenGuiCommandLineOptions()
        {
            // The regex accepts only a single 0 or 1, so "--enable-preview-mode=2" does not match.
            EnablePreviewMode =
                new Property<bool?>(new Regex[]
                {
                    new Regex("--enable-preview-mode=([0-1])$")
                }, input =>
                {
                    var argument = (string)input;
                    // First with a predicate throws before DoesParameterExist runs if no regex
                    // matches, so this check only comes into play for arguments that match.
                    if (DoesParameterExist(argument, EnablePreviewMode.Regexes.First(r => r.Match(argument).Success)))
                    {
                        // For "--enable-preview-mode=1", group 1 is "1", and that string goes to
                        // ParseToBool.
                        EnablePreviewMode.Value = PrimitiveTypeConverters.ParseToBool(
                            EnablePreviewMode.Regexes.First(r => r.Match(argument).Success).Match(argument).Groups[1].Value);
                    }
                    else
                    {
                        throw new InvalidArgumentException($"The argument {argument} was invalid");
                    }
                }, string.Empty
                );

            // Only the seven listed culture names match; for example "--set-locale=it" does not,
            // so the property keeps its Value.
            SetLocale =
                new Property<string>(new Regex[]
                {
                    new Regex("--set-locale=(en-US|zh-Hans|de|es|fr|ja|ko)$")
                }, (input =>
                {
                    var argument = (string)input;
                    if (DoesParameterExist(argument, SetLocale.Regexes.First(r => r.Match(argument).Success)))
                    {
                        var result = SetLocale.Regexes.First(r => r.Match(argument).Success).Match(argument).Groups[1].Value;
                        SetLocale.Value = result;
                    }
                    else
                    {
                        throw new InvalidArgumentException($"The argument {argument} was invalid");
                    }
                }), string.Empty);

            // The final string is this option's descriptive text; preview mode and locale pass
            // empty ones.
            ImageCacheSize =
                new Property<ulong?>(new Regex[]
                {
                    new Regex(@"--image-cache-size=(\d+)$")
                }, input =>
                {
                    var argument = (string)input;
                    if (DoesParameterExist(argument, ImageCacheSize.Regexes.First(r => r.Match(argument).Success)))
                    {
                        // "--image-cache-size=512" gives 512. A run of digits too large for ulong
                        // makes ulong.Parse throw OverflowException instead of
                        // InvalidArgumentException.
                        ImageCacheSize.Value = ulong.Parse(
                            ImageCacheSize.Regexes.First(r => r.Match(argument).Success).Match(argument).Groups[1].Value);
                    }
                    else
                    {
                        throw new InvalidArgumentException($"The argument {argument} was invalid");
                    }
                }, $" --image-cache-size=<image cache size in MB>{Environment.NewLine}     Specifies the size of the local image cache{Environment.NewLine}         - default value is 1GB{Environment.NewLine}         - set to 0 to deactivate this feature{Environment.NewLine}"
                );

            // Not nullable, unlike ImageCacheSize, so the override flag is what shows whether a
            // value was given.
            OptimizedGpuMemoryMaxBinSizeBytes =
                new Property<ulong>(new Regex[]
                {
                    new Regex(@"--optimized-gpu-memory-max-bin-size=(\d+)$")
                }, input =>
                {
                    var argument = (string)input;
                    // Uses the first regex without a DoesParameterExist check; a missing group
                    // makes ulong.Parse throw on the empty string.
                    OptimizedGpuMemoryMaxBinSizeBytes.Value = ulong.Parse(
                        OptimizedGpuMemoryMaxBinSizeBytes.Regexes.First().Match(argument).Groups[1].Value);
                    // Set only after a successful parse, so a failed parse leaves the flag false.
                    OptimizedGpuMemoryMaxBinSizeOverride = true;
                }, $" --optimized-gpu-memory-max-bin-size=<size in bytes>{Environment.NewLine}     Limits the size of one bin of the optimized GPU memory{Environment.NewLine}"
                );
        }
    }

    #endregion
}
