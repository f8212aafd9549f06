using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Settings for how much memory is to be used by Red.
    /// </summary>
    public enum RedCapacity
    {
        /// <summary>
        /// Members run from Huge at 0 down to Tiny at 4, so an unset capacity means Huge.
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Huge")]
        Huge = 0,

        [DisplayName(typeof(Properties.Resources), "Large")]
        Large = 1,

        [DisplayName(typeof(Properties.Resources), "Medium")]
        Medium = 2,

        [DisplayName(typeof(Properties.Resources), "Small")]
        Small = 3,

        [DisplayName(typeof(Properties.Resources), "Tiny")]
        Tiny = 4
    }
}
