using System.Collections.Generic;
using System.Linq;
using DataTypes = BeldeVia;

namespace BeldeVia.Common.CommandLine
{
    /// <summary>
    /// Contains common string to xxx maps
    /// </summary>
    public static class StringMaps
    {
        /// <summary>
        /// Converts string representations of the possible gpu modes
        /// </summary>
        public static Dictionary<string, DataTypes.GpuMode> GpuModes
        {
            get
            {
                // A new dictionary is built on every read, so callers cannot alter the shared
                // mapping, but each access allocates. The constructor's patterns built from these
                // keys are fixed when the options object is created.
                return new Dictionary<string, DataTypes.GpuMode>()
                {
                    { "NoSupport"                            , DataTypes.GpuMode.NoSupport                               },
                    { "SingleDevicePerTool"                  , DataTypes.GpuMode.SingleDevicePerTool                     },
                    { "MultipleDevicesPerTool"               , DataTypes.GpuMode.MultipleDevicesPerTool                  },
                };
            }
        }
        /// <summary>
        /// Converts string representations of the possible OptimizedGpuMemoryOverride's
        /// </summary>
        public static Dictionary<string, DataTypes.OptimizedGpuMemoryOverride> OptimizedGpuMemoryOverrides
        {
            get
            {
                // The keys are the literal argument text, so only "0" and "1" are accepted.
                return new Dictionary<string, DataTypes.OptimizedGpuMemoryOverride>()
                {
                    { "0"                            , DataTypes.OptimizedGpuMemoryOverride.UseDefault        },
                    { "1"                            , DataTypes.OptimizedGpuMemoryOverride.UserSet        }
                };
            }
        }
    }
    /// <summary>
    /// Commonly used extensions for parsing standard primitive
    /// types from string or integers
    /// </summary>
    public static class PrimitiveTypeConverters
    {
        /// <summary>
        /// Attempts to parse an int to a boolean, 1, is true, 0 is false
        /// anything else throws an exception
        /// </summary>
        /// <param name="integer"></param>
        /// <returns></returns>
        public static bool ParseToBool(this int integer)
        {
            // Only 0 and 1 convert; e.g. 2 throws rather than counting as true.
            if (integer == 1)
            {
                return true;
            }
            if (integer == 0)
            {
                return false;
            }
            throw new InvalidArgumentException($"The value of {integer} is not a 0 or 1");
        }
        /// <summary>
        /// Attempts to parse an string to a boolean, 1, is true, 0 is false
        /// anything else throws an exception
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool ParseToBool(this string str)
        {
            int i;
            // int.TryParse allows a sign and surrounding whitespace, so '+1' and ' 0' convert.
            // Text beyond Int32 range fails and throws like any non-number.
            if (int.TryParse(str, out i))
            {
                return i.ParseToBool();
            }
            else
            {
                throw new InvalidArgumentException("The value of "+ str + " could not be converted to an int valued 0 or 1");
            }
        }

    }
}
