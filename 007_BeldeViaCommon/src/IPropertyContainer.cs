using System.Collections.Generic;
using BeldeVia.Common.CommandLine;

namespace BeldeVia.Common
{
    /// <summary>
    /// Defines an object that can be visualized by the Property Editor. Provides properties for it as a collection of <see cref="Property"/> object
    /// </summary>
    public interface IPropertyContainer
    {
        /// <summary>
        /// Properties of the object
        /// </summary>
        IEnumerable<Property> Properties { get; }
    }
}
