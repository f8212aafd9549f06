using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using DataTypes = BeldeVia;

namespace BeldeVia.Common.CommandLine
{
    /// <summary>
    /// A class for commonly used CommandLineOptions from RalteFen.NET
    /// API client applications can derive from this class or use as a reference
    /// for implementing their own options
    /// </summary>
    public class CommandLineOptionsBase : PropertyContainerBase
    {
        /// <summary>
        /// Number of bytes per kilobyte
        /// </summary>
        public static UInt64 BYTES_PER_KILOBYTE { get { return 1024; } }

        /// <summary>
        /// Number of bytes per megabyte
        /// </summary>
        public static UInt64 BYTES_PER_MEGABYTE { get { return BYTES_PER_KILOBYTE * BYTES_PER_KILOBYTE; } }

        /// <summary>
        /// Constructor for CommandLineOptionsBase, initializes all default properties
        /// and provides a set of assignment methods for them
        /// </summary>
        public CommandLineOptionsBase()
        {
            // Accepted values are the keys of StringMaps.GpuModes joined into one alternation. A
            // key added there is matched here and mapped in GpuModeModifier, but the help text
            // below is written by hand and does not follow the map.
            GpuMode = new Property<DataTypes.GpuMode>(
                new Regex[]{new Regex($@"--gpu-mode=({ 
                    StringMaps.GpuModes.Keys.Aggregate((inA, inB) => inA + "|" + inB) 
                    })$")},
                    GpuModeModifier, String.Format(@" --gpu-mode=<string>{0}".Replace(@"\", "") +
                        @"     Specify a particular GPU mode (default: SingleDevicePerTool){0}" +
                        @"       SingleDevicePerTool    : Single Gpu per tool{0}" +
                        @"       MultipleDevicesPerTool : Multiple devices per tool{0}" +
                        @", no longer supported       NoSupport              : No GPU support (conflicts with --gpu-devices or --optimized-gpu-memory){0}" +
                        @"", Environment.NewLine))
                    {
                        // Arm64 processes start with GPU support off. Every other architecture
                        // starts with one device per tool until --gpu-mode is given.
                        Value = RuntimeInformation.ProcessArchitecture.Equals(Architecture.Arm64) ? DataTypes.GpuMode.NoSupport : DataTypes.GpuMode.SingleDevicePerTool
                    };
            // The capture takes everything after '=', so the list is split and checked in
            // GpuDevicesModifier rather than by the pattern.
            GpuDevices = new Property<int[]>(
                new Regex[] { new Regex($@"--gpu-devices=(.*)$") },
                GpuDevicesModifier, String.Format(@" --gpu-devices=<list>{0}" +
                    @"     Selects the GPUs this service uses{0}", Environment.NewLine))
            {
                // An empty array, not null, stands for no devices selected when the option is
                // absent.
                Value = new int[] { }
            };
            // The pattern allows only digits, so a negative size never reaches the modifier.
            OptimizedGpuMemoryMegaBytes = new Property<uint>(
                new Regex[] {new Regex($@"--optimized-gpu-memory=(\d+)$") },
                OptimizedGpuMemoryModifier, String.Format(@" --optimized-gpu-memory=<memory size in MB>{0}" +
                    @"     Specifies the size of the pre-allocated optimized memory buffer{0}" +
                    @"         - default value is 2048 MB {0}" +
                    @"         - set to 0 to deactivate this feature{0}", Environment.NewLine));
            // As with --gpu-mode, the accepted values are the keys of
            // StringMaps.OptimizedGpuMemoryOverrides, "0" and "1".
            OptimizedGpuMemoryOverride = new Property<DataTypes.OptimizedGpuMemoryOverride>(
                new Regex[] {new Regex($@"--optimized-gpu-memory-override=({
                    StringMaps.OptimizedGpuMemoryOverrides.Keys.Aggregate((inA, inB) => inA + "|" + inB)
                    })$") },
                    OptimizedGpuMemoryOverrideModifier, String.Format(@" --optimized-gpu-memory-override=<0,1>{0}" +
                    @"     If 0, the default value will be used for optimized-gpu-memory{0}", Environment.NewLine))
            {
                Value=DataTypes.OptimizedGpuMemoryOverride.UseDefault
            };
            // The pattern admits any signed integer, and AutoSaveIntervalModifier narrows it to
            // positive minutes or -1.
            AutoSaveInterval = new Property<int>(
                new Regex[] { new Regex($@"--auto-save-interval=(-?\d+)$") },
                AutoSaveIntervalModifier, String.Format(@" --auto-save-interval=<interval in minutes>{0}" +
                @"     Sets the time between auto saving of workspaces{0}" +
                @"     Default is 5 minutes, -1: never{0}", Environment.NewLine))
            {
                Value = DefaultAutoSaveInterval
            };
            // Three option names share one property. Each has a bare form, which turns logging on,
            // and an '=0' or '=1' form. The bare pattern ends in $, so it never matches the '='
            // form, and the first matching regex tells the two apart.
            DebugLogging = new Property<bool>(
                new Regex[] { 
                    new Regex($@"--activate-debug-logs$")
                    , new Regex($@"--activate-debug-logs=([0-1])$")
                    , new Regex($@"--logging-trace$")
                    , new Regex($@"--logging-trace=([0-1])$")
                    , new Regex($@"--logging-debug$")
                    , new Regex($@"--logging-debug=([0-1])$")
                    },
                DebugLoggingModifier, String.Format(@" --activate-debug-logs{0}" +
                @"     Activates logging for debugging purposes{0}", Environment.NewLine));
            // The empty description keeps this option out of the help text.
            DevelLogging = new Property<bool>(
                new Regex[] {
                    new Regex($@"--logging-devel$")
                    , new Regex($@"--logging-devel=([0-1])$")
                },
                DevelLoggingModifier, "");
            // The lambda reads HelpRequested only when called, after the constructor has assigned
            // it. The pattern has no end anchor, so any argument containing --help matches.
            HelpRequested = new Property<bool>(
                new Regex[] { new Regex($@"--help") },
                input => { HelpRequested.Value = true; }, String.Format(@" --help{0}" +
                @"     Shows help text{0}", Environment.NewLine));
            VersionRequested = new Property<bool>(
                new Regex[] { new Regex($@"--version") },
                input => { VersionRequested.Value = true; }, String.Format(@" --version{0}" +
                @"     Requests version information{0}", Environment.NewLine));
            TrainingImageCachePath = new Property<string>(
                new Regex[] { new Regex($@"--training-image-cache-path=(.*)$") },
                input => {
                    string lArg = (string)input;

                    // An empty argument leaves the path at its previous value, which is null
                    // unless already set. '--training-image-cache-path=' with nothing after it
                    // matches and sets an empty string.
                    if (!string.IsNullOrEmpty(lArg))
                    {
                        TrainingImageCachePath.Value =
                            TrainingImageCachePath.Regexes.Select(r => r.Match(lArg)).First(m => m.Success).Groups[1].Value;
                    }
                }, String.Format(@" --training-image-cache-path=<path>{0}" +
                @"     Set a path which will be used to cache images during training{0}", Environment.NewLine));
        }

        #region Modifiers of properties
        /// <summary>
        /// Assert that the parameter passed in the arg is something
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="regex"></param>
        protected static void AssertParameterExists(string arg, Regex regex) {
            // Callers pass the first regex of a property, which must hold the capture group for
            // the value.
            if (!DoesParameterExist(arg, regex)) {
                throw new InvalidArgumentException("No parameter specified for an argument that required a parameter");
            }
        }
        /// <summary>
        /// Does the parameter exist in the regex
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        protected static bool DoesParameterExist(string arg, Regex regex)
        {
            // The regex passed in is the one that matched, so this is true for patterns with a
            // capture group such as '=([0-1])' and false for bare flags such as
            // '--logging-devel$'.
            return regex.Match(arg).Groups.Count >= 2;
        }
        /// <summary>
        /// Modifier method for the Devel Logging property
        /// </summary>
        /// <param name="input"></param>
        private void DevelLoggingModifier(object input)
        {
            var lArg = (string)input;

            // Assumes at least one regex matches lArg, since First throws
            // InvalidOperationException otherwise. The bare flag means true, and the '=' form is
            // read by ParseToBool.
            if (DoesParameterExist(lArg, DevelLogging.Regexes.First(r => r.Match(lArg).Success)))
            {
                DevelLogging.Value = DevelLogging.Regexes.First(r => r.Match(lArg).Success).Match(lArg).Groups[1].Value.ParseToBool();
            }
            else
            {
                DevelLogging.Value = true;
            }
        }
        /// <summary>
        /// Modifier method for the Debug Logging property
        /// </summary>
        /// <param name="input"></param>
        private void DebugLoggingModifier(object input) {
            var lArg = (string)input;

            // Same rule as DevelLoggingModifier: the bare flag sets true, and '=0' or '=1' sets
            // the given value.
            if (DoesParameterExist(lArg, DebugLogging.Regexes.First(r => r.Match(lArg).Success)))
            {
                DebugLogging.Value = DebugLogging.Regexes.First(r => r.Match(lArg).Success).Match(lArg).Groups[1].Value.ParseToBool();
            }
            else {
                DebugLogging.Value = true;
            }
        }
        /// <summary>
        /// Modifier method for auto save interval
        /// </summary>
        /// <param name="input"></param>
        private void AutoSaveIntervalModifier(object input)
        {
            string lArg = (string)input;
            AssertParameterExists(lArg,AutoSaveInterval.Regexes.First());
            int lAutoSaveInterval;
            bool lIntParsable = int.TryParse(AutoSaveInterval.Regexes.First().Match(lArg).Groups[1].Value, out lAutoSaveInterval);
            // Zero and negatives other than -1 are rejected, as is a number beyond Int32 range,
            // which TryParse reports as unparsable. -1 means never auto-save.
            if (lIntParsable && lAutoSaveInterval > 0)
            {
                AutoSaveInterval.Value = lAutoSaveInterval;
            }
            else if (lIntParsable && lAutoSaveInterval == -1)
            {
                AutoSaveInterval.Value = -1;
            }
            else
            {
                throw new InvalidArgumentException("The argument "+lArg+" was invalid");
            }
        }
        /// <summary>
        /// Process the OptimizedGPUMemoryOverride modifier
        /// </summary>
        /// <param name="input"></param>
        private void OptimizedGpuMemoryOverrideModifier(object input) {
            string lArg = (string)input;

            // Values outside the map throw below, though the pattern already limits them to the
            // map's keys.
            AssertParameterExists(lArg, OptimizedGpuMemoryOverride.Regexes.First());
            var lV = OptimizedGpuMemoryOverride.Regexes.First().Match(lArg).Groups[1].Value;

            if (StringMaps.OptimizedGpuMemoryOverrides.ContainsKey(lV))
            {
                OptimizedGpuMemoryOverride.Value = StringMaps.OptimizedGpuMemoryOverrides[lV];
            }
            else {
                throw new InvalidArgumentException("The OptimizedGpuMemoryOverride specified "+lV+" is not a valid option");
            }
        }
        /// <summary>
        /// Process the OptimizedGPUMemory modifier
        /// </summary>
        /// <param name="input"></param>
        private void OptimizedGpuMemoryModifier(object input)
        {
            string lArg = String.Empty;
            // Only the text before the first comma is checked. Split always returns at least one
            // element, so lArg is always set here.
            var aArgs = input.ToString().Split(',').ToList();
            if (aArgs.Count > 0) {
                lArg = aArgs[0];
            }
            AssertParameterExists(lArg,OptimizedGpuMemoryMegaBytes.Regexes.First());
            // UInt32.Parse throws OverflowException for digit strings above 4294967295, since the
            // pattern does not bound their length.
            OptimizedGpuMemoryMegaBytes.Value = UInt32.Parse(OptimizedGpuMemoryMegaBytes.Regexes.First().Match(lArg).Groups[1].Value);
            // A positive size forces OVERRIDE, while 0 keeps whatever override is set. If
            // --optimized-gpu-memory-override is applied after this, it replaces the value set
            // here.
            OptimizedGpuMemoryOverride.Value = OptimizedGpuMemoryMegaBytes.Value > 0 ? DataTypes.OptimizedGpuMemoryOverride.UserSet : OptimizedGpuMemoryOverride.Value;
        }
        /// <summary>
        /// Process the GPU Devices modifier
        /// </summary>
        /// <param name="input"></param>
        private void GpuDevicesModifier(object input) {
            string lArg = (string)input;

            AssertParameterExists(lArg, GpuDevices.Regexes.First());

            // The array is sized by the comma count before parsing, e.g. '--gpu-devices=0,2' gives
            // length 2 and then {0, 2}. An empty list still yields one empty entry, which fails to
            // parse and throws.
            GpuDevices.Value = new int[GpuDevices.Regexes.First().Match(lArg).Groups[1].Value.Split(',').Length];

            var i = 0;
            foreach (var gpu in GpuDevices.Regexes.First().Match(lArg).Groups[1].Value.Split(','))
            {
                int j;
                // TryParse also accepts a sign and surrounding whitespace, so ' 1' and '-1' pass
                // as indices.
                if (int.TryParse(gpu, out j))
                {
                    GpuDevices.Value[i++] = j;
                }
                else {
                    throw new InvalidArgumentException("The gpu index " + gpu + " is invalid");
                }
            }
        }
        /// <summary>
        /// Process the GPU Mode modifier
        /// </summary>
        /// <param name="input"></param>
        private void GpuModeModifier(object input) {
            string lArg = (string)input;

            AssertParameterExists(lArg, GpuMode.Regexes.First());

            var lV = GpuMode.Regexes.First().Match(lArg).Groups[1].Value;

            if (StringMaps.GpuModes.ContainsKey(lV))
            {
                GpuMode.Value = StringMaps.GpuModes[lV];
            }
            else {
                throw new InvalidArgumentException("The GpuMode specified " + lV + " is not a valid option");
            }
        }
        #endregion

        #region public methods and properties
        /// <summary>
        /// Used to evaluate the options
        /// Derived classes can override this method in order to evaluate their own settings
        /// This method should not modify any configuration!
        /// </summary>
        public virtual void EvaluateOptions() { }

        /// <summary>
        /// Declaration of the GPU Modes options property
        /// </summary>
        public Property<DataTypes.GpuMode> GpuMode { get; protected set; }
        /// <summary>
        /// Declaration of the GPU Devices property
        /// </summary>
        public Property<int[]> GpuDevices { get; protected set; }
        /// <summary>
        /// Declaration of the max number of optimized gpu memory to use
        /// </summary>
        public Property<UInt32> OptimizedGpuMemoryMegaBytes { get; protected set; }
        /// <summary>
        /// Returns the maximum memory to use for optimized gpu memory in bytes
        /// </summary>
        public UInt64 OptimizedGpuMemoryBytes { get { return OptimizedGpuMemoryMegaBytes.Value * BYTES_PER_MEGABYTE; } }
        /// <summary>
        /// Declaration of the flag to allow optimized gpu memory
        /// </summary>
        public Property<DataTypes.OptimizedGpuMemoryOverride> OptimizedGpuMemoryOverride { get; protected set; }
        /// <summary>
        /// Declaration of the auto save interval property
        /// </summary>
        public Property<int> AutoSaveInterval { get; protected set; }
        /// <summary>
        /// Returns default auto save interval
        /// </summary>
        public static int DefaultAutoSaveInterval { get { return 5; } }
        /// <summary>
        /// Declaration of the debug logging property
        /// </summary>
        public Property<bool> DebugLogging { get; protected set; }
        /// <summary>
        /// Declaration of the development/debugging feature logging property
        /// </summary>
        public Property<bool> DevelLogging { get; protected set; }
        /// <summary>
        /// Declaration of the help requested property
        /// </summary>
        public Property<bool> HelpRequested { get; protected set; }
        /// <summary>
        /// Declaration of the version requested property
        /// </summary>
        public Property<bool> VersionRequested { get; protected set; }
        /// <summary>
        /// Declaration of the image cache path
        /// </summary>
        public Property<string> TrainingImageCachePath { get; protected set; }
        /// <summary>
        /// Property for simplified access to the help text
        /// This contains all the descriptions for all the sub/derived classes initialized
        /// Reflection magic, so this function is expensive - just initialize once!
        /// </summary>
        public String HelpText
        {
            get
            {
                return "Available command line options:" + Environment.NewLine + Environment.NewLine + AggregatePropertyDescriptions();
            }
        }
        /// <summary>
        /// This will return the concatenated option descriptions Description property
        /// Reflection magic, so this function is expensive - just initialize once!
        /// </summary>
        /// <returns></returns>
        private String AggregatePropertyDescriptions()
        {
            // Collects every public property, including those of derived classes, whose type
            // derives directly from Property, i.e. Property<T> for any T. Entries are ordered by
            // the string order of each property's first pattern, so help entries follow the option
            // names.
            return GetType().GetProperties().Where(pI => pI.PropertyType.BaseType == typeof(Property)).OrderBy(o => (o.GetValue(this, null) as Property).Regexes.FirstOrDefault().ToString())
                .Aggregate("", (string current, System.Reflection.PropertyInfo propertyInfo) =>
                {
                    return current + (propertyInfo.GetValue(this, null) as Property)?.Description;
                });
        }
        #endregion
    }
}
