/*
 * Wraps the XML result of a marking as read-only views. A base View reads pose, size, flags and a
 * mask from the view element. GreenView and RedView each point a hidden element field at their
 * "green" or "red" child and parse tags, thresholds, scores, maps and regions from that child.
 * Properties parse attributes on demand with the invariant culture, so a missing required
 * attribute (read as an empty string) only fails, with a FormatException, when it is accessed.
 * Images come from a Guid-keyed provider taken from the parent marking, and masks pass through a
 * static weak-reference cache shared by all views.
 */
namespace BeldeVia
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Xml.Serialization;
	using System.Xml;
	using System.Linq;
    using System.Globalization;

	#region Classes

	/// <summary>
	/// View over the "green" child: per-tag scores and per-tag thresholds, from which the best
	/// passing tag is chosen.
	/// </summary>
	internal class GreenView : View, IGreenView
	{
		internal GreenView(Marking parent, XmlElement element)
			: base(parent, element)
		{
			// The base constructor has already stored the whole view element in View.element, so
			// inherited members such as Pose and Mask still read the outer element. Only members
			// declared here use this "green" child.
			this.element = element.SelectSingleNode("green") as XmlElement;
		}

		/// <summary>
		/// Hides View.element, so the code in this class sees the "green" child and not the outer
		/// element.
		/// </summary>
		protected new XmlElement element;

		public bool Exclusive
		{
			get
			{
				return bool.Parse(element.GetAttribute("exclusive"));
			}
		}

		/// <summary>
		/// Built fresh from the XML on every read; BestTag reads it once per call.
		/// </summary>
		public ReadOnlyCollection<ITag> Tags
		{
			get
			{
				return new ReadOnlyCollection<ITag>(element.SelectNodes("tag").Cast<XmlElement>().Select(t => new Tag(t) as ITag).ToList());
			}
		}

		public ITag BestTag
		{
			get
			{
				// A tag qualifies only if a threshold exists under its name and its score is
				// strictly above it; tags with no threshold never qualify. Example: thresholds
				// a=0.5 and b=0.7 with scores a=0.6 and b=0.65 leave only a. Sorting ascending and
				// taking the last gives the highest score, or null when nothing qualifies.
				return Tags.Where(t =>
					{
                        if (TagThresholds.TryGetValue(t.Name, out double tagThreshold))
                            return tagThreshold < t.Score;

						return false;
					}).OrderBy(t => t.Score).LastOrDefault();
			}
		}

		private Dictionary<string, double> _tagThresholds;

		public double Threshold
		{
			get
			{
				// Returns the value only when every tag shares one threshold. With no thresholds
				// at all the distinct count is 0, so this throws as well.
				if (TagThresholds.Values.Distinct().Count() == 1)
					return TagThresholds.Values.First();

				throw new InvalidOperationException("The thresholds for each class are set differently. Use IGreenView.TagThresholds to verify.");
			}
		}

		public ReadOnlyDictionary<string, double> TagThresholds
		{
			get
			{
				if (_tagThresholds == null)
				{
					// Built once and reused by later reads. A repeated tag name makes ToDictionary
					// throw.
					_tagThresholds =
					element.SelectNodes("tag_thresholds/tag").Cast<XmlElement>().ToDictionary(
						e => e.GetAttribute("name"),
						e => double.Parse(e.GetAttribute("threshold"),CultureInfo.InvariantCulture));
				}
				// Each read returns a new read-only wrapper around the same cached dictionary.
				return new ReadOnlyDictionary<string, double>(_tagThresholds);
			}
		}

		public double Uncertainty
		{
			get
			{
				return double.Parse(element.GetAttribute("uncertainty"),CultureInfo.InvariantCulture);
			}
		}

		public double OutlierScore
		{
			get
			{
				if (element.HasAttribute("outlier_score")) // added in 2.3
					return double.Parse(element.GetAttribute("outlier_score"), CultureInfo.InvariantCulture);

				// -1 marks a view without an outlier_score attribute.
				return -1; // not available
			}
		}

        private IImage _heatMap;

		public IImage HeatMap
		{
			get
			{
				// Without a provider nothing is loaded and the result is null. A loaded image is
				// kept in _heatMap, so later reads skip the provider call.
				if (_heatMap == null && parent.resourceImageProvider != null)
				{
                    XmlElement resource = element.SelectSingleNode("resource[@name='heat_map']") as XmlElement;
                    // A missing heat_map resource returns null without storing anything, so the
                    // lookup repeats on the next read.
                    if (resource == null)
                        return null;

                    _heatMap = parent.resourceImageProvider(new Guid(resource.GetAttribute("uuid")));

                    // Heat maps loaded as DataImage get transparency switched on before they are
                    // cached.
                    if (_heatMap is DataImage dataImage)
                        dataImage.Transparency = true;
                }

				return _heatMap;
			}
		}

		public IImage RefImage
		{
			get
			{
                // Not cached: every read looks up the resource again and calls the provider again.
                XmlElement resource = element.SelectSingleNode("resource[@name='ref_image']") as XmlElement;
                if (resource == null)
                    return null;
                try
                {
                    return parent.resourceImageProvider(new Guid(resource.GetAttribute("uuid")));
                }
                catch
                {
                    // Any exception becomes null, including a bad uuid or a null provider, since
                    // invoking a null delegate throws.
                    return null;
                }
            }
		}
	}

	/// <summary>
	/// View over the "red" child: overall and per-name scores, thresholds, score maps, regions and
	/// a heat map, all read from that child.
	/// </summary>
	internal class RedView : View, IRedView
	{
		internal RedView(Marking parent, XmlElement element)
			: base(parent, element)
		{
			// As in GreenView, the inherited members keep reading the outer element; only this
			// class's code uses the "red" child.
			this.element = element.SelectSingleNode("red") as XmlElement;
		}

		protected new XmlElement element;

		public double Score
		{
			get
			{
				return double.Parse(element.GetAttribute("score"),CultureInfo.InvariantCulture);
			}
		}

		public double FilteredScore
		{
			get
			{
				return double.Parse(element.GetAttribute("filtered_score"),CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Same value as Score.
		/// </summary>
		public double Deviation
		{
			get
			{
				return Score;
			}
		}

		public ReadOnlyDictionary<string, double> Scores
		{
			get
			{
				// Rebuilt on every read and not cached. A repeated name throws.
				return new ReadOnlyDictionary<string, double>(element.SelectNodes("score").Cast<XmlElement>().ToDictionary(
						e => e.GetAttribute("name"),
						e => double.Parse(e.GetAttribute("score"),CultureInfo.InvariantCulture)));
			}
		}

		public ReadOnlyDictionary<string, double> FilteredScores
		{
			get
			{
				// Reads "filtered_score" child elements and their attribute of the same name. Like
				// Scores, it is rebuilt each read.
				return new ReadOnlyDictionary<string, double>(element.SelectNodes("filtered_score").Cast<XmlElement>().ToDictionary(
						e => e.GetAttribute("name"),
						e => double.Parse(e.GetAttribute("filtered_score"),CultureInfo.InvariantCulture)));
			}
		}

		private Dictionary<string, double> _regionThresholds;

		public ReadOnlyDictionary<string, double> RegionThresholds
		{
			get
			{
				if (_regionThresholds == null)
				{
					// Parsed once from "threshold" children (name/value) and cached. Later reads
					// wrap the same dictionary.
					_regionThresholds =
					element.SelectNodes("threshold").Cast<XmlElement>().ToDictionary(
						e => e.GetAttribute("name"),
						e => double.Parse(e.GetAttribute("value"),CultureInfo.InvariantCulture));
				}
				return new ReadOnlyDictionary<string, double>(_regionThresholds);
			}
		}

		public bool HasHeatMap
		{
			get
			{
				// Only checks that the resource exists; no image is loaded, unlike HeatMap.
				return element.SelectSingleNode("resource[@name='heat_map']") != null;
			}
		}

        private IImage _heatMap;

		public IImage HeatMap
		{
			get
			{
				// Same caching rules as GreenView.HeatMap: null when there is no provider or no
				// resource, and stored once loaded.
				if (_heatMap == null && parent.resourceImageProvider != null)
				{
                    XmlElement resource = element.SelectSingleNode("resource[@name='heat_map']") as XmlElement;
                    if (resource == null)
                        return null;

                    _heatMap = parent.resourceImageProvider(new Guid(resource.GetAttribute("uuid")));

                    if (_heatMap is DataImage dataImage)
                        dataImage.Transparency = true;
                }

				return _heatMap;
			}
		}

		/// <summary>
		/// Read-only view of one score-map resource element. Its image comes from the provider it
		/// was created with.
		/// </summary>
		private class Map : IMap
		{
			private readonly XmlElement _element;
			private readonly Func<Guid, IImage> _resource;

			public Map(XmlElement element, Func<Guid, IImage> resource)
			{
				_element = element;
				_resource = resource;
			}

			/// <summary>
			/// When the name has no colon, IndexOf gives -1, the start becomes 0 and the whole name
			/// is returned.
			/// </summary>
			public string Name
			{
				get
				{
					// Drops everything up to the first colon, so "score_map:edges" gives "edges".
					return _element.GetAttribute("name").Substring(_element.GetAttribute("name").IndexOf(':') + 1);
				}
			}

			public IImage Data
			{
				get
				{
					// Calls the provider on every read; the image is not kept.
					return _resource(new Guid(_element.GetAttribute("uuid")));
				}
			}

			public double Scale
			{
				get
				{
					return double.Parse(_element.GetAttribute("scale"),CultureInfo.InvariantCulture);
				}
			}

			public string Color
			{
				get
				{
					// A missing color gives null, not an empty string.
					if (!_element.HasAttribute("color"))
						return null;

					return _element.GetAttribute("color");
				}
			}
		}

		private List<IMap> _scoreMaps;

		public ReadOnlyCollection<IMap> ScoreMaps
		{
			get
			{
				if (_scoreMaps == null)
				{
					// Keeps only resources whose name starts with "score_map:". A
					// "filtered_score_map:" name does not start with that prefix, so the two lists
					// never share an entry. The provider is captured when this list is first
					// built.
					_scoreMaps =
						element.SelectNodes("resource").Cast<XmlElement>().Where(r => r.GetAttribute("name").StartsWith("score_map:")).Select(r => new Map(r, parent.resourceImageProvider) as IMap).ToList();
				}
				return new ReadOnlyCollection<IMap>(_scoreMaps);
			}
		}

		private List<IMap> _filteredScoreMaps;

		public ReadOnlyCollection<IMap> FilteredScoreMaps
		{
			get
			{
				if (_filteredScoreMaps == null)
				{
					// Same as ScoreMaps but for the "filtered_score_map:" prefix.
					_filteredScoreMaps =
						element.SelectNodes("resource").Cast<XmlElement>().Where(r => r.GetAttribute("name").StartsWith("filtered_score_map:")).Select(r => new Map(r, parent.resourceImageProvider) as IMap).ToList();
				}
				return new ReadOnlyCollection<IMap>(_filteredScoreMaps);
			}
		}
		private List<IRegion> _regions;

		public ReadOnlyCollection<IRegion> Regions
		{
			get
			{
				if (_regions == null)
				{
					// Each Region gets this view and labeled=false. Covers uses this to choose
					// which list its indexes point into.
					_regions =
						element.SelectNodes("region").Cast<XmlElement>().Select(r => new Region(r, this, false) as IRegion).ToList();
				}
				return new ReadOnlyCollection<IRegion>(_regions);
			}
		}

		public double Uncertainty
		{
			get
			{
                if (element.HasAttribute("uncertainty")) // added in 2.3
                    return double.Parse(element.GetAttribute("uncertainty"), CultureInfo.InvariantCulture);

				// -1 marks a view without an uncertainty attribute.
				return -1; // not available
			}
		}

		public bool ALEncoded
		{
			get
			{
				// Missing attribute means false; otherwise the value must parse as a boolean.
				return element.HasAttribute("aial_encoded") && bool.Parse(element.GetAttribute("aial_encoded")); // added in 2.3
			}
		}

		public IImage RefImage
		{
			get
			{
                // Same rules as GreenView.RefImage: looked up every read, and any failure gives
                // null.
                XmlElement resource = element.SelectSingleNode("resource[@name='ref_image']") as XmlElement;
                if (resource == null)
                    return null;
                try
                {
                    return parent.resourceImageProvider(new Guid(resource.GetAttribute("uuid")));
                }
                catch
                {
                    return null;
                }
            }
		}
	}

	/// <summary>
	/// Adds the label data stored under "label" and the label-checker results to a RedView. Because
	/// it inherits the hidden field, every path here is relative to the "red" child.
	/// </summary>
	internal class RedLabeledView : RedView, IRedLabeledView
	{
		internal RedLabeledView(Marking parent, XmlElement element) : base(parent, element)
		{ }

		private List<IRegion> _labeledRegions;

		public ReadOnlyCollection<IRegion> LabeledRegions
		{
			get
			{
				if (_labeledRegions == null)
				{
					// Labeled regions are created with labeled=true, so their Covers indexes point
					// into Regions.
					_labeledRegions =
						element.SelectNodes("label/region").Cast<XmlElement>().Select(r => new Region(r, this, true) as IRegion).ToList();
				}
				return new ReadOnlyCollection<IRegion>(_labeledRegions);
			}
		}

		public bool HasLabeledRegion
		{
			get
			{
				// Reading LabeledRegions here builds and caches that list if it does not exist
				// yet.
				return LabeledRegions.Count() > 0;
			}
		}

		public ReadOnlyDictionary<string, double> Background
		{
			get
			{
				// Maps each "label/background" name to its score. Rebuilt per read, and a repeated
				// name throws.
				return new ReadOnlyDictionary<string, double>(element.SelectNodes("label/background").Cast<XmlElement>().ToDictionary(
                        e => e.GetAttribute("name"),
                        e => double.Parse(e.GetAttribute("score"), CultureInfo.InvariantCulture)));
			}
		}

		public XmlElement Metrics
		{
			get
			{
				// Returns the raw metrics element for callers to read, or null when absent.
				return element.SelectSingleNode("label/metrics") as XmlElement;
			}
		}

		public bool LabelChecking
		{
			get
			{
				// Missing attribute means false.
				return element.HasAttribute("label_checking") && bool.Parse(element.GetAttribute("label_checking"));
			}
		}
		private List<ILabelCheckResult> _LabelCheckResults;

		public ReadOnlyCollection<ILabelCheckResult> LabelCheckResults
		{
			get
			{
                XmlNodeList nodes = element.SelectNodes("label_checker_results/patch");
                // Not cached: the field is overwritten on every read. An empty list is returned
                // when there are no patches.
                _LabelCheckResults = nodes.Count > 0 ?
                    nodes.Cast<XmlElement>().Select(r => new LabelCheckResult(r, this) as ILabelCheckResult).ToList() :
                    new List<ILabelCheckResult>();

				return new ReadOnlyCollection<ILabelCheckResult>(_LabelCheckResults);
			}
		}

		public double LabelQuality
		{
			get
			{
				if (element.HasAttribute("label_quality")) // added in 2.2.1
					return double.Parse(element.GetAttribute("label_quality"), CultureInfo.InvariantCulture);

				// -1 marks a view without a label_quality attribute.
				return -1; // not available
			}
		}
	}

	/// <summary>
	/// One region read from a "region" element. Shape, score and geometry come from its attributes,
	/// and the owning RedView is kept so Covers can resolve indexes.
	/// </summary>
	internal class Region : IRegion
	{
        private readonly XmlElement _element;
		/// <summary>
		/// Lazily parsed outline, filled by Outer.
		/// </summary>
		private List<Point> _outerPoints;
		/// <summary>
		/// Lazily parsed holes, one point list per "inner" child, filled by Inners.
		/// </summary>
		private List<ReadOnlyCollection<Point>> _innerPoints;

		public Region(XmlElement element, RedView view, bool labeled)
		{
			_element = element;
			View = view;
			Labeled = labeled;
		}

		RedView View { get; }

		/// <summary>
		/// True for regions under "label". It selects the list that Covers indexes into.
		/// </summary>
		bool Labeled { get; }

		public string Name
		{
			get
			{
				// Missing name gives null rather than an empty string.
				if (!_element.HasAttribute("name"))
					return null;

				return _element.GetAttribute("name");
			}
		}

		public string Color
		{
			get
			{
				if (!_element.HasAttribute("color"))
					return null;

				return _element.GetAttribute("color");
			}
		}

		/// <summary>
		/// Deviation returns this same value.
		/// </summary>
		public double Score
		{
			get
			{
				return double.Parse(_element.GetAttribute("score"),CultureInfo.InvariantCulture);
			}
		}

		public double Deviation
		{
			get
			{
				return Score;
			}
		}

		public double Area
		{
			get
			{
				// A missing area reads as 0, which also makes Compactness 0 unless the perimeter
				// is 0.
				if (!_element.HasAttribute("area"))
					return 0;

				return double.Parse(_element.GetAttribute("area"),CultureInfo.InvariantCulture);
			}
		}

		public int Width
		{
			get
			{
				// Bounding-box width of the outline, truncated to int. Example: x from 10.5 to
				// 30.2 gives 19.7, returned as 19. Outer is never null, so the Count check is what
				// handles an empty outline.
				if (Outer != null && Outer.Count != 0)
					return (int)(Outer.Max(o => o.X) - Outer.Min(o => o.X));
				return 0;
			}
		}

		public int Height
		{
			get
			{
				if (Outer != null && Outer.Count != 0)
					return (int)(Outer.Max(o => o.Y) - Outer.Min(o => o.Y));
				return 0;
			}
		}

		public double Perimeter
		{
			get
			{
				// No default here: a missing perimeter makes double.Parse throw.
				return double.Parse(_element.GetAttribute("perimeter"),CultureInfo.InvariantCulture);
			}
		}

		public double Compactness
		{
			get
			{
				double perimeter = Perimeter;
				// 4πA/P² equals 1 for a circle and is smaller for other shapes. Example: a 10×10
				// square gives 400π/1600 ≈ 0.785. A zero perimeter yields infinity or NaN, because
				// double division does not throw.
				return 4 * Math.PI * Area / (perimeter * perimeter);
			}
		}

		public double Coverage
		{
			get
			{
				// A missing coverage reads as 0.
				if (!_element.HasAttribute("coverage"))
					return 0;

				return double.Parse(_element.GetAttribute("coverage"),CultureInfo.InvariantCulture);
			}
		}

		public Point Center
		{
			get
			{
				// A missing center gives a default Point.
				if (!_element.HasAttribute("center"))
					return new Point();

				// Expects "x,y", e.g. "12.5,40" gives (12.5, 40).
				string[] xYArr = _element.GetAttribute("center").Split(',');
				return new Point(double.Parse(xYArr[0],CultureInfo.InvariantCulture), double.Parse(xYArr[1],CultureInfo.InvariantCulture));
			}
		}

		public string CenterString
		{
			get
			{
				return Center.ToString();
			}
		}

		public ReadOnlyCollection<Point> Outer
		{
			get
			{
				if (_outerPoints == null)
				{
					_outerPoints = new List<Point>();
					// Spaces and commas both separate values, and the values are taken in x,y
					// pairs. Example: "0,0 10,0 10,5" yields 6 tokens and 3 points.
					var pointsArr = _element.GetAttribute("points").Split(new char[] { ' ', ',' });
					// The bound Length - 1 drops an odd trailing token. An empty attribute splits
					// into one empty token, so the outline has no points.
					for (int i = 0; i < pointsArr.Length - 1; i += 2)
						_outerPoints.Add(new Point(double.Parse(pointsArr[i],CultureInfo.InvariantCulture), double.Parse(pointsArr[i + 1],CultureInfo.InvariantCulture)));
				}
				return new ReadOnlyCollection<Point>(_outerPoints);
			}
		}

		public ReadOnlyCollection<ReadOnlyCollection<Point>> Inners
		{
			get
			{
				if (_innerPoints == null)
				{
					_innerPoints = new List<ReadOnlyCollection<Point>>();
					// Each "inner" child is parsed the same way as Outer and wrapped read-only.
					foreach (var item in _element.SelectNodes("inner"))
					{
						List<Point> p = new List<Point>();
						var pointsArr = (item as XmlElement).GetAttribute("points").Split(new char[] { ' ', ',' });
						for (int i = 0; i < pointsArr.Length - 1; i += 2)
							p.Add(new Point(double.Parse(pointsArr[i],CultureInfo.InvariantCulture), double.Parse(pointsArr[i + 1],CultureInfo.InvariantCulture)));
						_innerPoints.Add(new ReadOnlyCollection<Point>(p));
					}
				}
				return new ReadOnlyCollection<ReadOnlyCollection<Point>>(_innerPoints);
			}
		}

		public bool IsSelected
		{
			get
			{
				// Only the presence of the attribute counts; its value is never read.
				return _element.HasAttribute("selected");
			}
		}

		public ReadOnlyCollection<IRegion> Covers
		{
			get
			{
	            // "covers" holds space-separated indexes, e.g. "0 2". A missing attribute reads as
	            // empty and gives no indexes.
	            List<int> indexes = _element.GetAttribute("covers").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s)).ToList();

				if (indexes.Count == 0)
					return new ReadOnlyCollection<IRegion>(new List<IRegion>());

				// A labeled region's indexes refer to the view's plain Regions, and a plain
				// region's indexes refer to LabeledRegions.
				var otherRegions = Labeled ? View.Regions : (View as IRedLabeledView).LabeledRegions;

				// Example: "0 2" returns the first and third regions of that list. An index
				// outside the list throws.
				return new ReadOnlyCollection<IRegion>(indexes.Select(i => otherRegions[i]).ToList());
			}
		}
	}

	/// <summary>
	/// Implementation of the <see cref="IView"/> interface.
	/// </summary>
	internal class View : IView
	{
		#region Properties

		/// <summary>
		/// Gets the parent <see cref="Marking"/> object of the view.
		/// </summary>
		/// <example>
		/// Get the scores of all regoins in a view
		/// <code language="C#">
		/// private static void ProcessResultForRedView(IMarking result)
		/// {
		///		IView view = result.Views.First();
		///		
		///		if (view.Parent.Decision == Decision.Reject)
		///		{ 
		///			// only get scores of failed markings
		///
		///			#region RedLabeledView
		///			
		///			if (view is IRedLabeledView)
		///			{
		///				IRedLabeledView labeledView = view as IRedLabeledView;
		///				foreach (var item in labeledView.LabeledRegions)
		///				{
		///					Console.WriteLine(item.Name + " : " + item.Score);
		///				}
		///			}
		///			
		///			#endregion RedLabeledView
		///			
		///			#region RedView
		///
		///			else if (view is IRedView)
		///			{
		///				IRedView redView = view as IRedView;               
		///				foreach (var item in redView.Regions)
		///				{
		///					Console.WriteLine(item.Name + " : " + item.Score);
		///				}
		///			}
		///			
		///			#endregion RedView
		///		}						
		/// }
		/// </code>
		/// </example>
		public IMarking Parent
		{
			// Null for a view created with the (element, resource) constructor, which never sets
			// parent.
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// Gets the pose between image and reference image.
		/// </summary>
		public Matrix RefPose
		{
			get
			{
				// Expects six comma-separated numbers, passed in order to the Matrix constructor.
				string[] array = element.GetAttribute("ref_pose").Split(',');
				return new Matrix(double.Parse(array[0],CultureInfo.InvariantCulture), double.Parse(array[1],CultureInfo.InvariantCulture), double.Parse(array[2],CultureInfo.InvariantCulture), double.Parse(array[3],CultureInfo.InvariantCulture), double.Parse(array[4],CultureInfo.InvariantCulture), double.Parse(array[5],CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets the pose between image and the marking input image.
		/// </summary>
		public Matrix Pose
		{
			get
			{
				// Same six-number format as RefPose. It is parsed again on each read, including
				// each ProjectToImage call.
				string[] array = element.GetAttribute("pose").Split(',');
				return new Matrix(double.Parse(array[0],CultureInfo.InvariantCulture), double.Parse(array[1],CultureInfo.InvariantCulture), double.Parse(array[2],CultureInfo.InvariantCulture), double.Parse(array[3],CultureInfo.InvariantCulture), double.Parse(array[4],CultureInfo.InvariantCulture), double.Parse(array[5],CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets the size of the underlying image.
		/// </summary>
		public Size Size
		{
			get
			{
				// Expects "WIDTHxHEIGHT", e.g. "640x480" gives a Size of 640 by 480.
				string[] array = element.GetAttribute("size").Split('x');
				return new Size(double.Parse(array[0],CultureInfo.InvariantCulture), double.Parse(array[1],CultureInfo.InvariantCulture));
			}
		}

		public string Group
		{
			get
			{
				// Returns an empty string when the attribute is missing.
				return element.GetAttribute("group");
			}
		}

		public bool Train
		{
			get
			{
                // "*" matches any child element, so the first child with a label/training_flag
                // wins. Only the exact string "true" counts.
                XmlElement node = element.SelectSingleNode("*/label/training_flag") as XmlElement;
				return node != null && node.GetAttribute("value") == "true";
			}
		}

		public bool Validation
		{
			get
			{
                // Reads the same training_flag node as Train, but from its "validation" attribute.
                XmlElement node = element.SelectSingleNode("*/label/training_flag") as XmlElement;
                return node != null && node.GetAttribute("validation") == "true";
			}
		}

		public bool Manual
		{
			get
			{
                // Reads the same training_flag node, but from its "manual" attribute.
                XmlElement node = element.SelectSingleNode("*/label/training_flag") as XmlElement;
                return node != null && node.GetAttribute("manual") == "true";
			}
		}

		public bool HasMask
		{
			get
			{
				// Checks for the mask resource without loading it.
				return element.SelectSingleNode("resource[@name='mask']") != null;
			}
		}

		/// <summary>
		/// Shared by every view and keyed by mask uuid string. Its values are weak references, so a
		/// cached image can still be collected once no view holds it.
		/// </summary>
		private static Cache<string, WeakReference> maskCache;

		private static readonly object maskCacheInitLock = new object();


        /// <summary>
        /// Strong reference that keeps this view's mask alive after it is first loaded.
        /// </summary>
        private IImage mask;

		/// <summary>
		/// Gets the mask <see cref="IImage"/> object of the view.
		/// </summary>
		/// <example>
		/// Saving the mask.
		/// <code language="C#">
		/// private void Handle(IView view)
		/// {
		///		if (view.Mask != null)
		///		{
		///			view.Mask.Data.Save(@"C:\Temp\Mask.bmp");
		///		}
		/// }
		/// </code>
		/// </example>
		public IImage Mask
		{
			get
			{
				// Without a provider the mask is never loaded and null is returned.
				if (mask == null && resource != null)
				{
                    XmlElement node = element.SelectSingleNode("resource[@name='mask']") as XmlElement;
                    if (node == null)
						return null;

					string maskUuid = node.GetAttribute("uuid");
					Guid u = new Guid(maskUuid);

					bool cache = !node.HasAttribute("cache") || node.GetAttribute("cache") != "no";

					// This lock serializes every cache lookup and load across views. InitMaskCache
					// in each constructor ensures maskCache exists before this point.
					lock (maskCache)
					{
						if (cache) // cache by default (only skip caching if the cache="no" attribute is found)
						{
							WeakReference wr = maskCache.GetValue(maskUuid);

							// A live entry reuses another view's image. Otherwise this view's
							// provider loads the image and the entry is pointed at it.
							if (wr.IsAlive)
								mask = wr.Target as IImage;
							else
								wr.Target = mask = resource(u);
						}
						else
						{
							// With caching off, the image is loaded directly and never stored in
							// the shared cache.
							mask = resource(u);
						}
					}
				}

				return mask;
			}
		}

        #endregion Properties

        /// <summary>
        /// This constructor sets no parent, so Parent returns null.
        /// </summary>
        internal View(System.Xml.XmlElement element, Func<Guid, IImage> resource)
        {
            this.element = element;
            this.resource = resource;
            InitMaskCache();
        }

        internal View(Marking parent, XmlElement element)
		{
			this.parent = parent;
			// The provider is copied from the parent here. Subclasses also read
			// parent.resourceImageProvider directly.
			this.resource = parent.resourceImageProvider;
			this.element = element;

			InitMaskCache();
		}

		protected void InitMaskCache()
		{
			// The cache is static and shared by all views, and is created once. Entries start
			// empty, so each view loads a missing mask through its own provider.
			lock (maskCacheInitLock)
			{
				// Checked inside the lock, so concurrent first constructions create only one
				// cache.
				if (maskCache == null)
					maskCache = new Cache<string, WeakReference>(maskUuid => new WeakReference(null), true, null, 100);
			}
		}

		/// <summary>
		/// Internal, so other classes can read the view element directly. GreenView and RedView
		/// hide it with their own child element.
		/// </summary>
		internal XmlElement element;

		protected Marking parent;

		private Func<Guid, IImage> resource;

		/// <summary>
		/// Calculates the projection of the given point (given in image coordinates) onto the
		/// reference image.
		/// </summary>
		/// <param name="point">The point to project.</param>
		/// <returns>The transformed point.</returns>
		/// <example>
		/// Calculates the projection of the given point (given in image coordinates) onto the 
		/// reference image.
		/// </example>
        public Point ProjectToImage(Point point)
		{
			// Parses Pose from the XML and applies it to the point.
			return Pose.Transform(point);
        }

        public string InvalidMessage
		{
			get
			{
                // Returns the text of the "invalid" child, or null when the view has none.
                if (element.SelectSingleNode("invalid") is XmlElement invalid)
					return invalid.InnerText;

				return null;
			}
		}

		public ViewError ProcessingError
		{
			get
			{
                string value = (element.SelectSingleNode("process_error") as XmlElement)?.GetAttribute("code");

				// A missing element or an empty code means no error.
				if (value == null || value == "")
					return ViewError.None;

                // The code is cast straight to the enum. A number without a named member still
                // casts, while a non-numeric code throws.
                return (ViewError)int.Parse(value);
			}
		}

		public bool Bookmark
		{
			get
			{
                XmlElement node = element.SelectSingleNode("bookmark") as XmlElement;
				// Only the exact value "true" counts as bookmarked.
				return node != null && node.GetAttribute("value") == "true";
			}
		}

		public string Memo
        {
			get
			{
				// Null when there is no memo element.
				return (element.SelectSingleNode("memo") as XmlElement)?.InnerText;
			}
		}

		public bool IsLabeled { get { return IsLabeledImpl; } }

		/// <summary>
		/// Tests the runtime type, so the result depends on which subclass was created, not on the
		/// XML content.
		/// </summary>
		private bool IsLabeledImpl => this is ILabeledView;
	}
	#endregion Classes
}
