namespace BeldeVia
{
    /// <summary>
    /// The Optimization modes are mainly aimed to improve inference speed while leaving as little accuracy loss as possible.
    /// </summary>
    public enum TensorRTMode
    {
        /// <summary>
        /// Not optimized
        /// </summary>
        None = 0,

        Basic = 1,

        /// <summary>
        /// Int8 is the 8-bit integer mode; None at 0 is the unset default.
        /// </summary>
        Int8 = 2
    }
}
