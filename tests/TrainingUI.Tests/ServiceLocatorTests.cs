using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using Xunit;

namespace TrainingUI.Tests
{
    public class ServiceLocatorTests
    {
        /// <summary>
        /// DatabaseOverview styles its class tables, whose cells carry the double-click that
        /// filters the explorer, only when the locator the program starts holds a select-UI state.
        /// </summary>
        [Fact]
        public void ProgramLocator_HoldsTheSelectUIStateTheOverviewStylesItsClassTablesBy()
        {
            RalteFenSuiteServiceLocator.Initialize();

            Assert.NotNull(ServiceLocator.Instance.GetExistingInstance<ISelectUIStateService>());
        }
    }
}
