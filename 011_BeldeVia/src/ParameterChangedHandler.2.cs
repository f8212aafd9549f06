/*
 * Delegate taking one string, the name of the parameter that changed.
 */
namespace BeldeVia
{
    public delegate void ParameterChangedHandler(string name);
}
