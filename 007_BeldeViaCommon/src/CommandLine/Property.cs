using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BeldeVia.Common.CommandLine
{
    /// <summary>
    /// Base class for properties (regexes and modifiers)
    /// </summary>
    public abstract class Property
    {
        /// <summary>
        /// Regular expressions used by the modifier its methods.
        /// Regexes can use grouping to get extra data from their arguments
        /// </summary>
        public Regex[] Regexes { get; set; }
        /// <summary>
        /// The method to call in order to modify the property
        /// </summary>
        public Action<object> Modifier { get; set; }
        /// <summary>
        /// The description of the property, used if one is requested
        /// </summary>
        public string Description { get; set; }
    }
    /// <summary>
    /// A property which has an underlying value to it
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Property<T> : Property
    {
        /// <summary>
        /// Default ctor
        /// </summary>
        public Property()
        {
        }
        /// <summary>
        /// A new property
        /// </summary>
        /// <param name="regexes"> new Regex($@"--optimized-gpu-memory=(\d+)$") </param>
        /// <param name="modifier"> p => ... </param>
        /// <param name="description"> the help text for this property </param>
        public Property(Regex[] regexes, Action<Object> modifier, string description)
        {
            // The order of regexes matters. Modifiers treat the first one as the pattern carrying
            // the value, and help text is sorted by the first one's pattern.
            Regexes = regexes;
            Modifier = modifier;
            Description = description;
        }
        /// <summary>
        /// The value associated with this property
        /// </summary>
        public T Value { get; set; }
        /// <summary>
        /// Automatically returns the value to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Delegates to T's ToString, so an enum prints its member name, e.g.
            // SingleDevicePerTool.
            return Value.ToString();
        }
    }
}
