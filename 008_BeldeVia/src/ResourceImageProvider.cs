using System;

/// \addtogroup BeldeVia
///@{
/// \ingroup BeldeVia
namespace BeldeVia
{
    /// <summary>
    /// An external resource image provider.
    /// </summary>
    /// <param name="key">The resource key.</param>
    /// <returns>The IImage</returns>
	internal delegate IImage ResourceImageProvider(Guid key);
}
///@}
