/*
 * Names four model kinds numbered 0 to 3; Node is the default.
 */
namespace BeldeVia
{
    public enum ModelType
    {
        Node = 0,
        Regex = 1,
        String = 2,
        Layout = 3
    }
}
