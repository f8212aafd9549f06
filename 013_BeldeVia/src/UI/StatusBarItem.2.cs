/*
 * Lets the standard WPF status bar item serve as an IStatusBarItem without adding behavior.
 */
using System.Windows.Controls.Primitives;

namespace BeldeVia.UI
{
    public class StatusBarItem : System.Windows.Controls.Primitives.StatusBarItem, IStatusBarItem {}
}
