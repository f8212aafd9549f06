/*
 * Declares ISample, a labelled entry holding a Model.StepParam and two check flags, and
 * IScenarioViewModel, which exposes two observable collections of such samples named Samples and
 * Scenarios.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface ISample
    {
        string Content { get; set; }
        Model.StepParam Parameter { get; set; }

        bool IsChecked { get; set; }
        bool IsCheckedTarget { get; set; }
    }
        public interface IScenarioViewModel
        {
            ObservableCollection<ISample> Samples { get; set; }
            ObservableCollection<ISample> Scenarios { get; set; }
        }
    
}
