/*
 * Keeps the overlay's feature and match view models in step with the view's feature and match
 * lists, and tracks selection and the last right-click. Update reads the current view, then
 * reconciles both collections index by index in place. It reuses a view model when the runtime
 * type matches and otherwise builds a new one through a factory resolved from the service locator.
 * After both lists are reconciled, each feature view model is linked to the match view model that
 * contains its feature. Selection queries and clearing go through SelectableFeatures, so a
 * subclass that narrows it narrows them too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ZoomControl;

namespace BeldeVia.UI.ViewModels
{
	public class BlueViewOverlayViewModel : ViewOverlayViewModel, IBlueViewOverlayViewModel
	{
		private Point? _LastRightClickedPositionInView;

		public new IBlueViewOverlayViewModelParent Parent => (IBlueViewOverlayViewModelParent)base.Parent;

		public double LastAngleRadians { get; set; } = 0;

		public Size LastSize { get; set; } = Size.Empty;

		public string LastFeatureName { get; set; } = "0";

		public ObservableCollection<IFeatureOverlayViewModel> Features { get; } = new ObservableCollection<IFeatureOverlayViewModel>();

		public ObservableCollection<IMatchOverlayViewModel> Matches { get; } = new ObservableCollection<IMatchOverlayViewModel>();

		public BlueViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
		{
		}

		public IBlueView GetView() => (IBlueView)View;

		public virtual void OnMouseDown(Point position)
		{
		}

		/// <summary>
		/// Virtual so subclasses can limit which features take part in selection; this default
		/// copies all of Features into a new list.
		/// </summary>
		public virtual List<IFeatureOverlayViewModel> SelectableFeatures => Features.ToList();

		public IEnumerable<IFeatureOverlayViewModel> SelectedFeatures => SelectableFeatures.Where(f => f.IsSelected);

		public override void Update() {
			var view = (IBlueView)View;
			Update(Features, FeatureOverlayViewModelFactory, view.Features,
				Matches, MatchOverlayViewModelFactory, view.Matches);
		}

		private IFeatureOverlayViewModel FeatureOverlayViewModelFactory(IFeature feature)
		{
			// Resolves the factory through the service locator on each call and passes this
			// overlay as the parent of the created view model.
			return ServiceLocator.Instance.GetNewInstance<IFeatureOverlayViewModelFactory>().Create(this, feature);
		}

		private IMatchOverlayViewModel MatchOverlayViewModelFactory(IMatch match)
		{
			return ServiceLocator.Instance.GetNewInstance<IMatchOverlayViewModelFactory>().Create(this, match);
		}

		protected void Update
		(
			ObservableCollection<IFeatureOverlayViewModel> featuresToUpdate,
			System.Func<IFeature, IFeatureOverlayViewModel> fovmFactory,
			ReadOnlyCollection<IFeature> featureSource,
			ObservableCollection<IMatchOverlayViewModel> matchesToUpdate,
			System.Func<IMatch, IMatchOverlayViewModel> movmFactory,
			ReadOnlyCollection<IMatch> matchSource
		)
		{
			var fovms = featuresToUpdate;
			var movms = matchesToUpdate;
			var features = featureSource;
            var matches = matchSource;

            // Update existing items
            for (int i = 0; i < System.Math.Min(fovms.Count, features.Count); i++)
			{
				// Match type
				if(fovms[i].Feature.GetType() == features[i].GetType())
				{
					// Match type: update
					fovms[i].Feature = features[i];
				}
				else
				{
					// Match type: recreate
					fovms[i]?.Cleanup();
					fovms[i] = fovmFactory.Invoke(features[i]);
				}
			}

			// Update non-existing items
			if (fovms.Count < features.Count)
			{
				for (int i = fovms.Count; i < features.Count; i++)
					fovms.Add(fovmFactory.Invoke(features[i]));
			}
			else
			{
				// Trims from the end: for 5 view models and 3 features, index 3 is cleaned up and
				// removed twice, leaving 3.
				while (fovms.Count > features.Count)
				{
					fovms[features.Count]?.Cleanup();
					fovms.RemoveAt(features.Count);
				}
			}

			// Update existing items
			for (int i = 0; i < System.Math.Min(movms.Count, matches.Count); i++)
			{
				if (movms[i].Match.GetType() == matches[i].GetType())
				{
					movms[i].Match = matches[i];
				}
				else
				{
					movms[i]?.Cleanup();
					movms[i] = movmFactory.Invoke(matches[i]);
				}
			}

			// Update non-existing items
			if (movms.Count < matches.Count)
			{
				for (int i = movms.Count; i < matches.Count; i++)
					movms.Add(movmFactory.Invoke(matches[i]));
			}
			else
			{
				while (movms.Count > matches.Count)
				{
					movms[matches.Count]?.Cleanup();
					movms.RemoveAt(matches.Count);
				}
			}

			// Runs after both lists are reconciled so the lookup sees current match view models; a
			// feature contained in no match gets null.
			foreach (var featureViewModel in fovms)
			{
				featureViewModel.Match = movms.FirstOrDefault(m => m.Match.Features.Contains(featureViewModel.Feature));
			}
		}

		public Point? LastRightClickedPositionInView
		{
			get => _LastRightClickedPositionInView;
			set => Set(ref _LastRightClickedPositionInView, value);
		}

		public IRelayCommand ClearSelection => new RelayCommand(
			() => { foreach (var feature in SelectableFeatures) feature.IsSelected = false; });
	}
}
