/*
 * Adapts a read match overlay to the training UI by wrapping an inner match overlay model. It
 * forwards that model's property changes as its own and passes most members straight through to
 * it. It also pushes each new match into the inner model. Writing FeatureString checks the typed
 * characters against the match and its model's allowed characters, then writes only the changed
 * features to the database in one deferred batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
	public class ReadMatchOverlayViewModel : BeldeVia.UI.ViewModels.ReadMatchOverlayViewModel, IReadMatchOverlayViewModel
	{
		/// <summary>
		/// The inner model is built from the same parent and label flag, and its PropertyChanged is
		/// relayed under the same property name.
		/// </summary>
		public ReadMatchOverlayViewModel(BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel parent, bool isLabeled) : base(parent)
		{
			MatchOverlayViewModel = new MatchOverlayViewModel(parent, isLabeled);
			MatchOverlayViewModel.PropertyChanged += MatchOverlayViewModelOnPropertyChanged;
		}

		private void MatchOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
		}

		private IMatchOverlayViewModel MatchOverlayViewModel { get; }
		public new IBlueViewOverlayViewModel Parent => MatchOverlayViewModel.Parent;
		public BeldeVia.UI.ViewModels.IMatchOverlayViewModel Covers => MatchOverlayViewModel.Covers;
		public bool IsLabeled => MatchOverlayViewModel.IsLabeled;

		public override IEnumerable<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel> MissingFeatures => MatchOverlayViewModel.MissingFeatures;

		public IRelayCommand Accept => MatchOverlayViewModel.Accept;
		public IRelayCommand Delete => MatchOverlayViewModel.Delete;

		/// <summary>
		/// Base state and the inner model must hold the same match, or the delegated members would
		/// describe a different match.
		/// </summary>
		protected override void SetMatch(IMatch value)
		{
			base.SetMatch(value);
			MatchOverlayViewModel.Match = value;
		}

		/// <summary>
		/// The 'as' cast yields null when the base context is not an IDrawingContext.
		/// </summary>
		public new IDrawingContext Context => base.Context as IDrawingContext;

		public override string FeatureString
		{
			get { return base.FeatureString; }
			set
			{
				// Whitespace is removed first, so "A B 1" counts as "AB1" and needs exactly three
				// features.
				value = Regex.Replace(value, @"\s+", "");
				var database = ((IBlueDatabase)Parent.Tool.Database);
				if (value.Length != Match.Features.Count)
					throw new InvalidArgumentException(BeldeVia.UI.Properties.Resources.StringLengthMismatch);
				// When the match's model is an INodeModel, character i must be in node i's
				// Fielding list, unless that list is empty. If the model is not an INodeModel,
				// this check is skipped.
				var curNode = ((IBlueTool)Parent.Tool).Models[Match.ModelName] as INodeModel;
				if (curNode != null)
				{
					for (var i = 0; i < value.Length; i++)
					{
						if (curNode.Nodes[i].Fielding.Count > 0 && !curNode.Nodes[i].Fielding.Contains(value.Substring(i, 1)))
							throw new InvalidArgumentException(BeldeVia.UI.Properties.Resources.FieldingMismatch);
					}
				}
				// Each entry holds the feature's index in LabeledFeatures, the new character and
				// the feature. An entry is kept when the feature has no name or its name differs
				// from the new character. Entries are ordered from the highest index down.
				var changed = Match.Features.Select((f, i) =>
															new Tuple<int, char, IFeature>(Parent.LabeledView.LabeledFeatures.IndexOf(f),
																															value[i], f)).Where(
																																					t =>
																																					t.Item3.Name.Length ==
																																					0 || t.Item3.Name != t.Item2.ToString()).OrderByDescending
					(p => p.Item1).ToList();

				// All SetFeature calls and the final Update run inside DeferChangedSignal, which
				// keeps position, angle and width and only replaces each feature's name.
				using (database.DeferChangedSignal())
				{
					foreach (var tuple in changed)
					{
						database.SetFeature(Parent.ViewKey, tuple.Item1, tuple.Item2.ToString(), tuple.Item3.Position, tuple.Item3.Angle, tuple.Item3.Size.Width);
					}
					database.Update(Parent.ViewKey.ToFilterString());
				}
			}
		}

		/// <summary>
		/// Explicit implementations expose the base IsCovered and IsCorrect through the training
		/// interface.
		/// </summary>
		bool IMatchOverlayViewModel.IsCovered => IsCovered;

		bool IMatchOverlayViewModel.IsCorrect => IsCorrect;

		/// <summary>
		/// Detaches from the inner model so it stops raising events on this instance.
		/// </summary>
		public override void Cleanup()
		{
			MatchOverlayViewModel.PropertyChanged -= MatchOverlayViewModelOnPropertyChanged;
			base.Cleanup();
		}
	}
}
