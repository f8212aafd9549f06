/*
 * Shows a database summary given as XML and raises FilterRequested carrying a Filter.
 */
using System.Windows;
using System.Xml;
using BeldeVia.Training;

namespace BeldeVia.Training.UI
{
	public interface IDatabaseOverview
	{
		IDatabase Database { get; set; }
		void Show(XmlDocument summary);
		event FilterRequestHandler FilterRequested;
	}
}
