/*
 * Adapts the database explorer to green tools. It appends labeled, not labeled, unknown and
 * mismatch filters, and it offers the green sort criteria. Both labeling commands open a modal
 * GreenTagViewModel dialog 450 wide. The single command passes the current filter text with false,
 * and the multi-selection command passes the selection filter with true and is gated by the
 * context-menu check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    using Exception = BeldeVia.Exception;

    public class GreenToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
    {
        public GreenToolDatabaseExplorerViewModel(IGreenDatabase database, RecentFiltersQueue recentFilters = null)
            : base(database, recentFilters)
        {
            StandardFilters.AddRange(new[] {
                new Filter("labeled", "labeled", "", true),
                new Filter("not labeled", "not labeled", "", true),
                new Filter("unknown", "unknown", "", true),
                new Filter("mismatch", "mismatch", "score", false)
            });

            // Built without a can-execute predicate, so this command is not gated by tool state
            // here, even though the base status handler raises its CanExecuteChanged.
            LabelViews = new RelayCommand(() =>
            {
                var dialog = new Dialog
                {
                    Title = Resources.DatabaseCommands_LabelViews,
                    DataContext = new GreenTagViewModel(this, database, Filter.Value, false),
                    Width = 450
                };
                dialog.ShowDialog();
            });

            LabelViewsForMultiSelection = new RelayCommand(
                () =>
                {
                    var dialog = new Dialog
                    {
                        Title = Resources.DatabaseCommands_LabelViews,
                        DataContext = new GreenTagViewModel(this, database, GetMultiSelectFilter(), true),
                        Width = 450
                    };
                    dialog.ShowDialog();
                }, 
                () => CanExecuteDatabaseExplorerContextMenu(false));
        }

        /// <summary>
        /// A new list is built on each read; the names are passed through as sort keys.
        /// </summary>
        public override List<string> SortCriterias => new List<string>{ "duration", "score", "difficulty" , "random"};

        /// <summary>
        /// Hides the base Database with an as-cast, so it is null for databases that are not
        /// IGreenDatabase.
        /// </summary>
        public new IGreenDatabase Database => base.Database as IGreenDatabase;
    }
}
