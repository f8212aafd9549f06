/*
 * Green database settings: an Exclusive switch and a read-only collection of labeled class names.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    public interface IGreenDatabaseParameters : IToolDatabaseParameters
    {
        bool Exclusive { get; set; }
        IReadOnlyCollection<string> LabeledClass { get; }
    }
}
