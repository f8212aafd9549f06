/*
 * Database explorer for Blue tools: adds filters on labels, matches and features, a non-modal
 * labeling dialog, and switches the item view to feature or match items when the filter text
 * starts with those words.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using GalaSoft.MvvmLight.Threading;

using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.Training.UI.Properties;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
	public class BlueToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
	{
		public BlueToolDatabaseExplorerViewModel(IBlueDatabase database, RecentFiltersQueue recentFilters = null) : base(database, recentFilters)
		{
			StandardFilters.AddRange(new List<Filter>
			{
				new Filter("labeled", "labeled", "min(feature!/score)", true),
				new Filter("not labeled", "not labeled", "match/score", true),
				new Filter("no matches", "count(match)=0", "", true),
				new Filter("found features", "feature", "", true),
				new Filter("labeled features", "feature!", "", true),
			});

			// Opened with Show rather than ShowDialog, so the dialog is non-modal; the command is
			// enabled only when the tool is idle, is a Blue tool and has at least one model.
			LabelViews = new RelayCommand(() =>
			{
				var dlg = new Dialog
				{
					Title = Resources.DatabaseCommands_LabelViews,
					DataContext = new BlueReadLabelData(this)
				};
				dlg.Show();
			}, () => !Tool.Status.IsBusy && Tool.Type == BeldeVia.ToolType.Blue && Tool.Models.Count > 0);
		}
		protected override void ParameterChangedHandler(string name)
		{
			base.ParameterChangedHandler(name);

			// The base handler runs first; a parameter whose name starts with "models" can change
			// the model count, so the labeling command's enabled state is re-evaluated.
			if (name.StartsWith(nameof(BlueParameters.models)))
			{
				LabelViews.RaiseCanExecuteChanged(true);
			}
		}

		public override List<string> SortCriterias => new List<string> { "duration", "count(feature)", "count(match)", "difficulty", "random" };

		internal override void CreateUpdateViewItems(out Type itemType, out Func<SortedViewKey, ViewItemViewModel> createView)
		{
			base.CreateUpdateViewItems(out itemType, out createView);

			// Matches a leading "feature" or "match", an optional "!", an optional bracketed part,
			// then whitespace or end; "feature![x] score" matches, but "features" does not and
			// keeps the base item type.
			Match m = Regex.Match(Filter.Value, @"^\s*(feature|match)!?(\[.*\])?(\s|$)");
			if (m.Success)
			{
				var type = m.Groups[1].Value;
				if (type == "feature")
				{
					itemType = typeof(FeatureViewItemViewModel);
					createView = key => new FeatureViewItemViewModel(this, key);
				}
				else
				{
					itemType = typeof(MatchViewItemViewModel);
					createView = key => new MatchViewItemViewModel(this, key);
				}
			}
		}

		public IBlueTool Tool => base.Tool as IBlueTool;
	}
}
