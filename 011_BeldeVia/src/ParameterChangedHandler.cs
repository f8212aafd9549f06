/*
 * Callback that receives the name of a changed parameter and returns nothing.
 */
namespace BeldeVia
{
    public delegate void ParameterChangedHandler(string name);
}
