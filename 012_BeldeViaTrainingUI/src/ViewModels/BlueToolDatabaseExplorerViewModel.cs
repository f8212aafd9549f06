/*
 * Adapts the database explorer to blue tools. It appends blue filters for labeled, unlabeled,
 * matchless, found and labeled features. It opens a non-modal labeling dialog, which is enabled
 * only while the tool is idle, of blue type and has at least one model, and it keeps the
 * multi-selection label command permanently disabled. Model parameter changes re-evaluate that
 * label command. A filter that begins with "feature" or "match" switches the listed item kind to
 * feature or match items.
 */
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    using Exception = BeldeVia.Exception;

    public class BlueToolDatabaseExplorerViewModel : ToolDatabaseExplorerViewModel
    {
        public BlueToolDatabaseExplorerViewModel(IBlueDatabase database, RecentFiltersQueue recentFilters = null)
            : base(database, recentFilters)
        {
            // These are appended after the generic "new", "trained" and "not trained" filters that
            // the base constructor has already added.
            StandardFilters.AddRange(new[] {
                new Filter("labeled", "labeled", "min(feature!/score)", true),
                new Filter("not labeled", "not labeled", "match/score", true),
                new Filter("no matches", "count(match)=0", "", true),
                new Filter("found features", "feature", "", true),
                new Filter("labeled features", "feature!", "", true)
            });
            
            LabelViews = new RelayCommand(
                () =>
                {
                    var dialog = new Dialog { Title = Resources.DatabaseCommands_LabelViews, DataContext = new BlueReadLabelData(this) };
                    // Show is used rather than ShowDialog, so this dialog is modeless and the
                    // command returns at once, unlike the labeling dialogs of the other tools.
                    dialog.Show();
                },
                () => !Tool.Status.IsBusy && Tool.Type == ToolType.Blue && Tool.Models.Count > 0);

            // The action is empty and the predicate always returns false, so multi-selection
            // labeling is never offered for blue tools.
            LabelViewsForMultiSelection = new RelayCommand(
                () =>
                {
                }, 
                () => false);
        }

        protected override void ParameterChangedHandler(string name)
        {
            base.ParameterChangedHandler(name);

            // Any parameter whose name starts with "models" can change Tool.Models.Count, which
            // the LabelViews predicate reads, so the command is re-queried here after the base
            // handler.
            if (name.StartsWith("models"))
                LabelViews.RaiseCanExecuteChanged(true);
        }

        public override List<string> SortCriterias => new List<string>{"duration", "count(feature)", "count(match)", "difficulty", "random" };

        internal override void CreateUpdateViewItems(out Type itemType, out Func<SortedViewKey, ViewItemViewModel> createView)
        {
            base.CreateUpdateViewItems(out itemType, out createView);
       
            // Succeeds when the filter, after optional leading whitespace, starts with "feature"
            // or "match", optionally followed by "!" and a bracketed part, then whitespace or the
            // end; "feature![a] x" matches with group 1 "feature", while "features" does not.
            var match = Regex.Match(Filter.Value, @"^\s*(feature|match)!?(\[.*\])?(\s|$)");
            if (match.Success)
            {
                if (match.Groups[1].Value == "feature")
                {
                    itemType = typeof(FeatureViewItemViewModel);
                    createView = (key) => new FeatureViewItemViewModel(this, key);
                }
                else
                {
                    itemType = typeof(MatchViewItemViewModel);
                    createView = (key) => new MatchViewItemViewModel(this, key);
                }
            }
        }
        
        /// <summary>
        /// Hides the base Tool with an as-cast, so it is null when the tool does not implement
        /// IBlueTool.
        /// </summary>
        public new IBlueTool Tool => base.Tool as IBlueTool;
    }
}
