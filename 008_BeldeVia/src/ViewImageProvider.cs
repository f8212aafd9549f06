/// \addtogroup BeldeVia
///@{
/// \ingroup BeldeVia
namespace BeldeVia
{
    /// <summary>
    /// An external view image provider.
    /// </summary>
    /// <param name="toolName">The name of the analysis or teach tool.</param>
    /// <param name="index">The index of the stream.</param>
    /// <returns>The IImage</returns>
	internal delegate IImage ViewImageProvider(string toolName, int index);
}
///@}
