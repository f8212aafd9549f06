/*
 * Maps a tool's region-of-interest settings onto string parameters in the library, with one class
 * per variant (blue, green, manual, red), each keeping its keys under a matching prefix below the
 * tool's roi path. Typed properties convert on every access: enums and bools become fixed
 * lowercase strings, most numbers use the invariant culture, and sizes and points go through
 * helper and Parse methods. Setters raise PropertyChanged for the property itself and for others
 * that listeners should read again. BlueRegionOfInterest and GreenRegionOfInterest wrap a
 * parameters object created in their constructors and forward each property to it. The blue region
 * also resolves its matching model by name from the parent tool's model list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using BeldeVia.Properties;

namespace BeldeVia
{
	internal class BlueRegionOfInterestParameters : RegionOfInterestParameters, IBlueRegionOfInterestParameters, IRegionOfInterestParameters
	{
		/// <summary>
		/// Storage stays in the base; this override only raises Size and Offset in addition to the
		/// base's Scale notification.
		/// </summary>
		public override Size Scale
		{
			get
			{
				return base.Scale;
			}
			set
			{
				base.Scale = value;
				RaisePropertyChanged("Size");
				RaisePropertyChanged("Offset");
			}
		}

		public BlueRegionOfInterestTargetMode TargetMode
		{
			get
			{
				// Each stored string maps to one enum value; any other stored text throws
				// NotSupportedException.
				string text = this["blue/target_mode"];
				if (text == "features")
				{
					return BlueRegionOfInterestTargetMode.Features;
				}
				if (text == "matches")
				{
					return BlueRegionOfInterestTargetMode.Matches;
				}
				if (text == "match_items")
				{
					return BlueRegionOfInterestTargetMode.MatchItems;
				}
				throw new NotSupportedException("target mode '" + text + "' not supported");
			}
			set
			{
				string text;
				// Inverse of the getter; an enum value outside the three named ones throws before
				// anything is written.
				switch (value)
				{
					case BlueRegionOfInterestTargetMode.Features:
						text = "features";
						break;
					case BlueRegionOfInterestTargetMode.Matches:
						text = "matches";
						break;
					case BlueRegionOfInterestTargetMode.MatchItems:
						text = "match_items";
						break;
					default:
						throw new NotSupportedException($"target mode '{value}' not supported");
				}
				this["blue/target_mode"] = text;
				RaisePropertyChanged("TargetMode");
			}
		}

		public string FeatureFilter
		{
			get
			{
				return this["blue/feature_filter"];
			}
			set
			{
				this["blue/feature_filter"] = value;
				RaisePropertyChanged("FeatureFilter");
				// Offset is announced here too, as it is for MatchFilter, Centered and Units
				// changes.
				RaisePropertyChanged("Offset");
			}
		}

		public string MatchFilter
		{
			get
			{
				return this["blue/match_filter"];
			}
			set
			{
				this["blue/match_filter"] = value;
				RaisePropertyChanged("MatchFilter");
				RaisePropertyChanged("Offset");
			}
		}

		public ICollection<int> MatchItems
		{
			get
			{
				// Stored as space-separated integers. RemoveEmptyEntries skips repeated spaces, so
				// "3  5 7" reads as [3, 5, 7] and text with no numbers reads as an empty list; a
				// non-numeric token makes int.Parse throw.
				string[] source = this["blue/match_items"].Split(new char[1]
				{
					' '
				}, StringSplitOptions.RemoveEmptyEntries);
				// Each read builds a new list, so changes to the returned collection are stored
				// only when it is assigned back.
				return source.Select((string i) => int.Parse(i)).ToList();
			}
			set
			{
				// Writing [3, 5, 7] stores "3 5 7".
				this["blue/match_items"] = string.Join(" ", value);
				RaisePropertyChanged("MatchItems");
			}
		}

		public BlueRegionOfInterestMatchItemsMode MatchItemsMode
		{
			get
			{
				return (BlueRegionOfInterestMatchItemsMode)Enum.Parse(typeof(BlueRegionOfInterestMatchItemsMode), this["blue/match_items_mode"], ignoreCase: true);
			}
			set
			{
				this["blue/match_items_mode"] = value.ToString().ToLower();
				RaisePropertyChanged("MatchItemsMode");
			}
		}

		public bool Centered
		{
			get
			{
				// Only the exact text "true" reads as true; anything else, "True" included, reads
				// as false.
				return this["blue/centered"] == "true";
			}
			set
			{
				this["blue/centered"] = (value ? "true" : "false");
				RaisePropertyChanged("Centered");
				RaisePropertyChanged("Offset");
			}
		}

		public UnitsMode Units
		{
			get
			{
				return (UnitsMode)Enum.Parse(typeof(UnitsMode), this["blue/units"], ignoreCase: true);
			}
			set
			{
				this["blue/units"] = value.ToString().ToLower();
				RaisePropertyChanged("Units");
				RaisePropertyChanged("Offset");
				RaisePropertyChanged("Size");
			}
		}

		public Point Offset
		{
			get
			{
				return Point.Parse(this["blue/offset"]);
			}
			set
			{
				this["blue/offset"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Offset");
			}
		}

		public Size Size
		{
			get
			{
				return Helper.ParseSize(this["blue/size"]);
			}
			set
			{
				this["blue/size"] = Helper.SizeToString(value);
				RaisePropertyChanged("Size");
			}
		}

		public double Angle
		{
			get
			{
				// The invariant culture on both read and write keeps the decimal point stable
				// across user locales.
				return double.Parse(this["blue/angle"], CultureInfo.InvariantCulture);
			}
			set
			{
				this["blue/angle"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Angle");
			}
		}

		public bool Scaled
		{
			get
			{
				return this["blue/scaled"] == "true";
			}
			set
			{
				this["blue/scaled"] = (value ? "true" : "false");
				RaisePropertyChanged("Scaled");
			}
		}

		/// <summary>
		/// Explicit interface member: a single double under blue/scale, separate from the inherited
		/// Size-valued Scale stored under the roi-level scale key. Which one a caller reaches
		/// depends on the reference type it uses.
		/// </summary>
		double IBlueRegionOfInterestParameters.Scale
		{
			get
			{
				return double.Parse(this["blue/scale"], CultureInfo.InvariantCulture);
			}
			set
			{
				this["blue/scale"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Scale");
			}
		}

		internal BlueRegionOfInterestParameters(ILibraryAccess libraryAccess, ITool tool)
			: base(libraryAccess, tool)
		{
		}
	}

	internal class GreenRegionOfInterestParameters : RegionOfInterestParameters, IGreenRegionOfInterestParameters, IRegionOfInterestParameters
	{
		public string Filter
		{
			get
			{
				return this["green/filter"];
			}
			set
			{
				this["green/filter"] = value;
				RaisePropertyChanged("Filter");
			}
		}

		internal GreenRegionOfInterestParameters(ILibraryAccess libraryAccess, ITool tool)
			: base(libraryAccess, tool)
		{
		}
	}

	internal class ManualRegionOfInterestParameters : RegionOfInterestParameters, IManualRegionOfInterestParameters, IRegionOfInterestParameters
	{
		/// <summary>
		/// As in the blue variant, the base stores the scale and this override adds the Size and
		/// Offset notifications.
		/// </summary>
		public override Size Scale
		{
			get
			{
				return base.Scale;
			}
			set
			{
				base.Scale = value;
				RaisePropertyChanged("Size");
				RaisePropertyChanged("Offset");
			}
		}

		public ManualRegionOfInterestMode Mode
		{
			get
			{
				// Unknown text throws InvalidEnumArgumentException.
				string text = this["manual/mode"];
				if (text == "internal")
				{
					return ManualRegionOfInterestMode.Internal;
				}
				if (text == "external")
				{
					return ManualRegionOfInterestMode.External;
				}
				if (text == "external_size")
				{
					return ManualRegionOfInterestMode.ExternalSize;
				}
				throw new InvalidEnumArgumentException("unknown mode: " + text);
			}
			set
			{
				// External writes "external" and Internal writes "internal"; every other value,
				// ExternalSize included, writes "external_size".
				this["manual/mode"] = ((value != ManualRegionOfInterestMode.External) ? ((value != ManualRegionOfInterestMode.Internal) ? "external_size" : "internal") : "external");
				RaisePropertyChanged("Mode");
				// SplittingGrid is announced on every mode change, and Offset and Size only in
				// Percent units. Reading Units parses the stored text after the mode is already
				// written, so an unparsable units value throws at that point.
				RaisePropertyChanged("SplittingGrid");
				if (Units == UnitsMode.Percent)
				{
					RaisePropertyChanged("Offset");
					RaisePropertyChanged("Size");
				}
			}
		}

		public UnitsMode Units
		{
			get
			{
				return (UnitsMode)Enum.Parse(typeof(UnitsMode), this["manual/units"], ignoreCase: true);
			}
			set
			{
				this["manual/units"] = value.ToString().ToLower();
				RaisePropertyChanged("Units");
				RaisePropertyChanged("Offset");
				RaisePropertyChanged("Size");
			}
		}

		public Point Offset
		{
			get
			{
				return Point.Parse(this["manual/offset"]);
			}
			set
			{
				this["manual/offset"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Offset");
			}
		}

		public Size Size
		{
			get
			{
				return Helper.ParseSize(this["manual/size"]);
			}
			set
			{
				// A zero size (width and height both exactly 0.0) in External mode first switches
				// the mode to ExternalSize, which stores the mode and raises its notifications
				// before the size is written. In other modes, or with any nonzero dimension, the
				// size is stored as given.
				if (value.Width == 0.0 && value.Height == 0.0 && Mode == ManualRegionOfInterestMode.External)
				{
					Mode = ManualRegionOfInterestMode.ExternalSize;
				}
				this["manual/size"] = Helper.SizeToString(value);
				RaisePropertyChanged("Size");
			}
		}

		public double Angle
		{
			get
			{
				return double.Parse(this["manual/angle"], CultureInfo.InvariantCulture);
			}
			set
			{
				this["manual/angle"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Angle");
			}
		}

		public Size SplittingGrid
		{
			get
			{
				// Stored in the same text format as Size, through Helper.ParseSize and
				// SizeToString.
				return Helper.ParseSize(this["manual/splitting_grid"]);
			}
			set
			{
				this["manual/splitting_grid"] = Helper.SizeToString(value);
				RaisePropertyChanged("SplittingGrid");
			}
		}

		internal ManualRegionOfInterestParameters(ILibraryAccess libraryAccess, ITool tool)
			: base(libraryAccess, tool)
		{
		}
	}

	/// <summary>
	/// Keys sit under roi/red/; boolean fields follow the same exact-"true" rule as the other
	/// variants.
	/// </summary>
	internal class RedRegionOfInterestParameters : RegionOfInterestParameters, IRedRegionOfInterestParameters, IRegionOfInterestParameters
	{
		public bool ExtractRegions
		{
			get
			{
				return this["red/extract_regions"] == "true";
			}
			set
			{
				this["red/extract_regions"] = (value ? "true" : "false");
				RaisePropertyChanged("ExtractRegions");
			}
		}

		public string RegionFilter
		{
			get
			{
				return this["red/region_filter"];
			}
			set
			{
				this["red/region_filter"] = value;
				RaisePropertyChanged("RegionFilter");
			}
		}

		public UnitsMode Units
		{
			get
			{
				return (UnitsMode)Enum.Parse(typeof(UnitsMode), this["red/units"], ignoreCase: true);
			}
			set
			{
				this["red/units"] = value.ToString().ToLower();
				RaisePropertyChanged("Units");
				// Border is announced with Units; this variant has no Offset or Size.
				RaisePropertyChanged("Border");
			}
		}

		public Point Border
		{
			get
			{
				return Point.Parse(this["red/border"]);
			}
			set
			{
				this["red/border"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Border");
			}
		}

		public bool MaskRegions
		{
			get
			{
				return this["red/mask_regions"] == "true";
			}
			set
			{
				this["red/mask_regions"] = (value ? "true" : "false");
				RaisePropertyChanged("MaskRegions");
			}
		}

		public bool FailOnFilter
		{
			get
			{
				return this["red/fail_on_filter"] == "true";
			}
			set
			{
				this["red/fail_on_filter"] = (value ? "true" : "false");
				RaisePropertyChanged("FailOnFilter");
			}
		}

		public string FailFilter
		{
			get
			{
				return this["red/fail_filter"];
			}
			set
			{
				this["red/fail_filter"] = value;
				RaisePropertyChanged("FailFilter");
			}
		}

		public bool RecycleMask
		{
			get
			{
				return this["red/recycle_mask"] == "true";
			}
			set
			{
				this["red/recycle_mask"] = (value ? "true" : "false");
				RaisePropertyChanged("RecycleMask");
			}
		}

		public bool InvertMask
		{
			get
			{
				return this["red/invert_mask"] == "true";
			}
			set
			{
				this["red/invert_mask"] = (value ? "true" : "false");
				RaisePropertyChanged("InvertMask");
			}
		}

		public int GrowShrinkMask
		{
			get
			{
				// Parsed and written with the current culture, unlike the invariant-culture
				// numbers elsewhere in this file.
				return int.Parse(this["red/grow_shrink_mask"]);
			}
			set
			{
				this["red/grow_shrink_mask"] = value.ToString();
				RaisePropertyChanged("GrowShrinkMask");
			}
		}

		internal RedRegionOfInterestParameters(ILibraryAccess libraryAccess, ITool tool)
			: base(libraryAccess, tool)
		{
		}
	}

	/// <summary>
	/// Base for all variants: supplies the roi path, the shared Scale and the change event used by
	/// every subclass setter.
	/// </summary>
	internal class RegionOfInterestParameters : Parameters, IRegionOfInterestParameters, INotifyPropertyChanged
	{
		protected ITool tool;

		public override XmlDocument List
		{
			get
			{
				XmlDocument xmlDocument = new XmlDocument();
				// Loads the parameter listing for BasePath, then reloads the same document from
				// only the roi element found by walking the workspace, stream and tool groups, so
				// List ends up with the roi subtree as its root.
				xmlDocument.LoadXml(base.LibraryAccess.ListParameters(BasePath, -1));
				// The workspace name is turned into a quoted XPath literal by
				// Extension.XPathLiteral.
				xmlDocument.LoadXml(xmlDocument.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(tool.Stream.Workspace.UniqueName) + "]/group[@name='streams']/stream[@name='" + tool.Stream.Name + "']/group[@name='tools']/tool[@name='" + tool.Name + "']/roi").OuterXml);
				return xmlDocument;
			}
		}

		/// <summary>
		/// Example: workspace "W", stream "S" and tool "T" give
		/// "workspaces/W/streams/S/tools/T/roi/", so the blue key "blue/angle" reads
		/// ".../roi/blue/angle".
		/// </summary>
		protected override string BasePath => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/roi/";

		public virtual Size Scale
		{
			get
			{
				// The shared scale sits directly under roi/scale, outside any variant prefix.
				return Helper.ParseSize(this["scale"]);
			}
			set
			{
				this["scale"] = Helper.SizeToString(value);
				RaisePropertyChanged("Scale");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal RegionOfInterestParameters(ILibraryAccess libraryAccess, ITool tool)
			: base(libraryAccess)
		{
			this.tool = tool;
		}

		/// <summary>
		/// Raised on the parameters object, not on the region that wraps it.
		/// </summary>
		protected void RaisePropertyChanged(string prop)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}

		internal virtual void Invalidate()
		{
		}
	}

	internal class BlueRegionOfInterest : RegionOfInterest, IBlueRegionOfInterest, IRegionOfInterest
	{
		/// <summary>
		/// The private Parameters property casts base.parameters with as, so it is null if that
		/// field holds another type.
		/// </summary>
		IBlueRegionOfInterestParameters IBlueRegionOfInterest.Parameters => Parameters;

		private IBlueRegionOfInterestParameters Parameters => (base.parameters as IBlueRegionOfInterestParameters);

		/// <summary>
		/// The parent tool must be an IBlueTool; otherwise the as-cast yields null and reading
		/// Models throws NullReferenceException.
		/// </summary>
		public IModelList Models => (tool.Parent as IBlueTool).Models;

		public IModel Model
		{
			get
			{
				// The model name is taken from a filter of the form name='...', so "name='Label'"
				// gives "Label". No match, or a name missing from Models.Names, returns null; the
				// Names check comes first because the indexer throws for unknown names.
				System.Text.RegularExpressions.Match match = Regex.Match(Parameters.MatchFilter, "name='(.+)'");
				if (match.Success)
				{
					string value = match.Groups[1].Value;
					if (!Models.Names.Contains(value))
					{
						return null;
					}
					return Models[value];
				}
				return null;
			}
			set
			{
				// Writes the filter in the form the getter reads back, and null clears it. The
				// parameters' setter raises MatchFilter and Offset there, while Model is raised
				// here on the region.
				Parameters.MatchFilter = ((value != null) ? ("name='" + value.Name + "'") : "");
				RaisePropertyChanged("Model");
			}
		}

		/// <summary>
		/// This and the following properties only forward; their notifications come from the
		/// parameters object, not from this region.
		/// </summary>
		public BlueRegionOfInterestTargetMode TargetMode
		{
			get
			{
				return Parameters.TargetMode;
			}
			set
			{
				Parameters.TargetMode = value;
			}
		}

		public string FeatureFilter
		{
			get
			{
				return Parameters.FeatureFilter;
			}
			set
			{
				Parameters.FeatureFilter = value;
			}
		}

		public string MatchFilter
		{
			get
			{
				return Parameters.MatchFilter;
			}
			set
			{
				Parameters.MatchFilter = value;
			}
		}

		public ICollection<int> MatchItems
		{
			get
			{
				return Parameters.MatchItems;
			}
			set
			{
				Parameters.MatchItems = value;
			}
		}

		public BlueRegionOfInterestMatchItemsMode MatchItemsMode
		{
			get
			{
				return Parameters.MatchItemsMode;
			}
			set
			{
				Parameters.MatchItemsMode = value;
			}
		}

		public bool Centered
		{
			get
			{
				return Parameters.Centered;
			}
			set
			{
				Parameters.Centered = value;
			}
		}

		public UnitsMode Units
		{
			get
			{
				return Parameters.Units;
			}
			set
			{
				Parameters.Units = value;
			}
		}

		public Point Offset
		{
			get
			{
				return Parameters.Offset;
			}
			set
			{
				Parameters.Offset = value;
			}
		}

		public Size Size
		{
			get
			{
				return Parameters.Size;
			}
			set
			{
				Parameters.Size = value;
			}
		}

		public double Angle
		{
			get
			{
				return Parameters.Angle;
			}
			set
			{
				Parameters.Angle = value;
			}
		}

		public bool Scaled
		{
			get
			{
				return Parameters.Scaled;
			}
			set
			{
				Parameters.Scaled = value;
			}
		}

		public double Scale
		{
			get
			{
				return Parameters.Scale;
			}
			set
			{
				Parameters.Scale = value;
			}
		}

		internal BlueRegionOfInterest(ILibraryAccess libraryAccess, ITool tool, bool createParameters = true)
			: base(libraryAccess, tool)
		{
			// When createParameters is false, no blue parameters are built here, so
			// base.parameters keeps whatever the base constructor or a subclass sets.
			if (createParameters)
			{
				parameters = new BlueRegionOfInterestParameters(libraryAccess, tool);
			}
		}
	}

	internal class GreenRegionOfInterest : RegionOfInterest, IGreenRegionOfInterest, IRegionOfInterest
	{
		IGreenRegionOfInterestParameters IGreenRegionOfInterest.Parameters => Parameters;

		private IGreenRegionOfInterestParameters Parameters => (base.parameters as IGreenRegionOfInterestParameters);

		public string Filter
		{
			get
			{
				return Parameters.Filter;
			}
			set
			{
				Parameters.Filter = value;
			}
		}

		internal GreenRegionOfInterest(ILibraryAccess libraryAccess, ITool tool, bool createParameters = true)
			: base(libraryAccess, tool)
		{
			if (createParameters)
			{
				parameters = new GreenRegionOfInterestParameters(libraryAccess, tool);
			}
		}
	}
}
