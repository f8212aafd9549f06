/*
 * Green tool training settings adding a settable tag-to-color string dictionary.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    public interface IGreenToolParameters : BeldeVia.IGreenToolParameters, IToolParameters
    {
        Dictionary<string, string> TagColors { get; set; }
    }

}
