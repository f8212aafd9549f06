/*
 * Closes the generic view model locator base over ISampleViewerViewModel and adds nothing of its
 * own.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class SampleViewerViewModelLocator : ViewModelLocatorBase<ISampleViewerViewModel>
{
}
