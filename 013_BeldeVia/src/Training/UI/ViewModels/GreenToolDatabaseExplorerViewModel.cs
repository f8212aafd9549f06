/*
 * Database explorer for Green tools: adds labeled, not labeled, unknown and mismatch standard
 * filters, sort criteria including score, and a modal tagging dialog for labeling views.
 */
using System.Collections.Generic;

using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI.Properties;
using BeldeVia.Training.UI.Services;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
	public class GreenToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
	{
		public GreenToolDatabaseExplorerViewModel(IGreenDatabase database, RecentFiltersQueue recentFilters = null) : base(database, recentFilters)
		{
			StandardFilters.AddRange(new List<Filter>
			{
				new Filter("labeled", "labeled", "", true),
				new Filter("not labeled", "not labeled", "", true),
				new Filter("unknown", "unknown", "", true),
				new Filter("mismatch", "mismatch", "score", false)
			});

			// Modal labeling dialog; unlike the Blue explorer, no can-execute predicate is passed,
			// so busy state and model count are not checked here.
			LabelViews = new RelayCommand(() =>
			{
				var dlg = new Dialog
				{
					Title = Resources.DatabaseCommands_LabelViews,
					DataContext = new GreenTagViewModel(this)
				};
				dlg.ShowDialog();
			});
		}

		public override List<string> SortCriterias => new List<string> { "duration", "score", "difficulty", "random" };

		/// <summary>
		/// Hides the base Database with an as-cast, so it is null if the database is not an
		/// IGreenDatabase.
		/// </summary>
		public IGreenDatabase Database => base.Database as IGreenDatabase;
	}
}
