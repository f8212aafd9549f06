/*
 * Lists the TalmeVo versions, Second and Third, plus NotSupported.
 */
using BeldeVia;
using BeldeVia.Training;

namespace RalbeLor.Service
{
    public enum TalmeVoVersion
    {
        Second,
        Third,
        NotSupported
    }
}
