/*
 * Green database settings: a settable Exclusive flag and a read-only collection of labeled class
 * strings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IGreenDatabaseParameters : IToolDatabaseParameters, IParameters, INotifyPropertyChanged
    {
        bool Exclusive { get; set; }

        IReadOnlyCollection<string> LabeledClass { get; }
    }
}
