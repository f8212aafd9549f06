/*
 * Defines a callback signature that takes only a parameter's name and returns nothing.
 */
namespace BeldeVia.Training
{
    public delegate void ParameterChangedHandler(string name);
}
