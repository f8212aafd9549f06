using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using System;
using System.Windows;

namespace BeldeVia.Training.UI {
  /// <summary>
  /// Class containing extensions which provide image overlaying functionality. The extensions can only be used after calling SetupOverlayEnvironment.
  /// </summary>
  public static class MarkingOverlayExtensions {
    /// <summary>
    /// Sets up the required resources for automatic image overlays. Is required if the overlay extensions are to be used
    /// </summary>
    /// <param name="timeout">Timeout in milliseconds for dispatcher application setup</param>
    /// <param name="forceServiceLocatorSetup">
    /// TRUE to force RalteFenSuiteServiceLocator into Marking Overlay environment regardless of the 
    /// already set up ServiceLocator type.</param>
    /// <param name="forceResourceSetup">
    /// TRUE to force Marking Overlay resources setup without checking if resources are already set up.
    /// May lead to duplicate resource errors due to ResourceType conflicts. </param>
    public static void SetupOverlayEnvironment(int timeout = 100, bool forceServiceLocatorSetup = false, bool forceResourceSetup = false) {
      // Order matters: the WPF application and its dispatcher must exist before SetupResources
      // reads Application.Current.
      BeldeVia.UI.MarkingOverlayExtensions.SetupWpfApp(timeout);
      SetupServiceLocator(forceServiceLocatorSetup);
      SetupResources(forceResourceSetup);
    }

    /// <summary>
    /// Clean up the overlay environment if concurrent executions are problematic. This might be required when creating new SetupEnvironment instances after
    /// a test teardown. In all other cases, this should not be required.
    /// </summary>
    public static void TeardownOverlayEnvironment() {
      BeldeVia.UI.MarkingOverlayExtensions.TeardownOverlayEnvironment();
    }

    /// <summary>
    /// An existing RalteFenSuiteServiceLocator is kept. Any other locator type is left in place
    /// unless forceSetup is set; then its registrations are reset before reinitializing.
    /// </summary>
    private static void SetupServiceLocator(bool forceSetup) {
      if (ServiceLocator.IsInitialized) {
        // Test if the current ServiceLocator instance is a RalteFenSuiteServiceLocator ...
        if (ServiceLocator.Instance.GetType().FullName == typeof(RalteFenSuiteServiceLocator).FullName) {
          return;
        }
        // Logged whether or not forceSetup then replaces the locator.
        Console.WriteLine($"Environment expects {typeof(ServiceLocator).FullName} instance to be of type {typeof(RalteFenSuiteServiceLocator).FullName}. Current type is {ServiceLocator.Instance.GetType().FullName}.");
        if (forceSetup) {
          ServiceLocator.Instance.Reset(); // Reset GetNewInstance and GetSharedInstance type registrations
        }
        else {
          return;
        }
      }
      Console.WriteLine($"Initializing {typeof(ServiceLocator).FullName} to be of type {typeof(RalteFenSuiteServiceLocator).FullName}.");
      RalteFenSuiteServiceLocator.Initialize();
    }

    private static void SetupResources(bool forceSetup) {
      // Finding "ViewControlContentTemplateSelector" is taken as the sign that the marking styles
      // are already merged. forceSetup merges them again, which can add duplicates.
      if (Application.Current.TryFindResource("ViewControlContentTemplateSelector") != null) {
        Console.WriteLine("Environment resources appear to already be set up. ");
        if (!forceSetup) {
          return;
        }
      }
      Console.WriteLine($"Adding required DataTemplates to Application ResourceDictionary.");
      // The pack URI loads MarkingStyle.xaml from the RalteFen.NET.Training.UI assembly, so that
      // assembly must be loadable.
      var templateDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/RalteFen.NET.Training.UI;component/Styles/MarkingStyle.xaml") };
      Application.Current.Resources.MergedDictionaries.Add(templateDictionary);
    }

    /// <summary>
    /// Overlay an IImage with all Markings contained in an ISample using a DrawingContext. The settigns of the DrawingContext can
    /// be adjusted to control rendering.
    /// </summary>
    /// <param name="sample">Sample containing image and Markings to draw</param>
    /// <param name="context">DrawingContext for specifying rendering settings</param>
    /// <param name="predicate">For filtering which Markings should be drawn. Return true for Markings that should be included.</param>
    /// <param name="format">The Image format of the target IImage</param>
    /// <param name="zoom">Factor for zooming image rendering</param>
    /// <param name="includeImage">FALSE if the original image should not be embedded in the target image with Markings overlayed.<br /> 
    /// Leaves the target image of the same size but without image content.</param>
    /// <returns>RalteFen NET IImage object containing original image with overlayed Markings</returns>
    public static IImage OverlayImage(this ISample sample, IDrawingContext context = null, Func<IView, int, bool> predicate = null, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true) {
      // Only the dispatcher's presence is checked here; services and resources are not verified.
      if (Application.Current?.Dispatcher == null) {
        throw new InvalidOperationException("The overlay environment has not been set up. Call SetupOverlayEnvironment.");
      }
      // Without a context, both markings and labels are drawn.
      context = context ?? new DrawingContext { ShowMarkings = true, ShowLabels = true };
      return BeldeVia.UI.MarkingOverlayExtensions.OverlayImage(sample, context, predicate, format, zoom, includeImage);
    }

    /// <summary>
    /// Overlay an IImage with all Markings contained in an IMarking using a DrawingContext. The settigns of the DrawingContext can
    /// be adjusted to control rendering.
    /// </summary>
    /// <param name="marking">Marking containing image and Markings to draw</param>
    /// <param name="context">DrawingContext for specifying rendering settings</param>
    /// <param name="predicate">For filtering which Markings should be drawn. Return true for Markings that should be included.</param>
    /// <param name="format">The Image format of the target IImage</param>
    /// <param name="zoom">Factor for zooming image rendering</param>
    /// <param name="includeImage">FALSE if the original image should not be embedded in the target image with Markings overlayed.<br /> 
    /// Leaves the target image of the same size but without image content.</param>
    /// <returns>RalteFen NET IImage object containing original image with overlayed Markings</returns>
    public static IImage OverlayImage(this IMarking marking, IDrawingContext context = null, Func<IView, int, bool> predicate = null, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true) {
      if (Application.Current?.Dispatcher == null) {
        throw new InvalidOperationException("The overlay environment has not been set up. Call SetupOverlayEnvironment.");
      }
      context = context ?? new DrawingContext { ShowMarkings = true, ShowLabels = true };
      return BeldeVia.UI.MarkingOverlayExtensions.OverlayImage(marking, context, predicate, format, zoom, includeImage);
    }

    /// <summary>
    /// Overlay an IImage with an IView using a DrawingContext. The settigns of the DrawingContext can
    /// be adjusted to control rendering.
    /// </summary>
    /// <param name="view">Singular IView object that should be overlayed. Will be converted to a Marking internally.</param>
    /// <param name="context">DrawingContext for specifying rendering settings</param>
    /// <param name="format">The Image format of the target IImage</param>
    /// <param name="zoom">Factor for zooming image rendering</param>
    /// <param name="includeImage">FALSE if the original image should not be embedded in the target image with Markings overlayed.<br /> 
    /// Leaves the target image of the same size but without image content.</param>
    /// <returns>RalteFen NET IImage object containing original image with overlayed Markings</returns>
    public static IImage OverlayImage(this IView view, IDrawingContext context = null, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true) {
      if (Application.Current?.Dispatcher == null) {
        throw new InvalidOperationException("The overlay environment has not been set up. Call SetupOverlayEnvironment.");
      }
      context = context ?? new DrawingContext { ShowMarkings = true, ShowLabels = true };
      // This overload takes no predicate, because the single view is always drawn.
      return BeldeVia.UI.MarkingOverlayExtensions.OverlayImage(view, context, format, zoom, includeImage);
    }
  }
}
