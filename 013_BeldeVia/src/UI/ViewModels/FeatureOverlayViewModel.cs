/*
 * View models for drawing a single feature, a layout match and its regions on top of a view. A
 * feature overlay holds its parent weakly. When handed a new feature, it clears selection, resets
 * its box to the feature's size and copies angle and position, raising change notifications for
 * the values bound controls derive from them. The box edges drive derived width, height and centre
 * values. A layout match overlay rebuilds one region view model per match region whenever its
 * match is set, unless SetMatchOnly is used.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Training;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ZoomControl;

namespace BeldeVia.UI.ViewModels
{
	public class FeatureOverlayViewModel : ViewModelBase, IFeatureOverlayViewModel
	{
		private WeakReference parent;
		protected IFeature _feature;
		protected bool _isSelected;
		private Size size;
		private double _FeatureAngleDegrees;
		private Point position;
		protected IMatchOverlayViewModel match;

		private double _Left;
		private double _Right;
		private double _Top;
		private double _Bottom;

		private SideDragThumb _closestSideDragThumb;

		public FeatureOverlayViewModel(IBlueViewOverlayViewModel parent)
		{
			// Held weakly, so this view model does not keep its parent alive; Parent is null once
			// the parent is collected.
			this.parent = new WeakReference(parent);
		}

		public IBlueViewOverlayViewModel Parent => parent.Target as IBlueViewOverlayViewModel;

		public IDrawingContext Context => ((IViewOverlayViewModel)Parent).Context;


		public virtual void OnMouseDown(bool toggleSelection)
		{
			// A toggle click flips only this feature; a plain click on an unselected feature
			// clears every other selection first, while a plain click on a selected one keeps the
			// current multi-selection.
			if (toggleSelection)
			{
				IsSelected = !IsSelected;
			}
			else if (!IsSelected)
			{
				foreach (var feature in Parent.SelectedFeatures)
					feature.IsSelected = false;
				IsSelected = true;
			}
		}

		public virtual void OnMouseMove(Vector deltaMouseOffset)
		{

		}
		public virtual void OnMouseUp(bool mouseMoved)
		{

		}

		public virtual IFeature Feature
		{
			get => _feature;
			set
            {
				// Assigning the same reference does nothing, so selection survives when
				// reconciliation reassigns an unchanged feature.
				if (value == _feature)
					return;
				_feature = value;
				IsSelected = false;
				RaisePropertyChanged(nameof(Feature));
				RaisePropertyChanged(nameof(Name));
				RaisePropertyChanged(nameof(Index));

				if (_feature == null)
					return;

				// The box starts at the origin and spans the feature size, e.g. 40 by 20 gives
				// Left 0, Right 40, Top 0, Bottom 20.
				Left = Top = 0;
				Right = _feature.Size.Width;
				Bottom = _feature.Size.Height;
				Size = _feature.Size;

				var bluev = Parent.GetView();
				// Radians become degrees only for oriented views, e.g. π/2 gives 90; otherwise the
				// angle shows as 0.
				FeatureAngleDegrees = bluev.OrientedFeatures ? Feature.Angle * 180 / Math.PI : 0;
				Position = _feature.Position;
			}
		}

		public virtual bool IsSelected
		{
			get => _isSelected;
			set => Set(ref _isSelected, value);
		}

		/// <summary>
		/// Looked up each time from the view's feature list; a feature not in it gives -1.
		/// </summary>
		public virtual int Index => ((IBlueView)((IViewOverlayViewModel)Parent).View).Features.IndexOf(Feature);

		public virtual string Name
		{
			get
			{
				var name = Feature?.Name;
				return !string.IsNullOrEmpty(name) ? name : Resources.Generic_EmptyLabel;
			}
			set
			{
				throw new InvalidOperationException("Cannot rename feature at runtime");
			}
		}

		public virtual Size Size
		{
			get => size;
			set
			{
				size = value;
				RaisePropertyChanged(nameof(Size));
			}
		}

		public double FeatureAngleDegrees
		{
			get => _FeatureAngleDegrees;
			set
			{
				_FeatureAngleDegrees = value;
				RaisePropertyChanged(nameof(FeatureAngleDegrees));
			}
		}

		public virtual Point Position
		{
			get => position;
			set
			{
				position = value;
				RaisePropertyChanged(nameof(Position));
			}
		}

		public virtual IMatchOverlayViewModel Match
		{
			get => match;
			set
			{
				match = value;
				RaisePropertyChanged(nameof(Match));
			}
		}

		public double Left
		{
			get => _Left;
			protected set {
				// Width and the centre values have no storage, so the edge setters announce them,
				// and only when the edge actually changed.
				if (Set(ref _Left, value))
				{
					RaisePropertyChanged(nameof(Width));
					RaisePropertyChanged(nameof(HalfWidth));
				}
			}
		}

		public double Right
		{
			get => _Right;
			protected set {
				if (Set(ref _Right, value))
				{
					RaisePropertyChanged(nameof(Width));
					RaisePropertyChanged(nameof(HalfWidth));
				}
			}
		}

		public double Top
		{
			get => _Top;
			protected set
			{
				if (Set(ref _Top, value))
				{
					RaisePropertyChanged(nameof(Height));
					RaisePropertyChanged(nameof(HalfHeight));
				}
			}
		}

		public double Bottom
		{
			get => _Bottom;
			protected set
			{
				if (Set(ref _Bottom, value))
				{
					RaisePropertyChanged(nameof(Height));
					RaisePropertyChanged(nameof(HalfHeight));
				}
			}
		}

		public double Width => Right - Left;

		/// <summary>
		/// Centre along x: Left 10 and Right 30 give Width 20 and HalfWidth 20.
		/// </summary>
		public double HalfWidth => Left + Width / 2.0;

		public double HalfHeight => Top + Height / 2.0;

		public double Height => Bottom - Top;

		public bool OrientedFeatures => Parent.GetView().OrientedFeatures;

		/// <summary>
		/// False when the parent has no tool; otherwise the tool is cast to IBlueTool to read its
		/// parameters.
		/// </summary>
		public bool ScaledFeatures => ((IViewOverlayViewModel)Parent).Tool != null && ((IBlueTool)((IViewOverlayViewModel)Parent).Tool).Parameters.ScaledFeatures;

		public bool NonUniformlyScaledFeatures => ((IViewOverlayViewModel)Parent).Tool != null && ((IBlueTool)((IViewOverlayViewModel)Parent).Tool).Parameters.NonUniformlyScaledFeatures;

		public SideDragThumb ClosestSideDragThumb
		{
			get => _closestSideDragThumb;
			set => Set(ref _closestSideDragThumb, value);
		}
	}

	public class ReadFeatureOverlayViewModel : FeatureOverlayViewModel, IReadFeatureOverlayViewModel
	{
		public ReadFeatureOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent)
		{
		}
	}

	public class LayoutMatchOverlayRegionViewModel : ViewModelBase, ILayoutMatchOverlayRegionViewModel
	{
		public LayoutMatchOverlayRegionViewModel(ILayoutMatchOverlayViewModel parent, ILayoutModelMatchRegion region)
		{
			Parent = parent;
			Region = region;
		}

		public ILayoutMatchOverlayViewModel Parent { get; }

		public IDrawingContext Context => ((IMatchOverlayViewModel)Parent).Context;

		public Point Origin => Region.Origin;

		public Size Size => Region.Size;

		public ILayoutModelMatchRegion Region { get; }

		/// <summary>
		/// A region counts as correct when its feature count equals its Occurrences value.
		/// </summary>
		public bool IsCorrect => Region.Occurrences == Region.Features.Count();
	}

	public class LayoutMatchOverlayViewModel : MatchOverlayViewModel, ILayoutMatchOverlayViewModel
	{
		public ObservableCollection<ILayoutMatchOverlayRegionViewModel> Regions { get; } = new ObservableCollection<ILayoutMatchOverlayRegionViewModel>();

		public LayoutMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent)
		{
		}

		protected override void SetMatch(IMatch value)
		{
			base.SetMatch(value);
			// Regions are rebuilt from the new match, one region view model per region with this
			// overlay as parent.
			Regions.Clear();
			foreach (var region in Match.Regions)
				Regions.Add(new LayoutMatchOverlayRegionViewModel(this, region));
		}

		/// <summary>
		/// Set the match without rebuilding the regions
		/// </summary>
		protected void SetMatchOnly(IMatch value)
		{
			base.SetMatch(value);
		}

		/// <summary>
		/// Casts the stored match to ILayoutModelMatch, so reading it fails with a cast error if a
		/// different match type was stored.
		/// </summary>
		public ILayoutModelMatch Match { get => (ILayoutModelMatch)base.Match; set => base.Match = value; }
		public int CorrectRegionsCount => Regions.Count(r => r.IsCorrect);
	}

}
