/*
 * Represents one named set of the database for the view being shown. It tells whether the view's
 * marking belongs to that set and offers a command that adds the view's samples to the set or
 * removes them. Create builds one entry for each set name in the database summary.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  public class SetInfoViewModel : ViewModelBase
  {
    private IViewSetsViewModel viewSetsViewModel;

    internal SetInfoViewModel(IViewSetsViewModel viewSetsViewModel, string name) : base(false)
    {
      this.viewSetsViewModel = viewSetsViewModel;

      Name = name;
    }

    public string Name { get; }
    /// <summary>
    /// The result is false when the view model or its marking is null.
    /// </summary>
    public bool IsMember => viewSetsViewModel?.Marking?.Sets.Any(si => si.Name == Name) == true;

    /// <summary>
    /// A new command is made on each read. It acts on the samples matched by the current view key's
    /// filter string.
    /// </summary>
    public IRelayCommand Toggle => new RelayCommand(delegate
    {
      if (IsMember)
      {
        viewSetsViewModel.Database.RemoveSamplesFromSet(viewSetsViewModel.ViewKey.ToFilterString(), Name);
      }
      else
      {
        viewSetsViewModel.Database.AddSamplesToSet(viewSetsViewModel.ViewKey.ToFilterString(), Name);
      }
    });

    public static List<SetInfoViewModel> Create(IViewSetsViewModel viewModel)
    {
      return viewModel.Database.Summary().SelectNodes("/database_summary/counts/set/@name").Cast<System.Xml.XmlAttribute>().Select(e => e.Value).Select(s => new SetInfoViewModel(viewModel, s)).ToList();
    }
  }
}
