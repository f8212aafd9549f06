/*
 * Declares how to prepare for a long-running operation, optionally handling delays past a
 * threshold.
 */
using System;

namespace BeldeVia.Common.Utilities
{
    public interface IBusyService
    {
        void PrepareForLongRunningOperation(bool shouldHandleSignificantDelays = true, TimeSpan? significantDelayThreshold = null);
    }
}
