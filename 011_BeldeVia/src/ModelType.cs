/*
 * Four model kinds numbered 0 to 3: Node, Regex, String, Layout.
 */
using System;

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
