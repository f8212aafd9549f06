using System;
using System.IO;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Base interface for all Model objects.
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Name of Model.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Export model to a stream.
        /// </summary>
        /// <returns>Stream with model exported as a .red file.</returns>
        Stream Export();

        /// <summary>
        /// Minimal matching Score [0,1].
        /// </summary>
        [ParameterType(100, "%", "[0,1]")]
        double Threshold { get; set; }

        /// <summary>
        /// Minimal number of occurrences (matches) [0,1000].
        /// </summary>
        [Obsolete( "Use Occurrences to reference the number of occurrences of a model.")]
        int Occurences { get; set; }

        /// <summary>
        /// Minimal number of occurrences (matches) [0,1000].
        /// </summary>
        int Occurrences { get; set; }

        /// <summary>
        /// Instance of ModelType
        /// </summary>
        ModelType Type { get; }

        /// <summary>
        /// Controls whether the model is used in Red-Tool or not.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Filters results in the View. Format: FeatureName:MaxCount e.g. "m.*:2" filters for any feature matching the regex "m.*" and will return at most 2 occurrences. 
        /// Multiple filters are separated by ",". Throws an exception if the filter expression is invalid.
        /// </summary>
        string ViewFilter { get; set; }
    }
}
