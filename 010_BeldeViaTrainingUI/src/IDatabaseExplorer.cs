/*
 * Contract for a database browsing view that holds a database, a Filter and an image effect, and
 * reports selection changes through SelectedViewChanged with a ViewKey.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public interface IDatabaseExplorer
	{
		Effect ImageEffect { get; set; }
		IDatabase Database { get; set; }
		Filter Filter { get; set; }
		Orientation Orientation { get; set; }
		bool IsExpertMode { get; set; }
		ItemCollection StatusItemContainer { get; set; }
		event SelectedViewChangedHandler SelectedViewChanged;
	}
}
