/*
 * Adapts the database explorer to red tools. It appends good, bad, labeled and not labeled
 * filters, and both labeling commands open a modal RedLabelDialogViewModel dialog. The whole-list
 * command passes the current filter and CountViews with false, and the selection command passes
 * the selection filter, the selected key count and true. A filter that begins with "region"
 * switches the listed items to region view items.
 */
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    using Exception = BeldeVia.Exception;

    public class RedToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
    {
        public RedToolDatabaseExplorerViewModel(IRedDatabase database, RecentFiltersQueue recentFilters = null)
            : base(database, recentFilters)
        {
            StandardFilters.AddRange(new[] {
                new Filter("good", "good", "score", false),
                new Filter("bad", "bad", "score", true),
                new Filter("labeled", "labeled", "score", true),
                new Filter("not labeled", "not labeled", "score", true)
            });

            LabelViews = new RelayCommand(
                () => { new Dialog { Title = Resources.DatabaseCommands_LabelViews, DataContext = new RedLabelDialogViewModel(Database, Filter.Value, CountViews, false) }.ShowDialog(); });

            LabelViewsForMultiSelection = new RelayCommand(
                () => { new Dialog { Title = Resources.DatabaseCommands_LabelViews, DataContext = new RedLabelDialogViewModel(Database, GetMultiSelectFilter(), SelectedKeys == null ? 0 : SelectedKeys.Count, true) }.ShowDialog(); },
                () => CanExecuteDatabaseExplorerContextMenu(false));
        }

        public override List<string> SortCriterias => new List<string>{ "duration", "score", "difficulty" , "random"};

        internal override void CreateUpdateViewItems(out Type itemType, out Func<SortedViewKey, ViewItemViewModel> createView)
        {
            base.CreateUpdateViewItems(out itemType, out createView);

            // Matches "region", an optional "!", an optional bracketed part, then whitespace or
            // end; "region![x]" matches but "regions" does not. Only success is used, not the
            // captured groups.
            var match = Regex.Match(Filter.Value, @"^\s*(region)(!?)(\[(.*)\])?(\s|$)");
            if (match.Success)
            {
                    itemType = typeof(RegionViewItemViewModel);
                    createView = (key) => new RegionViewItemViewModel(this, key);
            }
        }

        /// <summary>
        /// Hides the base Database with an as-cast, so it is null for databases that are not
        /// IRedDatabase.
        /// </summary>
        public new IRedDatabase Database => base.Database as IRedDatabase;
    }
}
