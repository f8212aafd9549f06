/*
 * Contract for the dashboard: an observable TestID list, a scenario-change handler and UnRegister.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IDashboardViewModel
    {
        ObservableCollection<ViewModel.TestID> TestList { get; set; }

        void OnScenarioChanged(object obj);
        void UnRegister();
    }
}
