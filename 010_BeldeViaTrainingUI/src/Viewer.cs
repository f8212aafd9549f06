/*
 * Declares the image viewer contract over a database and a ViewKey, with display options and an
 * editing mode. It also declares the SelectedViewChangedHandler delegate that IDatabaseExplorer
 * raises.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public delegate void SelectedViewChangedHandler(ViewKey viewKey);

	public interface IViewer
	{
        IDatabase Database { get; set; }

        Effect ImageEffect { get; set; }

        string DisplayChannelFormat { get; set; }

        ViewKey ViewKey { get; set; }

        void ResetZoom();

        EditingMode EditingMode { get; }

        bool IsExpertMode { get; set; }
    }
}
