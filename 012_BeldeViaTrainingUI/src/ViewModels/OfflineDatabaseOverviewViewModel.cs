using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Read-only overview of a database, built entirely from its XML summary document.
    /// </summary>
    public class OfflineDatabaseOverviewViewModel : DatabaseOverviewViewModelBase
    {
        // The field that contains the currently selected state
        private StatsSelection statsMode;

        /// <summary>
        ///     Parsing and initialization in the constructor
        /// </summary>
        /// <param name="summary">Xml summary</param>
        public OfflineDatabaseOverviewViewModel(XmlDocument summary)
        {
            Summary = summary;
            // The summary must contain a tool element with a type attribute. Without one, this
            // line throws a null reference exception.
            ToolType = ToolTypeExt.Parse(summary.SelectSingleNode("//tool").Attributes["type"].Value);
            // Only red tool types get a red graph. StatsSelected relies on RedGraphViewModel not
            // being null.
            if (ToolType == ToolType.RedLegacy || ToolType == ToolType.RedStandard || ToolType == ToolType.RedHighDetailQuick)
            {
                RedGraphViewModel = new RedGraphViewModel { Summary = summary };
            }

            if (ToolType == ToolType.GreenLegacy || ToolType == ToolType.GreenStandard || ToolType == ToolType.GreenHighDetailQuick)
            {
                GreenGraphViewModel = new GreenGraphViewModel { Summary = summary };
            }
        }

        /// <summary>
        ///     Command for filtering the confusion matrix entries
        /// </summary>
        /// <returns>The confusion matrix command</returns>
        public IRelayCommand FilterConfMatrixEntry
        {
            get
            {
                // A new command instance is returned on every read, and it can never execute.
                return new RelayCommand<XmlAttribute>(
                    attr =>
                    {
                    },
                    o => false);
            }
        }

        /// <summary>
        ///     The RedGraphViewModel for red tool databases
        /// </summary>
        public RedGraphViewModel RedGraphViewModel { get; internal set; }

        /// <summary>
        ///     The GreenGraphViewModel for green tool databases
        /// </summary>
        public GreenGraphViewModel GreenGraphViewModel { get; internal set; }

        /// <summary>
        ///     Type of tool
        /// </summary>
        public ToolType ToolType { get; }

        /// <summary>
        ///     Applied keyword filter
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        ///     Sets listed in the counts of the summary
        /// </summary>
        public List<SetViewModel> Sets => Summary?.SelectNodes("/database_summary/counts/set").Cast<XmlElement>().Select(e => new SetViewModel(null, e)).ToList();

        /// <summary>
        ///     Gets the known classes
        /// </summary>
        public IEnumerable<string> KnownClasses
        {
            get
            {
                // The xPath depends on the tool family. For any type not listed it stays empty,
                // and SelectNodes then throws an XPath exception.
                var knowClasses = new List<string> { };
                var xPath = "";
                switch (ToolType)
                {
                    case ToolType.RedLegacy:
                    case ToolType.RedStandard:
                    case ToolType.RedHighDetailQuick:
                        xPath = "//class/@name";
                        break;
                    case ToolType.GreenLegacy:
                    case ToolType.GreenStandard:
                    case ToolType.GreenHighDetailQuick:
                        xPath = xPath = "//tag/@name";
                        break;
                    case ToolType.Blue:
                    case ToolType.BlueRead:
                        xPath = "//feature/@name";
                        break;
                }

                // Each read queries the whole document again. Callers such as IsMultiClass and
                // DisplayKnownClasses repeat the query every time.
                knowClasses = Summary
                    .SelectNodes(xPath).Cast<XmlAttribute>().Select(a => a.Value).ToList();
                return knowClasses;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is multi class.
        /// </summary>
        /// <value><c>true</c> if this instance is multi class; otherwise, <c>false</c>.</value>
        public bool IsMultiClass => KnownClasses.Count() > 1;

        /// <summary>
        ///     The string to display if images / samples
        /// </summary>
        public string ImagesOrSamplesText => Resources.Generic_Samples;

        /// <summary>
        ///     A string containing all data of the database as xml
        /// </summary>
        public sealed override XmlDocument Summary { get; protected set; }

        /// <summary>
        ///     Mode how stats are displayed
        /// </summary>
        public Dictionary<StatsSelection, string> StatsSelectionModes =>
            new()
            {
                { StatsSelection.Views, Resources.Generic_Views },
                { StatsSelection.UntrainedViews, Resources.Generic_UntrainedViews },
                { StatsSelection.Regions, Resources.Generic_Regions },
                { StatsSelection.UntrainedRegions, Resources.Generic_UntrainedRegions }
            };

        /// <summary>
        ///     Gets StatsMode from selected item in the combobox
        /// </summary>
        public StatsSelection StatsSelected
        {
            // The value goes to the red graph as well. Setting it for a tool that is not red
            // throws, because RedGraphViewModel is null.
            get => statsMode;
            set
            {
                statsMode = value;
                RedGraphViewModel.StatsSelected = value;
                RaisePropertyChanged(nameof(StatsSelected));
            }
        }

        /// <summary>
        ///     Gets the display known classes.
        /// </summary>
        /// <value>The display known classes.</value>
        public System.Windows.Data.ListCollectionView DisplayKnownClasses
        {
            get
            {
                // An "all" entry always comes first, followed by one entry per class. The view
                // groups them by the Group property.
                var knownClasses = new List<GroupedClasses> { new() { Name = Resources.Generic_All, Group = Resources.Generic_All, Mode = GroupedClasses.DisplayMode.all } };

                foreach (var className in KnownClasses)
                {
                    knownClasses.Add(new GroupedClasses { Name = className, Group = Resources.Generic_Class, Mode = GroupedClasses.DisplayMode.perclass });
                }

                var listCollectionView =
                    new System.Windows.Data.ListCollectionView(knownClasses);
                listCollectionView.GroupDescriptions.Add(
                    new System.Windows.Data.PropertyGroupDescription("Group"));
                return listCollectionView;
            }
        }
    }
}
