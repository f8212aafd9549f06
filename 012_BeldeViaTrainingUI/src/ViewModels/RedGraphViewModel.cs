/*
 * Builds chart data for a tool's score statistics from an XML summary document. It produces filled
 * distribution curves for positive and negative scores, an ROC curve, AUC, threshold points and an
 * F1 value. Setting Summary, Selected or StatsSelected calls Update, which runs _Update on the UI
 * thread. _Update recomputes the score axis range and raises change notifications, so bindings
 * re-read getters that rebuild each curve from the XML on every read. StatsSelected picks the
 * XPath section, and Selected picks a class for per-class supervised views.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using BeldeVia.Training.IO;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.ToolExtensions;

namespace BeldeVia.Training.UI.ViewModels
{
	/// <summary>
	/// Each value maps to an XPath section in XPathFilter.
	/// </summary>
	public enum StatsSelection
	{
		Regions,
		Views,
		UntrainedRegions,
		UntrainedViews
	}

	/// <summary>
	/// A closed polygon for the distribution charts, drawn with a translucent fill and an opaque
	/// stroke.
	/// </summary>
	public class Curve
	{
		public PointCollection Points { get; set; } = new PointCollection();
		public Brush Fill { get; set; }
		public Brush Stroke { get; set; }
	}

	public abstract class RocGraphViewModel : ViewModelBase
	{
		protected RocGraphViewModel() : base(false)
		{
		}

		/// <summary>
		/// Walks negatives and positives in step like a merge, advancing the lower score; a tie
		/// advances the positive. X is 100 minus the percent of negatives passed, Y the percent of
		/// positives passed. Example: neg [0.1,0.5], pos [0.3,0.7] gives
		/// (100,0),(50,0),(50,50),(0,50), then the closing (0,100),(100,100).
		/// </summary>
		public ObservableCollection<PointCollection> RocCurves
		{
			get
			{
				// The same collection is cleared and refilled on every read.
				rocCurves.Clear();
				var curve = new PointCollection();
				var neg = NegativeScores;
				var pos = PositiveScores;
				// If either list is empty, the result is an empty collection.
				if (neg.Count <= 0 || pos.Count <= 0)
					return rocCurves;
				// add first optimum
				curve.Add(new System.Windows.Point(100, 0));
				var i = 0;
				var j = 0;

				while (i < neg.Count && j < pos.Count)
				{
					if (neg[i] < pos[j])
						++i;
					else
						++j;
					curve.Add(new System.Windows.Point(100 - (100.0 * i / neg.Count), 100.0 * j / pos.Count));
				}
				// add second optimum

				curve.Add(new System.Windows.Point(0, 100));
				curve.Add(new System.Windows.Point(100, 100));

				rocCurves.Add(curve);
				return rocCurves;
			}
		}

		private ObservableCollection<PointCollection> rocCurves = new ObservableCollection<PointCollection>();

		protected abstract List<double> PositiveScores { get; }
		protected abstract List<double> NegativeScores { get; }
		protected abstract Interval NegativeScoresRange { get; }
		protected abstract Interval PositiveScoresRange { get; }
		public abstract double AUC { get; }
		public abstract Point LowerThresholdPoint { get; }
		public abstract Point UpperThresholdPoint { get; }
	}

	public class RedGraphViewModel : RocGraphViewModel
	{
		/// <summary>
		/// Held weakly, and SetThreshold does nothing once the target has been collected.
		/// </summary>
		public WeakReference<RedToolDatabaseOverviewViewModel> Parent
		{
			get;
			internal set;
		}

		private XmlDocument document;

		/// <summary>
		/// Assigning null skips Update, so no notifications are raised.
		/// </summary>
		public XmlDocument Summary
		{
			get { return document; }
			set
			{
				document = value;
				if (document != null)
					Update();
			}
		}

		public override double AUC
		{
			get
			{
				// Returns -1 when there is no selected element or no auc attribute. The attribute
				// is parsed with the invariant culture.
				var value = Element?.Attributes["auc"];
				if (value == null)
					return -1;
				return double.Parse(value.Value, CultureInfo.InvariantCulture);
			}
		}

		private double minScore, maxScore;

		public double MinScore
		{
			get { return minScore; }
			set { minScore = value; }
		}

		public double MaxScore
		{
			get { return maxScore; }
			set { maxScore = value; }
		}

		/// <summary>
		/// Maps the 0..100 chart axis onto the score range. With min 2 and max 6, scale(25) gives 3
		/// and unscale(3) gives 25.
		/// </summary>
		internal double scale(double value)
		{
			return minScore + value * (maxScore - minScore) / 100;
		}

		internal double unscale(double value)
		{
			// An empty range maps everything to 0 and avoids dividing by zero.
			if ((maxScore - minScore) == 0)
				return 0;
			return (value - minScore) / (maxScore - minScore) * 100;
		}

		ObservableCollection<Curve> positiveCurves = new ObservableCollection<Curve>();
		public ObservableCollection<Curve> PositiveCurves
		{
			get
			{
				positiveCurves.Clear();
				var curve = new Curve();
				curve.Points.Clear();

				curve.Fill = new SolidColorBrush(Colors.Firebrick) { Opacity = 0.25 };
				curve.Stroke = new SolidColorBrush(Colors.Firebrick);

				// Per-class mode uses that class's colour when it is known and not empty.
				// Otherwise the firebrick default stays.
				var colors = ClassesColors();
				if (Selected.Mode == GroupedClasses.DisplayMode.perclass)
				{
					if (colors.ContainsKey(Selected.Name))
					{
						var bc = new BrushConverter();
						var color = colors[Selected.Name];
						if (!string.IsNullOrEmpty(color))
						{
							// Fill and stroke get separate brushes, so only the fill is made
							// translucent.
							var b = (Brush)bc.ConvertFromString(color);
							b.Opacity = 0.25;
							curve.Fill = b;
							curve.Stroke = (Brush)bc.ConvertFromString(color);
						}
					}
				}

				// In supervised scoring, the scores consist of all 0.0 (negatives) and all 1.0 (positives).
				// v2.4 changed it to 0.99 and 1.00 to get the supervised plot to look like unsupervised.
				var pscores = PositiveScores.All(score => score == 1.0)
										? PositiveScores.Select(score => score - 0.01).ToList()
										: PositiveScores;
				var r = PositiveScoresRange;

				if (pscores.Count == 0)
					return positiveCurves;
				// A single score draws a vertical edge at the range's lower bound.
				if (pscores.Count == 1)
				{
					curve.Points.Add(new System.Windows.Point(unscale(r.Lower), 100));
					curve.Points.Add(new System.Windows.Point(unscale(r.Lower), 0));
				}
				else
				{
					// Y falls evenly from 100 to 0 as scores go on. With three scores, Y is 100,
					// 50 and 0. The two closing points then close the shape at the right edge.
					for (var i = 0; i < pscores.Count; ++i)
						curve.Points.Add(new System.Windows.Point(unscale(pscores[i]),
							(pscores.Count - 1 - i) * 100.0 / (pscores.Count - 1)));
				}

				curve.Points.Add(new System.Windows.Point(100, 0));
				curve.Points.Add(new System.Windows.Point(100, 100));

				positiveCurves.Add(curve);
				return positiveCurves;
			}
		}

		ObservableCollection<Curve> negativeCurves = new ObservableCollection<Curve>();
		public ObservableCollection<Curve> NegativeCurves
		{
			get
			{
				negativeCurves.Clear();
				var nscores = NegativeScores;
				var r = NegativeScoresRange;
				// Negatives mirror the positive curve: they start at the left edge and Y rises
				// from 0 to 100. With three scores, Y is 0, 50 and 100.
				if (nscores.Count > 0)
				{
					var curve = new Curve();
					curve.Points.Add(new System.Windows.Point(0, 101));
					curve.Points.Add(new System.Windows.Point(0, 0));

					curve.Fill = new SolidColorBrush(Colors.LimeGreen) { Opacity = 0.25 };
					curve.Stroke = new SolidColorBrush(Colors.LimeGreen);

					if (nscores.Count == 1)
					{
						curve.Points.Add(new System.Windows.Point(unscale(r.Lower), 0));
						curve.Points.Add(new System.Windows.Point(unscale(r.Lower), 100));
					}
					else
					{
						for (var i = 0; i < nscores.Count; ++i)
							curve.Points.Add(new System.Windows.Point(unscale(nscores[i]), i * 100.0 / (nscores.Count - 1)));
					}
					curve.Points.Add(new System.Windows.Point(0, 100));
					negativeCurves.Add(curve);
				}
				return negativeCurves;
			}

		}

		/// <summary>
		/// Starts in "all" mode with no class name, so the plural negatives/positives nodes are
		/// used.
		/// </summary>
		private GroupedClasses selected = new GroupedClasses
		{
			Group = "all",
			Name = "",
			Mode = GroupedClasses.DisplayMode.all
		};
		/// <summary>
		/// Every assignment calls Update, even when the value is the same.
		/// </summary>
		public GroupedClasses Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
				Update();
			}
		}

		/// <summary>
		/// Runs directly when already on the UI thread and is queued to it otherwise.
		/// </summary>
		public void Update()
		{
			DispatcherHelper.CheckBeginInvokeOnUI(() => { _Update(); });
		}

		#region roc_stats.xml stuff
		/// <summary>
		/// With no node, the range is a default Interval.
		/// </summary>
		protected override Interval NegativeScoresRange
		{
			get
			{
				if (NegNode != null)
					return Interval.Parse(NegNode.Attributes["range"].Value);
				return new Interval();
			}
		}

		protected override List<double> NegativeScores
		{
			get
			{
				if (NegNode != null)
					return NegNode.InnerText.ParseScores();
				return new List<double>();
			}
		}

		/// <summary>
		/// The singular, per-class "negative" child is used only when the tool is supervised, in
		/// per-class mode and not exclusive. Otherwise the plural "negatives" element is used.
		/// </summary>
		internal XmlNode NegNode
		{
			get
			{
				if (IsSupervised
					&& Selected.Mode == GroupedClasses.DisplayMode.perclass
					&& !IsExclusive)
				{
					return SelectNamedChild("negative");
				}
				return Element?.SelectSingleNode("negatives") as XmlElement;
			}
		}

		internal XmlNode PosNode
		{
			get
			{
				if (IsSupervised
					&& Selected.Mode == GroupedClasses.DisplayMode.perclass
					&& !IsExclusive)
				{
					return SelectNamedChild("positive");
				}
				return Element?.SelectSingleNode("positives") as XmlElement;
			}
		}

		/// <summary>
		/// Returns the first child whose name attribute equals Selected.Name, or null when none
		/// matches or there is no element.
		/// </summary>
		private XmlNode SelectNamedChild(string elementName)
		{
			return Element?.SelectNodes(elementName).Cast<XmlNode>()
				.FirstOrDefault(n => n.Attributes?["name"]?.Value == Selected.Name);
		}

		protected override Interval PositiveScoresRange
		{
			get
			{
				if (PosNode != null)
					return Interval.Parse(PosNode.Attributes["range"].Value);
				return new Interval();
			}
		}

		protected override List<double> PositiveScores
		{
			get
			{
				if (PosNode != null)
					return PosNode.InnerText.ParseScores();
				return new List<double>();
			}
		}

		/// <summary>
		/// Maps class name to colour from known_classes. Dictionary.Add throws if two classes share
		/// a name.
		/// </summary>
		private Dictionary<string, string> ClassesColors()
		{
			var values = new Dictionary<string, string>();
			if (document == null)
				return values;
			var nodes = document?.SelectNodes("database_summary/known_classes/class");
			foreach (var node1 in nodes)
			{
				var node = node1 as XmlNode;
				values.Add(node.Attributes["name"].Value, node.Attributes["color"].Value);
			}
			return values;
		}

		/// <summary>
		/// Evaluated again on each access, so it follows the current StatsSelected.
		/// </summary>
		protected XmlNode Element => document?.SelectSingleNode(XPathFilter);

		/// <summary>
		/// Parsed with the invariant culture. With no element, the threshold is (0,0).
		/// </summary>
		public Interval Threshold
		{
			get
			{
				if (Element != null)
					return Interval.Parse(Element.Attributes["threshold"].Value,
						CultureInfo.InvariantCulture);
				return new Interval(0, 0);
			}
		}

		/// <summary>
		/// False when no document is set. Only the exact text "true" counts.
		/// </summary>
		public bool IsSupervised => document?.SelectSingleNode("//tool/@supervised_mode").Value == "true";

		public bool IsExclusive => document?.SelectSingleNode("//tool/@exclusive").Value == "true";

		/// <summary>
		/// Supervised scores use a fixed 0..1 axis. Otherwise the axis spans each range whose Lower
		/// is above 0, plus the threshold, padded by 5% per side. Example: negatives 2..4,
		/// positives 3..8 and threshold 5..5 give 2..8, width 6, padded to 1.7..8.3.
		/// </summary>
		private void _Update()
		{
			if (IsSupervised)
			{
				minScore = 0;
				maxScore = 1.0;
			}
			else
			{
				minScore = double.MaxValue;
				MaxScore = double.MinValue;
				if (NegativeScoresRange.Lower > 0)
				{
					minScore = Math.Min(NegativeScoresRange.Lower, minScore);
					maxScore = Math.Max(NegativeScoresRange.Upper, maxScore);
				}
				if (PositiveScoresRange.Lower > 0)
				{
					minScore = Math.Min(PositiveScoresRange.Lower, minScore);
					maxScore = Math.Max(PositiveScoresRange.Upper, maxScore);
				}
				var t = Threshold;
				minScore = Math.Min(t.Lower, minScore);
				maxScore = Math.Max(t.Upper, maxScore);
				var width = maxScore - minScore;
				minScore -= 0.05 * width;
				maxScore += 0.05 * width;
			}

			RaisePropertyChanged("NegativeCurves");
			RaisePropertyChanged("PositiveCurves");
			RaisePropertyChanged("MinScore");
			RaisePropertyChanged("MaxScore");
			RaisePropertyChanged("AUC");
			RaisePropertyChanged("RocCurves");
			RaisePropertyChanged("LowerThresholdPoint");
			RaisePropertyChanged("UpperThresholdPoint");
			RaisePropertyChanged("Threshold");
			RaisePropertyChanged("F1ScoreOfConfusionMatrix");
		}

		/// <summary>
		/// Both ends go through Clamp on 0..1 when supervised, or on 0..double.MaxValue otherwise.
		/// The result is written to the tool's parameters only for the three listed tool types.
		/// </summary>
		internal void SetThreshold(Interval t)
		{
			RedToolDatabaseOverviewViewModel vm;

			if (Parent.TryGetTarget(out vm) && vm != null)
			{
				var threshold = new Interval(0, IsSupervised ? 1 : double.MaxValue);
				t.Lower = threshold.Clamp(t.Lower);
				t.Upper = threshold.Clamp(t.Upper);

				if (vm.Tool.Type == ToolType.RedLegacy)
				{
					var parameters = vm.Tool.ParametersBase as IRedToolParameters;
					parameters.Threshold = t;
				}
				else if (vm.Tool.Type == ToolType.RedStandard || vm.Tool.Type == ToolType.RedHighDetailQuick)
				{
					var parameters = vm.Tool.ParametersBase as IRedHighDetailParameters;
					parameters.Threshold = t;
				}
			}
		}
		#endregion

		/// <summary>
		/// X is the negatives' pred_bad divided by their count, and Y the same for positives. For
		/// example, 5 of 50 gives 0.1. Without a positive node, it returns the origin.
		/// </summary>
		public override Point UpperThresholdPoint
		{
			get
			{
				if (PosNode == null)
					return new Point(0, 0);

				var tbg = int.Parse(NegNode.Attributes["pred_bad"].Value);
				var nbg = int.Parse(NegNode.Attributes["count"].Value);
				var tbp = int.Parse(PosNode.Attributes["pred_bad"].Value);
				var nbp = int.Parse(PosNode.Attributes["count"].Value);

				return new Point(tbg / (double)nbg, tbp / (double)nbp);
			}
		}

		/// <summary>
		/// Adds pred_inter to pred_bad on each side. Example: negatives with 5 bad, 10 inter and
		/// count 50 give x 0.3.
		/// </summary>
		public override Point LowerThresholdPoint
		{
			get
			{
				if (PosNode == null)
					return new Point(0, 0);
				var tip = int.Parse(PosNode.Attributes["pred_inter"].Value);
				var ibp = int.Parse(PosNode.Attributes["pred_bad"].Value);
				var nbp = int.Parse(PosNode.Attributes["count"].Value);
				var tig = int.Parse(NegNode.Attributes["pred_inter"].Value);
				var ibg = int.Parse(NegNode.Attributes["pred_bad"].Value);
				var nbg = int.Parse(NegNode.Attributes["count"].Value);

				return new Point((ibg + tig) / (double)nbg, (ibp + tip) / (double)nbp);

			}
		}

		private StatsSelection statsSelected;
		public StatsSelection StatsSelected
		{
			get
			{
				return statsSelected;
			}
			set
			{
				statsSelected = value;
				Update();
			}
		}

		/// <summary>
		/// Views and any value not listed map to "//all/views".
		/// </summary>
		public string XPathFilter
		{
			get
			{
				switch (StatsSelected)
				{
					case StatsSelection.Regions:
						return "//all/regions";
					case StatsSelection.UntrainedRegions:
						return "//untrained/regions";
					case StatsSelection.UntrainedViews:
						return "//untrained/views";
					default:
						return "//all/views";
				}
			}
		}
		public double F1ScoreOfConfusionMatrix
		{
			get
			{
				var valueString = Summary?.SelectSingleNode("//database_summary" + XPathFilter + "/@cm_f1_score")?.Value;

				if (double.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out var v))
					return v;
				return 0;
			}
		}
	}
}
