using System;
using System.Collections.Generic;

namespace BeldeVia
{
    /// <summary>
    /// Information about the installed license.
    /// </summary>
    public interface ILicense
    {
        /// <summary>
        /// Time remaining until the license expires.
        /// </summary>
        TimeSpan Expires { get; }

        /// <summary>
        /// Licensed tool types with their remaining time.
        /// </summary>
        Dictionary<ToolType, TimeSpan> Tools { get; }

        /// <summary>
        /// The type of the license.
        /// </summary>
        LicenseType Type { get; }

        /// <summary>
        /// The licensed performance level.
        /// </summary>
        PerformanceLevel PerformanceLevel { get; }

        /// <summary>
        /// These read-only flags come from the installed license. Unlike the Tools entries, none of
        /// them carries a remaining time of its own.
        /// </summary>
        bool AOD { get; }

        bool PreviewChannel { get; }

        bool GPUOptimization { get; }

        bool MultiChannel { get; }

        /// <summary>
        /// The serial number of the license.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Creates a license update request.
        /// </summary>
        string RequestUpdate();

        /// <summary>
        /// The limitation of the license.
        /// </summary>
        Limitation Limit { get; }

        /// <summary>
        /// Applies a license update.
        /// </summary>
        void ApplyUpdate(string data);
    }
}
