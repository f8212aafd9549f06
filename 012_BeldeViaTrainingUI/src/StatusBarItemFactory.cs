/*
 * Returns a new StatusBarItem on each Create call.
 */
using System.Windows;
using NLog;
using BeldeVia.Training.UI;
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
