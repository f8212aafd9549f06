/*
 * Database explorer for Red tools: adds good, bad, labeled and not labeled filters, a modal
 * labeling dialog driven by the current filter, and region items chosen when the filter text
 * starts with "region".
 */
using System;
using System.Collections.Generic;

using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI;
using System.Text.RegularExpressions;

namespace BeldeVia.Training.UI.ViewModels
{
	public class RedToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
	{
		public RedToolDatabaseExplorerViewModel(IRedDatabase database, RecentFiltersQueue recentFilters = null) : base(database, recentFilters)
		{
			StandardFilters.AddRange(new List<Filter>
			{
				new Filter("good", "good", "score", false),
				new Filter("bad", "bad", "score", true),
				new Filter("labeled", "labeled", "score", true),
				new Filter("not labeled", "not labeled", "score", true)

			});

			LabelViews = new RelayCommand(() =>
			{
				var dlg = new Dialog
				{
					Title = Resources.DatabaseCommands_LabelViews,
					DataContext = new RedLabelDialogViewModel(Database, Filter.Value)
				};
				dlg.ShowDialog();
			});
		}

		public override List<string> SortCriterias => new List<string> { "duration", "score", "difficulty", "random" };

		internal override void CreateUpdateViewItems(out Type itemType, out Func<SortedViewKey, ViewModels.DatabaseExplorer.ViewItemViewModel> createView)
		{
			base.CreateUpdateViewItems(out itemType, out createView);

			// A leading "region", an optional "!" and an optional bracketed part, followed by
			// whitespace or end, selects region items; "region![a] score" matches, while "regions"
			// does not.
			Match m = Regex.Match(Filter.Value, @"^\s*(region)(!?)(\[(.*)\])?(\s|$)");
			if (m.Success)
			{
				itemType = typeof(RegionViewItemViewModel);
				createView = key => new RegionViewItemViewModel(this, key);
			}
		}

		public IRedDatabase Database => base.Database as IRedDatabase;
	}
}
