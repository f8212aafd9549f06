using System;
using BeldeVia.Common.Utilities;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    /// <summary>
    /// Service locator of the RalteFen suite; registers the services of the UI library, which the
    /// training UI then extends or replaces.
    /// </summary>
    public class RalteFenSuiteServiceLocator : ServiceLocator, IDisposable
    {
        /// <summary>
        /// Registers the UI library's services on the current locator instance.
        /// </summary>
        public static void RegisterServices()
        {
            var locator = ServiceLocator.Instance;
            locator.Register<IDispatcher>(() => new ApplicationDispatcher());
            locator.Register<IErrorHandlerService>(() => new ErrorHandlerService());
            locator.Register<IViewOverlayViewModelFactory>(() => new ViewOverlayViewModelFactory());
            locator.Register<IFeatureOverlayViewModelFactory>(() => new FeatureOverlayViewModelFactory());
            locator.Register<IMatchOverlayViewModelFactory>(() => new MatchOverlayViewModelFactory());
            locator.Register<IRegionOverlayViewModelFactory>(() => new RegionOverlayViewModelFactory());
            locator.Register<ISampleViewerViewModel>(() => new SampleViewerViewModel());
        }

        protected virtual void ReleaseUnmanagedResources()
        {
        }

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }
    }
}
