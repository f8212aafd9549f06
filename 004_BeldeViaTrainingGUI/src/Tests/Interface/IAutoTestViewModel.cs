/*
 * Bundles the test framework with the scenario and dashboard view models that an automated test
 * uses.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IAutoTestViewModel
    {
        ICodedUITest TestFramework { get; set; }
        IScenarioViewModel Scenario { get; set; }
        IDashboardViewModel Dashboard { get; set; }
    }
}
