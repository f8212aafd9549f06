using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using Xunit;

namespace TrainingUI.Tests
{
    public class PreviewModeTests
    {
        [Fact]
        public void ViewModels_StartInThePreviewModeThePreviewServiceHolds()
        {
            // The program's locator, with the preview mode registered as the program does at its start.
            BeldeVia.Training.UI.RalteFenSuiteServiceLocator.Initialize();
            ServiceLocator.Instance.Replace<IPreviewModeStateService>(() => new IsPreviewModeChangedMessage(true));

            Assert.True(new ViewModelBase(false).IsPreviewMode);
        }
    }
}
