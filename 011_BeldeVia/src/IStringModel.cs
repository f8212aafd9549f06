#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Interface discribing a string model.
    /// </summary>
    public interface IStringModel : IModel
    {
        /// <summary>
        /// Min length of string to be found.
        /// </summary>
        [ParameterType(1, "", "[3,10000]")]
        int MinLength { get; set; }

        /// <summary>
        /// Search space limits area for matching, faster and less prone to matching errors.
        /// </summary>
        IModelSearchSpace SearchSpace { get; }


    }
}
