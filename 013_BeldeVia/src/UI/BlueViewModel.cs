/*
 * Keeps bindable wrappers of the view's features and matches in step with the view, for WPF data
 * binding. There is one pair of collections for the unlabeled data and, when the view is labeled,
 * a second pair for the labeled data. Update refreshes these collections in place and then links
 * each feature wrapper to its match. Edits from the user (Accept, renaming, retyping a match's
 * feature string, Delete) go to the database taken from Context.Tool.Database. Each edit runs
 * inside a DeferChangedSignal scope and ends with db.Update on the view key's filter string. The
 * wrappers reach the view and the database through their Parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI.ViewModels;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Resources = BeldeVia.Training.UI.Properties.Resources;

namespace BeldeVia.UI
{
	public class BlueViewModel : ViewModel
	{
		/// <summary>
		/// Hides the base View and exposes it as an IBlueView; the as-cast gives null when the base
		/// view is not an IBlueView.
		/// </summary>
		public new IBlueView View
		{
			get { return base.View as IBlueView; }
			set { base.View = value; }
		}

		/// <summary>
		/// Null unless the view implements IBlueLabeledView, yet the labeled code paths dereference
		/// it without a check.
		/// </summary>
		public IBlueLabeledView LabeledView
		{
			get { return View as IBlueLabeledView; }
		}

		public BlueViewModel(DrawingContext context) : base(context)
		{
			Features = new ObservableCollection<FeatureModel>();
			LabeledFeatures = new ObservableCollection<FeatureModel>();
			Matches = new ObservableCollection<MatchModel>();
			LabeledMatches = new ObservableCollection<MatchModel>();
			// A value of -1 means no selection is pending; Update consumes any non-negative value.
			SelectFeatureIndex = -1;
		}

		public ObservableCollection<FeatureModel> Features { get; private set; }

		public ObservableCollection<FeatureModel> LabeledFeatures { get; private set; }
		public ObservableCollection<MatchModel> Matches { get; private set; }
		public ObservableCollection<MatchModel> LabeledMatches { get; private set; }

		/// <summary>
		/// The collection that selection and Accept act on, picked by the current IsLabeled.
		/// </summary>
		public ObservableCollection<FeatureModel> SelectableFeatures
		{
			get { return IsLabeled ? LabeledFeatures : Features; }
		}

		/// <summary>
		/// These are static, so all instances share them.
		/// </summary>
		internal static double lastAngle = 0.0;
		internal static System.Windows.Size lastSize = Size.Empty;

		/// <summary>
		/// Always refreshes the unlabeled collections, and refreshes the labeled ones only while
		/// labeled; otherwise it empties them. After that it applies a pending selection. For
		/// example, with SelectFeatureIndex 2, SelectedFeature becomes SelectableFeatures[2] and
		/// the index goes back to -1. An index past the end throws.
		/// </summary>
		public override void Update()
		{
			Update(false);
			if (IsLabeled)
				Update(true);
			else
			{
				LabeledFeatures.Clear();
				LabeledMatches.Clear();
			}

			if (SelectFeatureIndex < 0)
				return;

			SelectedFeature = SelectableFeatures[SelectFeatureIndex];
			SelectFeatureIndex = -1;
		}

		/// <summary>
		/// Syncs in place rather than rebuilding. Example: with 3 wrappers and 5 features, wrappers
		/// 0–2 get new Feature values and two new ones are added with Index 3 and 4. With 5
		/// wrappers and 3 features, the last two are dropped. Because of this, each wrapper's Index
		/// always equals its position.
		/// </summary>
		private void Update(bool isLabeled)
		{
			ObservableCollection<FeatureModel> viewFeatures = isLabeled ? LabeledFeatures : Features;
			ObservableCollection<MatchModel> viewMatches = isLabeled ? LabeledMatches : Matches;

			ReadOnlyCollection<IFeature> features = isLabeled ? LabeledView.LabeledFeatures : View.Features;
			ReadOnlyCollection<IMatch> matches = isLabeled ? LabeledView.LabeledMatches : View.Matches;

			// Assigning Feature clears IsSelected, so every Update drops the user's checkbox
			// selection.
			for (int i = 0; i < Math.Min(viewFeatures.Count, features.Count); i++)
				viewFeatures[i].Feature = features[i];
			if (viewFeatures.Count < features.Count)
			{
				for (int i = viewFeatures.Count; i < features.Count; i++)
					viewFeatures.Add(new FeatureModel(this, isLabeled) { Feature = features[i], Index = i });
			}
			else
			{
				// Removing at position features.Count again and again trims the tail.
				while (viewFeatures.Count > features.Count)
					viewFeatures.RemoveAt(features.Count);
			}

			for (int i = 0; i < Math.Min(viewMatches.Count, matches.Count); i++)
				viewMatches[i].Match = matches[i];
			if (viewMatches.Count < matches.Count)
			{
				for (int i = viewMatches.Count; i < matches.Count; i++)
					viewMatches.Add(new MatchModel(this, isLabeled) { Match = matches[i] });
			}
			else
			{
				while (viewMatches.Count > matches.Count)
					viewMatches.RemoveAt(matches.Count);
			}

			// Runs after both lists are synced, so it sees the current IMatch objects. Each
			// feature gets the first match whose Features contains it, or null.
			foreach (FeatureModel model in viewFeatures)
				model.Match = viewMatches.FirstOrDefault(m => m.Match.Features.Contains(model.Feature));
		}

		FeatureModel selectedFeature;

		public FeatureModel SelectedFeature
		{
			get { return selectedFeature; }
			set
			{
				selectedFeature = value;
				// Selecting a feature also selects its match, or clears SelectedMatch when the
				// value is null.
				SelectedMatch = value != null ? value.Match : null;
				RaisePropertyChanged("SelectedFeature");
			}
		}

		MatchModel selectedMatch;

		public MatchModel SelectedMatch
		{
			get { return selectedMatch; }
			set
			{
				selectedMatch = value;
				RaisePropertyChanged("SelectedMatch");
			}
		}

		public int SelectFeatureIndex { get; set; }

		/// <summary>
		/// Evaluated lazily, so each enumeration re-reads IsSelected.
		/// </summary>
		public IEnumerable<FeatureModel> SelectedFeatures
		{
			get { return SelectableFeatures.Where(f => f.IsSelected); }
		}

		/// <summary>
		/// With no checked features, this defers to the base Accept. In labeled mode it removes
		/// every labeled feature whose index is unchecked, going from the highest index down.
		/// Example: with 4 features and 1 and 3 checked, it removes 2 and then 0. In unlabeled mode
		/// it writes each checked feature with index -1 and then clears the unlabeled views for
		/// this key.
		/// </summary>
		public override void Accept()
		{
			if (SelectedFeatures.Count() > 0)
			{
				// The as-cast gives null for a database that is not an IBlueDatabase; the calls
				// below assume it is one.
				IBlueDatabase db = Context.Tool.Database as IBlueDatabase;
				using (db.DeferChangedSignal())
				{
					if (IsLabeled)
					{
						for (int i = LabeledFeatures.Count() - 1; i >= 0; i--)
						{
							if (!SelectedFeatures.Any(f => f.Index == i))
								db.RemoveFeature(Context.ViewKey, true, i);
						}
					}
					else
					{
						foreach (FeatureModel feature in SelectedFeatures)
						{
							db.SetFeature(Context.ViewKey, -1, feature.Feature.Name, feature.Feature.Position, feature.Feature.Angle, feature.Feature.Size);
						}

						db.ClearViews(Context.ViewKey.ToFilterString(), ClearViewMode.Unlabeled);
					}

					db.Update(Context.ViewKey.ToFilterString());
				}
			}
			else
				base.Accept();
		}
	}


	/// <summary>
	/// Bindable wrapper of one IFeature. Index is its position in the parent's list, and Parent
	/// provides the view and the database.
	/// </summary>
	public class FeatureModel : INotifyPropertyChanged
	{
		private BeldeVia.IFeature feature;

		public FeatureModel(BlueViewModel parent, bool isLabeled)
		{
			this.Parent = parent;
			this.IsLabeled = isLabeled;
		}

		public BlueViewModel Parent { get; private set; }

		public BeldeVia.IFeature Feature
		{
			get { return feature; }
			set
			{
				// Raises change notices for all derived properties. For a non-null feature it
				// copies Size and sets AngleDeg: radians become degrees (π/2 gives 90) only if the
				// view has OrientedFeatures, otherwise 0.
				feature = value;
				IsSelected = false;
				RaisePropertyChanged("Feature");
				RaisePropertyChanged("Name");
				RaisePropertyChanged("IsCovered");
				RaisePropertyChanged("IsCorrect");

				if (feature == null)
					return;

				Size = Feature.Size;
				AngleDeg = Parent.View.OrientedFeatures ? Feature.Angle * 180.0 / Math.PI : 0;
			}
		}

		private bool isSelected;

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				RaisePropertyChanged("IsSelected");
			}
		}

		public int Index { get; set; }

		public bool IsLabeled { get; private set; }

		/// <summary>
		/// Both flags dereference Feature, so they need a non-null Feature. IsCorrect holds when
		/// the covering feature has the same name.
		/// </summary>
		public bool IsCovered { get { return Feature.Covers != null; } }

		public bool IsCorrect { get { return Feature.Covers != null && Feature.Covers.Name == Feature.Name; } }

		public string Name
		{
			// An empty or null name is shown as a placeholder string; the setter turns that
			// placeholder back into an empty name.
			get { return !string.IsNullOrEmpty(Feature?.Name) ? Feature.Name : "�"; }
			set
			{
				// Writes the new name at this wrapper's Index and keeps the feature's position,
				// angle and size. A BeldeVia.Exception is shown in a message box instead of being
				// thrown on.
				IBlueDatabase db = Parent.Context.Tool.Database as IBlueDatabase;
				try
				{
					if (value == "�")
						value = "";

					using (db.DeferChangedSignal())
					{
						db.SetFeature(Parent.Context.ViewKey, Index, value, Feature.Position, Feature.Angle, Feature.Size);
						db.Update(Parent.Context.ViewKey.ToFilterString());
					}
				}
				catch (BeldeVia.Exception e)
				{
					MessageBox.Show(e.Message, Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private Size size;

		public Size Size
		{
			get { return size; }
			set
			{
				size = value;
				RaisePropertyChanged("Size");
				RaisePropertyChanged("HalfSize");
			}
		}

		public Size HalfSize
		{
			// Recomputed on each get; the Size setter raises its change. Example: 40×20 gives
			// 20×10.
			get { return new Size(size.Width / 2, size.Height / 2); }
		}

		private double angleDeg;

		public double AngleDeg
		{
			get { return angleDeg; }
			set
			{
				angleDeg = value;
				RaisePropertyChanged("AngleDeg");
			}
		}

		MatchModel match;

		public MatchModel Match
		{
			get { return match; }
			set
			{
				match = value;
				RaisePropertyChanged("Match");
				RaisePropertyChanged("IsMatched");
			}
		}

		public bool IsMatched => match != null;

		/// <summary>
		/// Finds the feature's current position by IndexOf in the matching list rather than using
		/// Index; an absent feature yields -1, which is passed on as is.
		/// </summary>
		public void Delete()
		{
			IBlueDatabase db = Parent.Context.Tool.Database as IBlueDatabase;
			using (db.DeferChangedSignal())
			{
				db.RemoveFeature(Parent.Context.ViewKey, IsLabeled, IsLabeled ? Parent.LabeledView.LabeledFeatures.IndexOf(Feature) : Parent.View.Features.IndexOf(Feature));
				db.Update(Parent.Context.ViewKey.ToFilterString());
			}
		}

		void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}

	/// <summary>
	/// Adds nothing to FeatureModel and is constructed the same way.
	/// </summary>
	public class ReadFeatureModel : FeatureModel
	{
		public ReadFeatureModel(BlueViewModel parent, bool isLabeled) : base(parent, isLabeled)
		{
		}
	}

	/// <summary>
	/// Bindable wrapper of one IMatch; every derived property is computed from Match when it is
	/// read.
	/// </summary>
	public class MatchModel : INotifyPropertyChanged
	{
		private IMatch match;

		/// <summary>
		/// Cache for FeatureString; cleared whenever Match is replaced.
		/// </summary>
		private string featureString;

		public MatchModel(BlueViewModel parent, bool isLabeled)
		{
			this.Parent = parent;
			this.IsLabeled = isLabeled;
		}

		public BlueViewModel Parent { get; private set; }

		public IMatch Match
		{
			get { return match; }
			set
			{
				match = value;
				featureString = null;
				// All derived properties are announced because they read Match on demand.
				RaisePropertyChanged("Match");
				RaisePropertyChanged("Points");
				RaisePropertyChanged("IsCovered");
				RaisePropertyChanged("IsCorrect");
				RaisePropertyChanged("FeaturePoints");
				RaisePropertyChanged("StrokeThickness");
				RaisePropertyChanged("MissingFeatures");
				RaisePropertyChanged("FeatureString");
				RaisePropertyChanged("BoundingRect");
			}
		}

		public bool IsLabeled { get; private set; }

		public bool IsCovered { get { return Match.Covers != null; } }

		public bool IsCorrect { get { return Match.Covers != null && Match.Covers.FeatureString == Match.FeatureString; } }

		public MatchModel Covers
		{
			get
			{
				// Looks in the opposite collection: labeled wrappers search Matches and unlabeled
				// ones search LabeledMatches. First throws if no wrapper holds the covering match.
				return Match.Covers != null
				   ? (IsLabeled ? Parent.Matches : Parent.LabeledMatches).First(m => m.Match == Match.Covers)
				   : null;
			}
		}

		public System.Windows.Media.PointCollection Points
		{
			get
			{
				return new System.Windows.Media.PointCollection(Match.Points);
			}
		}

		public System.Windows.Media.PointCollection FeaturePoints
		{
			get
			{
				return new System.Windows.Media.PointCollection(Match.Features.Select(f => f.Position));
			}
		}

		public double StrokeThickness
		{
			// The stroke thins as Scale grows; a Scale of 4 gives 0.5.
			get { return 2.0 / Match.Scale; }
		}

		public Rect BoundingRect
		{
			get
			{
				// Starts as a zero-size rect at the first feature, so a match with no features
				// throws. Each feature widens it by half its size plus 5% of its shorter side.
				// Example: at (100,100) with size 40×20 the margin is 1, so the rect spans
				// (79,89)–(121,111).
				Rect rect = new Rect(Match.Features.First().Position, new System.Windows.Size(0, 0));
				foreach (IFeature feature in Match.Features)
				{
					double size = Math.Min(feature.Size.Width, feature.Size.Height) * 0.05;
					Vector halfSize = (Vector)feature.Size / 2 + new Vector(size, size);
					rect.Union(feature.Position + halfSize);
					rect.Union(feature.Position - halfSize);
				}
				return rect;
			}
		}

		public string FeatureString
		{
			get
			{
				if (featureString == null)
				{
					// The setting is read only on the first get after Match changes, because the
					// result is then cached.
					if (BeldeVia.Training.UI.Properties.Settings.Default.PrettifyMatchFeatureStrings)
						featureString = Match.PrettifiedString;
					else
						featureString = Match.FeatureString;
				}
				return featureString;
			}
			set
			{
				// Whitespace is stripped, so "A B C" becomes "ABC", one character per feature in
				// order.
				value = System.Text.RegularExpressions.Regex.Replace(value, @"\s+", "");

				IBlueDatabase db = Parent.Context.Tool.Database as IBlueDatabase;

				if (value.Length != Match.Features.Count)
					throw new InvalidArgumentException(Resources.StringLengthMismatch);

				// When the match's model is an INodeModel, each character must be one of that
				// node's Names; a node with no names accepts any character.
				INodeModel model = (Parent.Context.Tool as BeldeVia.Training.IBlueTool).Models[Match.ModelName] as INodeModel;
				if (model != null)
				{
					for (int i = 0; i < value.Length; i++)
						if (model.Nodes[i].Names.Length > 0 && !model.Nodes[i].Names.Contains(value[i]))
							throw new InvalidArgumentException(Resources.FieldingMismatch);
				}

				// Pairs each feature with its position in the labeled view's list (-1 if absent,
				// whatever IsLabeled is) and with its new character. It keeps only features that
				// are unnamed or whose name differs, sorted by descending position.
				List<Tuple<int, char, IFeature>> edits = (from t in Match.Features.Select((IFeature f, int i) => new Tuple<int, char, IFeature>(Parent.LabeledView.LabeledFeatures.IndexOf(f), value[i], f))
														  where t.Item3.Name.Length == 0 || t.Item3.Name != t.Item2.ToString()
														  orderby t.Item1 descending
														  select t).ToList();

				using (db.DeferChangedSignal())
				{
					foreach (Tuple<int, char, IFeature> item in edits)
						db.SetFeature(Parent.Context.ViewKey, item.Item1, item.Item2.ToString(), item.Item3.Position, item.Item3.Angle, item.Item3.Size.Width);

					db.Update(Parent.Context.ViewKey.ToFilterString());
				}
			}
		}

		/// <summary>
		/// Does nothing for labeled matches. For unlabeled ones, each feature of the match that
		/// appears in View.Features is removed and added back with the same name, position, angle
		/// and width. Removal runs from the highest position down, so positions computed beforehand
		/// stay valid when a removal shifts later entries.
		/// </summary>
		public void Accept()
		{
			IBlueDatabase db = Parent.Context.Tool.Database as IBlueDatabase;

			if (IsLabeled)
				return;

			List<Tuple<int, IFeature>> edits = (from t in Match.Features.Select((IFeature f, int i) => new Tuple<int, IFeature>(Parent.View.Features.IndexOf(f), f))
												where t.Item1 >= 0
												orderby t.Item1 descending
												select t).ToList();

			using (db.DeferChangedSignal())
			{
				foreach (Tuple<int, IFeature> item in edits)
				{
					db.RemoveFeature(Parent.Context.ViewKey, false, item.Item1);
					db.AddFeature(Parent.Context.ViewKey, item.Item2.Name, item.Item2.Position, item.Item2.Angle, item.Item2.Size.Width);
				}

				db.Update(Parent.Context.ViewKey.ToFilterString());
			}
		}

		public void Delete()
		{
			IBlueDatabase db = Parent.Context.Tool.Database as IBlueDatabase;
			ReadOnlyCollection<IFeature> features = IsLabeled ? Parent.LabeledView.LabeledFeatures : Parent.View.Features;

			// Positions are taken in the list that matches IsLabeled, absent features are skipped
			// and the rest are sorted high to low. Example: 2, 5, 3 gives removals 5, 3, 2.
			List<int> edits = (from t in Match.Features.Select(f => features.IndexOf(f))
							   where t >= 0
							   orderby t descending
							   select t).ToList();

			using (db.DeferChangedSignal())
			{
				edits.ForEach(i => db.RemoveFeature(Parent.Context.ViewKey, IsLabeled, i));

				db.Update(Parent.Context.ViewKey.ToFilterString());
			}
		}

		private bool isSelected;

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				RaisePropertyChanged("IsSelected");
			}
		}

		public IEnumerable<FeatureModel> MissingFeatures
		{
			// Lists the match's features that are not in the view's list, wrapped in new
			// FeatureModels with Index -1 and Match set to this match. The wrappers are rebuilt on
			// each enumeration.
			get
			{
				return Match.Features.Except(IsLabeled ? Parent.LabeledView.LabeledFeatures : Parent.View.Features)
					.Select(f => new FeatureModel(Parent, IsLabeled) { Feature = f, Index = -1, Match = this });
			}
		}

		internal void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}

	/// <summary>
	/// Convert exposes a NodeSelection's Nodes and gives null for any other value. ConvertBack
	/// wraps an object[] of INode into a new NodeSelection; a non-array gives null Nodes, and a
	/// non-INode element makes ToList throw.
	/// </summary>
	public class NodeSelectionConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (value as NodeSelection)?.Nodes;
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			NodeSelection res = new NodeSelection();
			res.Nodes = (value as object[])?.Cast<BeldeVia.INode>().ToList();
			return res;
		}
	}

	public static class MarkingCommands
	{
		/// <summary>
		/// The command's name comes from the RemoveRegion resource string, and its owner type is
		/// MarkingCommands.
		/// </summary>
		public static readonly System.Windows.Input.RoutedCommand RemoveRegion = new System.Windows.Input.RoutedCommand(Resources.RemoveRegion, typeof(MarkingCommands));
	}
}
