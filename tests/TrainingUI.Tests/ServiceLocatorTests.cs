using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using IsPreviewModeChangedMessage = BeldeVia.UI.IsPreviewModeChangedMessage;
using BeldeVia.UI.ViewModels;
using Xunit;

namespace TrainingUI.Tests
{
    /// <summary>
    /// The locator the program starts is one static instance: its tests stay in one class, so
    /// they do not run side by side.
    /// </summary>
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

        [Fact]
        public void ViewModels_StartInThePreviewModeThePreviewServiceHolds()
        {
            // The program's locator, with the preview mode registered as the program does at its start.
            RalteFenSuiteServiceLocator.Initialize();
            ServiceLocator.Instance.Replace<IPreviewModeStateService>(() => new IsPreviewModeChangedMessage(true));

            Assert.True(new ViewModelBase(false).IsPreviewMode);
        }
    }
}
