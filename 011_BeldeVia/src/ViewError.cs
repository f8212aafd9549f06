/*
 * Processing outcome of a view: none (0), or an error during processing (1) or post-processing
 * (2).
 */
namespace BeldeVia
{
    public enum ViewError
    {
        None = 0,
        ErrorInProcessing = 1,
        ErrorInPostProcessing = 2
    }
}
