/// \addtogroup BeldeVia
///@{
/// \ingroup BeldeVia
namespace BeldeVia
{
    /// <summary>
    /// An external overlay image provider.
    /// </summary>
    /// <param name="toolName">The name of the analysis or teach tool.</param>
    /// <param name="index">The index of the stream.</param>
    /// <param name="options">The options.</param>
    /// <returns>The IImage</returns>
    internal delegate IImage OverlayImageProvider(string toolName, int index, string options);
}
///@}
