/*
 * Returns a fresh StatusBarItem on each call, taking no arguments.
 */
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class StatusBarItemFactory : IStatusBarItemFactory
    {
        public IStatusBarItem Create()
        {
            return new StatusBarItem();
        }
    }
}
