/*
 * WPF status bar item also typed as the program's IStatusBarItem.
 */
namespace BeldeVia.UI
{
    public class StatusBarItem : System.Windows.Controls.Primitives.StatusBarItem, IStatusBarItem
    {
        
    }
}
