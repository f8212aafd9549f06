/*
 * Makes a training-UI service locator the shared Common.Utilities.ServiceLocator instance and
 * fills it with factories for view models, dialogs, message boxes, streams, overlays and the
 * sample viewer. Initialize first sets the instance, then lets the base class register its
 * services, then adds this layer's own. The Replace calls come last, after the base registration,
 * and swap in this layer's factories under interfaces from both namespaces. Every registration
 * stores a lambda, so no service object is built while Initialize runs. ReleaseUnmanagedResources
 * disposes the busy service and the background waiter, when they are registered, before the base
 * cleanup.
 */
using System;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI.Spinner;
using BeldeVia.Training.UI.Spinner.WindowManager;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// Derives from the BeldeVia.UI locator of the same name. It adds training-UI registrations and
	/// disposes two of them on release.
	/// </summary>
	public class RalteFenSuiteServiceLocator : BeldeVia.UI.RalteFenSuiteServiceLocator
	{
		public static void Initialize()
		{
			// Set before anything registers, so that the static base registration and every call
			// below go through this locator.
			Common.Utilities.ServiceLocator.Instance = new RalteFenSuiteServiceLocator();

			// Base-layer services go in before this layer's, and the Replace calls at the end run
			// after them.
			BeldeVia.UI.RalteFenSuiteServiceLocator.RegisterServices();

			// Each Register passes a factory lambda, so the concrete type is named here but
			// nothing is created at this line.
			Common.Utilities.ServiceLocator.Instance.Register<IDatabaseOverviewViewModelFactory>(() => new DatabaseOverviewViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IDatabaseExplorerViewModelFactory>(() => new DatabaseExplorerViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IViewerViewModelFactory>(() => new ViewerViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IToolParametersViewModelFactory>(() => new ToolParametersViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorService>(() => new ModelEditorService());
			Common.Utilities.ServiceLocator.Instance.Register<IViewKeyService>(()=> new ViewKeyService());
			// The overview's class tables take their double-click (filter) style only when this is registered.
			Common.Utilities.ServiceLocator.Instance.Register<ISelectUIStateService>(() => new SelectUIStateService());
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorView>(()=> new ModelEditorView());


			// Two factories share IToolModelsViewModelFactory and are told apart by a key: the
			// ToolType member's name as a string, such as "Blue" or "BlueRead".
			Common.Utilities.ServiceLocator.Instance.Register<IToolModelsViewModelFactory>(()=> new BlueToolModelsViewModelFactory(), ToolType.Blue.ToString());
			Common.Utilities.ServiceLocator.Instance.Register<IToolModelsViewModelFactory>(()=> new BlueReadToolModelsViewModelFactory(), ToolType.BlueRead.ToString());

			// Same keyed pattern: one editor view model factory per ModelType, each keyed by that
			// enum member's name.
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorViewModelFactory>(()=> new NodeModelEditorViewModelFactory(), ModelType.Node.ToString());
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorViewModelFactory>(()=> new RegexModelEditorViewModelFactory(), ModelType.Regex.ToString());
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorViewModelFactory>(()=> new StringModelEditorViewModelFactory(), ModelType.String.ToString());
			Common.Utilities.ServiceLocator.Instance.Register<IModelEditorViewModelFactory>(()=> new LayoutModelEditorViewModelFactory(), ModelType.Layout.ToString());

			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IOptionsDialogService>(() => new Dialog());
			Common.Utilities.ServiceLocator.Instance.Register<ISaveFileDialog>(() => new DefaultSaveFileDialog());
			Common.Utilities.ServiceLocator.Instance.Register<IStreamFactory>(() => new StreamFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IToolChainViewModel>(() => new ToolChainViewModel());
			Common.Utilities.ServiceLocator.Instance.Register<IStreamPillViewModelFactory>(() => new StreamPillViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IToolPillViewModelFactory>(()=> new ToolPillViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IWorkspaceBrowserViewModel>(()=> new WorkspaceBrowserViewModel());
			Common.Utilities.ServiceLocator.Instance.Register<IToolDatabaseFilterService>(() => new ToolDatabaseFilterService());
			Common.Utilities.ServiceLocator.Instance.Register<INewToolSelectViewModelFactory>(() => new NewToolSelectViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IWorkspaceItemViewModelFactory>(() => new WorkspaceItemViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IProgressControlFactory>(() => new ProgressControlFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IImageFactory>(() => new WpfImageFactory());
			Common.Utilities.ServiceLocator.Instance.Register<IStatusBarItemFactory>(() => new StatusBarItemFactory());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.ViewModels.IQueryNameData>(() => new BeldeVia.UI.ViewModels.QueryNameData());
			Common.Utilities.ServiceLocator.Instance.Register<IEditDeploymentTargetViewModel>(() => new EditDeploymentTargetViewModel());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IMessageBoxService>(() => new MessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IErrorMessageBoxService>(() => new ErrorMessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IWarningMessageBoxService>(() => new WarningMessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IExclamationMessageBoxService>(() => new ExclamationMessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IQuestionMessageBoxService>(() => new QuestionMessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IConfirmationMessageBoxService>(() => new ConfirmationMessageBoxService());
			Common.Utilities.ServiceLocator.Instance.Register<BeldeVia.UI.IOpenFileDialog>(() => new BeldeVia.UI.DefaultOpenFileDialog());
			Common.Utilities.ServiceLocator.Instance.Register<Common.Utilities.IBusyService>(() => new BusyService());
			// Registered before IBackgroundWaiter because the waiter's lambda fetches the existing
			// window manager when it runs, so this entry must already be in place.
			Common.Utilities.ServiceLocator.Instance.Register<IWindowManager>(() => new WindowManagerBase());
			Common.Utilities.ServiceLocator.Instance.Register<IBackgroundWaiter>(() => new BackgroundWaiter(
					Common.Utilities.ServiceLocator.Instance.GetExistingInstance<IWindowManager>()
				));

			// Each overlay factory is installed twice, under the interface written with the UI.
			// prefix and under the BeldeVia.UI one, so both lookups reach the same concrete
			// factory type.
			Common.Utilities.ServiceLocator.Instance.Replace<UI.IViewOverlayViewModelFactory>(() => new ViewOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.IViewOverlayViewModelFactory>(() => new ViewOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<UI.IFeatureOverlayViewModelFactory>(() => new FeatureOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.IFeatureOverlayViewModelFactory>(() => new FeatureOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<UI.IMatchOverlayViewModelFactory>(() => new MatchOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.IMatchOverlayViewModelFactory>(() => new MatchOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<UI.IRegionOverlayViewModelFactory>(() => new RegionOverlayViewModelFactory());
			Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.IRegionOverlayViewModelFactory>(() => new RegionOverlayViewModelFactory());

			// The sample viewer follows the same pattern, replaced under both its local interface
			// and the BeldeVia.UI.ViewModels one.
			Common.Utilities.ServiceLocator.Instance.Replace<ISampleViewerViewModel>(() => new SampleViewerViewModel());
			Common.Utilities.ServiceLocator.Instance.Replace<BeldeVia.UI.ViewModels.ISampleViewerViewModel>(() => new SampleViewerViewModel());
		}

		/// <summary>
		/// Disposes the busy service and the background waiter only when each is registered and
		/// implements IDisposable, then hands over to the base cleanup.
		/// </summary>
		protected override void ReleaseUnmanagedResources()
		{
			// The IsRegistered check keeps GetExistingInstance from being called for a service
			// that has no registration.
			if (Common.Utilities.ServiceLocator.Instance.IsRegistered<Common.Utilities.IBusyService>())
			{
				(Common.Utilities.ServiceLocator.Instance.GetExistingInstance<Common.Utilities.IBusyService>() as IDisposable)?.Dispose();
			}

			// Same guard for the background waiter, which holds the window manager it fetched when
			// it was built.
			if (Common.Utilities.ServiceLocator.Instance.IsRegistered<IBackgroundWaiter>())
			{
				(Common.Utilities.ServiceLocator.Instance.GetExistingInstance<IBackgroundWaiter>() as IDisposable)?.Dispose();
			}

			// Base cleanup runs only after both services above have had their chance to be
			// disposed.
			base.ReleaseUnmanagedResources();
		}
	}
}
