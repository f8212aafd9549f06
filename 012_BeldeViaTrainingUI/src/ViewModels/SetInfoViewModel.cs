using System.Collections.Generic;
using System.Linq;

using BeldeVia.Training.UI.Interfaces;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// ViewModel for one set in the known sets.
    /// </summary>
    public class SetInfoViewModel : ViewModelBase
    {
        private IViewSetsViewModel viewSetsViewModel;
        private IDatabaseExplorerViewModel databaseExplorerViewModel;

        /// <summary>
        /// Without an explorer view model only Toggle can be used; ToggleMulti needs the second
        /// constructor.
        /// </summary>
        internal SetInfoViewModel(IViewSetsViewModel viewSetsViewModel, string name) : base(false)
        {
            this.viewSetsViewModel = viewSetsViewModel;
            Name = name;
        }

        internal SetInfoViewModel(IViewSetsViewModel viewSetsViewModel, IDatabaseExplorerViewModel databaseExplorerViewModel, string name) : this(viewSetsViewModel, name)
        {
            this.databaseExplorerViewModel = databaseExplorerViewModel;
        }

        /// <summary>
        /// The name/id of the set.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The current sample is member of the set or not.
        /// </summary>
        public bool IsMember => viewSetsViewModel?.Marking?.Sets.Any(si => si.Name == Name) == true;

        /// <summary>
        /// Command to toggle between member and not member of the set.
        /// If this sample is member of the set, remove it and vice versa.
        /// </summary>			
        public IRelayCommand Toggle
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Membership is taken from the current sample, even when applied to a
                    // multi-selection in ToggleMulti.
                    if (IsMember)
                    {
                        viewSetsViewModel.Database.RemoveSamplesFromSet(viewSetsViewModel.ViewKey.ToFilterString(), Name);
                    }
                    else
                    {
                        viewSetsViewModel.Database.AddSamplesToSet(viewSetsViewModel.ViewKey.ToFilterString(), Name);
                    }
                });
            }
        }

        /// <summary>
        /// Command to toggle between member and not member of the set.
        /// If the selected samples are member of the set, remove them and vice versa.
        /// </summary>			
        public IRelayCommand ToggleMulti
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The direction follows the current sample's membership, so selected samples
                    // that differ from it are all moved the same way.
                    if (IsMember)
                    {
                        viewSetsViewModel.Database.RemoveSamplesFromSet(databaseExplorerViewModel.GetMultiSelectFilter(), Name);
                    }
                    else
                    {
                        viewSetsViewModel.Database.AddSamplesToSet(databaseExplorerViewModel.GetMultiSelectFilter(), Name);
                    }
                });
            }
        }

        /// <summary>
        /// One entry per set name in the database summary, in summary order.
        /// </summary>
        public static List<SetInfoViewModel> Create(IViewSetsViewModel viewModel)
        {
            return viewModel.Database.Summary("")
                .SelectNodes("/database_summary/counts/set/@name")
                .Cast<System.Xml.XmlAttribute>().Select(e => e.Value)
                .Select(s => new SetInfoViewModel(viewModel, s))
                .ToList();
        }

        public static List<SetInfoViewModel> Create(IViewSetsViewModel viewModel, IDatabaseExplorerViewModel databaseExplorerViewModel)
        {
            return viewModel.Database.Summary("")
                .SelectNodes("/database_summary/counts/set/@name")
                .Cast<System.Xml.XmlAttribute>().Select(e => e.Value)
                .Select(s => new SetInfoViewModel(viewModel, databaseExplorerViewModel, s))
                .ToList();
        }
    }
}
