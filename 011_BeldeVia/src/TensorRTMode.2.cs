/*
 * TensorRT modes: None is 0 and the default, then Basic and Int8.
 */
namespace BeldeVia
{
    public enum TensorRTMode
    {
        None = 0,
        Basic = 1,
        Int8 = 2,
    }
}
