/*
 * Training Green tool parameters; TagColors here is a mutable Dictionary of string to string
 * rather than a read-only map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IGreenToolParameters : BeldeVia.IGreenToolParameters, IParameters, INotifyPropertyChanged, BeldeVia.IToolParameters, IToolParameters
    {
        Dictionary<string, string> TagColors { get; set; }
    }
}
