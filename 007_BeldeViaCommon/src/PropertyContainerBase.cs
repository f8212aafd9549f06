/*
 * Finds a container's Property objects by reflection. Each read scans the concrete type's public
 * properties whose declared type derives directly from Property and returns their current values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeldeVia.Common.CommandLine;

namespace BeldeVia.Common
{
    public abstract class PropertyContainerBase : IPropertyContainer
    {
        public IEnumerable<Property> Properties => 
            GetType()
                .GetProperties()
                .Where(pI => pI.PropertyType.BaseType == typeof(Property))
                .Select(property => property.GetValue(this, null) as Property)
                .ToList();
    }
}
