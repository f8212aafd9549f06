/*
 * Wraps one marking XML element and exposes its attributes and children as typed values, reading
 * the XML again on every property access. Create builds a single marking from a document's root
 * element and picks a subclass by tool type. CreateSample walks every frame or image element and
 * builds one dictionary per frame, keyed by tool name, skipping markings whose type is not red,
 * blue or green. The image providers passed in are stored on each marking so that ViewImage can
 * fetch images later. In CreateSample each frame's index is captured in closures, so the
 * per-marking providers need only a tool name and a view index. RedMarking builds its view list on
 * first use and keeps it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Globalization;
using BeldeVia;
using BeldeVia.Training;

namespace BeldeVia
{
	internal class Marking : IMarking
	{
		internal Func<Guid, IImage> resourceImageProvider;
		protected Func<string, int, IImage> viewImageProvider;
		protected Func<string, int, string, IImage> overlayImageProvider;

		protected XmlElement element;

		public ToolType ToolType { get; set; }

		public XmlElement Export()
		{
			return element.Clone() as XmlElement;
		}

		/// <summary>
		/// A null document returns null. An explicit toolType overrides the root's tool_type
		/// attribute, and an unrecognised type still yields a plain Marking, whereas CreateSample
		/// skips such markings.
		/// </summary>
		internal static IMarking Create(XmlDocument document, Func<Guid, IImage> resourceImageProvider, Func<string, int, IImage> viewImageProvider, Func<string, int, string, IImage> overlayImageProvider, ToolType? toolType = null)
		{
			Marking it = null;
			if (document == null)
				return it;

			var element = document.DocumentElement;
			var type = toolType ?? element.GetAttribute("tool_type").Parse();

			if (type.IsRed())
				it = new RedMarking();
			else if (type.IsBlue())
				it = new BlueMarking();
			else if (type.IsGreen())
				it = new GreenMarking();
			else
				it = new Marking();

			it.element = element;
			it.ToolType = type;
			it.resourceImageProvider = resourceImageProvider;
			it.viewImageProvider = viewImageProvider;
			it.overlayImageProvider = overlayImageProvider;
			return it;
		}

		internal static ICollection<Dictionary<string, IMarking>> CreateSample(XmlDocument document, Func<Guid, IImage> resourceImageProvider, Func<string, int, int, IImage> viewImageProvider, Func<string, int, int, string, IImage> overlayImageProvider)
		{
			var sample = new List<Dictionary<string, IMarking>>();
			// The union selects every frame and image element at any depth, in document order, and
			// each one produces one dictionary in the result.
			var frames = document.SelectNodes("//frame|//image");

			foreach (var element in frames.Cast<XmlElement>())
			{
				var dict = new Dictionary<string, IMarking>();

				foreach (var child in element.SelectNodes("marking").Cast<XmlElement>())
				{
					var type = child.GetAttribute("tool_type").Parse();

					Marking it;
					if (type.IsRed())
						it = new RedMarking();
					else if (type.IsBlue())
						it = new BlueMarking();
					else if (type.IsGreen())
						it = new GreenMarking();
					else
						continue;

					// sample.Count is read before this frame's dictionary is added, so it equals
					// the frame's index, e.g. 0 for the first frame. Copying it into a local gives
					// each closure its own index.
					var currentFrameIndex = sample.Count;

					it.element = child;
					it.ToolType = type;
					it.resourceImageProvider = resourceImageProvider;
					it.viewImageProvider = (toolName, viewIndex) => viewImageProvider(toolName, currentFrameIndex, viewIndex);
					it.overlayImageProvider = (toolName, viewIndex, options) => overlayImageProvider(toolName, currentFrameIndex, viewIndex, options);
					// Dictionary.Add throws if two markings in one frame resolve to the same tool
					// name, and throws ArgumentNullException if ToolName is null.
					dict.Add(it.ToolName, it);
				}

				sample.Add(dict);
			}

			return sample;
		}


		public string ToolName
        {
			get
			{
				// Maps tool_uuid to the id attribute of the matching tool element anywhere in the
				// owner document, and gives null when no tool matches.
				return element.OwnerDocument.SelectSingleNode("//tool[@uuid='" + element.GetAttribute("tool_uuid") + "']/@id")?.Value;
			}
        }

		public IImageInfo ImageInfo
		{
			// First throws InvalidOperationException when the element has no image_info child.
			get { return ImageInfos.First(); }
		}

		public IEnumerable<IImageInfo> ImageInfos
		{
			get
			{
				return element.SelectNodes("image_info").Cast<XmlElement>().Select(e => new ImageInfo(e));
			}
		}

		public IEnumerable<ISetInfo> Sets
		{
			get
			{
				return element.SelectNodes("sets/set").Cast<XmlElement>().Select(e => new SetInfo(e));
			}
		}

		public IProductSetInfo Product
		{
			get
			{
				var productSets = element.SelectNodes("product_set").Cast<XmlElement>().Select(e => new ProductSetInfo(e));
				// Null when there is no product_set child; otherwise the first one in document
				// order.
				return productSets.Count() == 0 ? null : productSets.First();
			}
		}

		public DateTime Added
		{
			get
			{
				// A missing attribute gives default(DateTime), which is DateTime.MinValue; a
				// present one is parsed with the invariant culture.
				return !element.HasAttribute("added") ? new DateTime() :
					DateTime.Parse(element.GetAttribute("added"), CultureInfo.InvariantCulture);
			}
		}

		public DateTime Processed
		{
			get
			{
				return !element.HasAttribute("processed") ? new DateTime() :
					DateTime.Parse(element.GetAttribute("processed"), CultureInfo.InvariantCulture);
			}
		}

		public double Duration
		{
			// A negative part marks the duration as unknown: 0.5 and 0.25 give 0.75, but -1 and
			// 0.25 give -1.
			get { return DurationProcessOnly < 0 || DurationPostProcess < 0 ? -1 : DurationProcessOnly + DurationPostProcess; }
		}

		public double DurationProcessOnly
		{
			get { return double.Parse(element.GetAttribute("duration_process_only"), CultureInfo.InvariantCulture); }
		}

		public double DurationPostProcess
		{
			get { return double.Parse(element.GetAttribute("duration_post_process"), CultureInfo.InvariantCulture); }
		}

		public IImage ViewImage(int viewIndex)
		{
			// ToolName is looked up again on every call and passed, with the view index, to the
			// provider that was set at creation.
			return viewImageProvider(ToolName, viewIndex);
		}

		public virtual System.Collections.ObjectModel.ReadOnlyCollection<IView> Views
		{
			// The base marking has no views; RedMarking overrides this.
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<IView>(new List<IView>()); }
		}



		public bool HasSets
		{
			get { return Sets.Count() > 0; }
		}
		public bool HasProduct
		{
			get { return Product != null; }
		}
	}

	internal class RedMarking : Marking, IRedMarking
	{
		/// <summary>
		/// Filled on the first read of IRedMarking.Views and reused afterwards, so later changes to
		/// the view elements are not picked up.
		/// </summary>
		List<IRedView> views;
		System.Collections.ObjectModel.ReadOnlyCollection<IRedView> IRedMarking.Views
		{
			get
			{
				if (views == null)
					views = new List<IRedView>(from XmlElement v in element.SelectNodes("view") select v.SelectSingleNode("red/label") != null ? (IRedView)new RedLabeledView(this, v) : new RedView(this, v));
				return new System.Collections.ObjectModel.ReadOnlyCollection<IRedView>(views);
			}
		}
		public override System.Collections.ObjectModel.ReadOnlyCollection<IView> Views
		{
			get
			{
				// Copies the cached red views into a new IView list, so each call returns a
				// separate collection over the same view objects.
				return new System.Collections.ObjectModel.ReadOnlyCollection<IView>(new List<IView>(((IRedMarking)this).Views.Cast<IView>()));
			}
		}
	}
}
