/*
 * Exposes a tool's models and the regions of layout models. Structure comes from XML that the
 * library returns, and each region field is read or written through a tool parameter path.
 * ModelList keeps the model-list XML in a cache, builds each model object the first time its name
 * is looked up (choosing the class from its type attribute) and keeps it for reuse.
 * LayoutModelRegionList and LayoutModelRegion work the same way one level down, with each region
 * addressed by its index. When models or regions are added or removed, the library is changed
 * first, then the cache is invalidated and listeners are notified, so later reads see the new
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using BeldeVia.Properties;

namespace BeldeVia
{
	/// <summary>
	/// A region holds only its list and its index. Every property goes to a tool parameter under
	/// Path on each access, so no field value is held in the object itself.
	/// </summary>
	internal class LayoutModelRegion : ModelItem, ILayoutModelRegion, INotifyPropertyChanged
	{
		private LayoutModelRegionList regionList;

		/// <summary>
		/// Example: region 2 of a model named "Frame" gives "models/Frame/regions/2/", and each
		/// property appends its key, such as "origin" or "size".
		/// </summary>
		private string Path => $"models/{regionList.model.Name}/regions/{Index}/";

		/// <summary>
		/// Selects the Index-th region element from the list's cached XML. XmlNodeList returns null
		/// for an index past the end, and the as-cast gives null for a non-element node.
		/// </summary>
		private XmlElement Element => (regionList.CachedXml.SelectNodes("/regions/region")[Index] as XmlElement);

		internal ILibraryAccess LibraryAccess => regionList.model.parent.LibraryAccess;

		public UnitsMode Units
		{
			get
			{
				// Parsing ignores case to match the lowercase text the setter stores; an
				// unrecognised value makes Enum.Parse throw.
				return (UnitsMode)Enum.Parse(typeof(UnitsMode), regionList.model.Tool.Parameters[Path + "units"], ignoreCase: true);
			}
			set
			{
				regionList.model.Tool.Parameters[Path + "units"] = value.ToString().ToLower();
				// Origin and Size are announced together with Units, so listeners showing them
				// read them again.
				RaisePropertyChanged("Units");
				RaisePropertyChanged("Origin");
				RaisePropertyChanged("Size");
			}
		}
		public Point Origin
		{
			get
			{
				return Point.Parse(regionList.model.Tool.Parameters[Path + "origin"]);
			}
			set
			{
				// Each setter that invalidates the list does so before writing the parameter, so
				// the cached region XML is not used as current after the change.
				regionList.Invalidate();
				regionList.model.Tool.Parameters[Path + "origin"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Origin");
			}
		}

		public Size Size
		{
			get
			{
				return Helper.ParseSize(regionList.model.Tool.Parameters[Path + "size"]);
			}
			set
			{
				regionList.Invalidate();
				regionList.model.Tool.Parameters[Path + "size"] = Helper.SizeToString(value);
				RaisePropertyChanged("Size");
			}
		}
		public int Occurrences
		{
			get
			{
				return int.Parse(regionList.model.Tool.Parameters[Path + "occurrences"]);
			}
			set
			{
				regionList.Invalidate();
				regionList.model.Tool.Parameters[Path + "occurrences"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Occurrences");
			}
		}

		public string FeatureFilter
		{
			get
			{
				return regionList.model.Tool.Parameters[Path + "feature_filter"];
			}
			set
			{
				regionList.Invalidate();
				regionList.model.Tool.Parameters[Path + "feature_filter"] = value;
				RaisePropertyChanged("FeatureFilter");
			}
		}

		public string Name
		{
			get
			{
				return regionList.model.Tool.Parameters[Path + "name"];
			}
			set
			{
				regionList.Invalidate();
				regionList.model.Tool.Parameters[Path + "name"] = value;
				RaisePropertyChanged("Name");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public LayoutModelRegion(LayoutModelRegionList regions, int index)
		{
			regionList = regions;
			Index = index;
		}

		private void RaisePropertyChanged(string prop)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}
	}

	/// <summary>
	/// Region list of one layout model. Add, remove and listing forward to the library, identifying
	/// the model by workspace unique name, stream, tool and model name.
	/// </summary>
	internal class LayoutModelRegionList : ModelItemList<ILayoutModelRegion>, ILayoutModelRegionList, IModelItemList<ILayoutModelRegion>, IEnumerable<ILayoutModelRegion>, IEnumerable
	{
		internal LayoutModelRegionList(Model model)
			: base(model, "region")
		{
		}

		protected override void AddItem()
		{
			// Adds an unnamed region (empty name); Add(string) is the variant that names it.
			LibraryAccess.LayoutModelAddRegion(model.Tool.Stream.Workspace.UniqueName, model.Tool.Stream.Name, model.Tool.Name, model.Name, "");
		}

		protected override void RemoveItem(int index)
		{
			LibraryAccess.LayoutModelRemoveRegion(model.Tool.Stream.Workspace.UniqueName, model.Tool.Stream.Name, model.Tool.Name, model.Name, index);
		}

		protected override string ListItems()
		{
			return LibraryAccess.LayoutModelListRegions(model.Tool.Stream.Workspace.UniqueName, model.Tool.Stream.Name, model.Tool.Name, model.Name);
		}

		protected override ILayoutModelRegion CreateItem(int index)
		{
			// Items are views created by index; all their data lives in tool parameters.
			return new LayoutModelRegion(this, index);
		}

		public ILayoutModelRegion Add(string name)
		{
			// The library add and the invalidation run under a lock on Cache, keeping them
			// together for any other code that locks the same object.
			lock (Cache)
			{
				LibraryAccess.LayoutModelAddRegion(model.Tool.Stream.Workspace.UniqueName, model.Tool.Stream.Name, model.Tool.Name, model.Name, name);
				Invalidate();
			}
			// Notification and signalling happen after the lock is released. Both signals apply
			// only when the tool is a BlueTool with a non-null ParametersBase.
			RaiseCollectionChanged();
			(model.Tool as BeldeVia.Training.BlueTool)?.ParametersBase?.SignalChanged("models/" + model.Name + "/region");
			(model.Tool as BeldeVia.Training.BlueTool)?.SignalModified(false);
			// Returns the last region after the reload, so the new region is expected to be the
			// one appended at the end.
			return this[Count - 1];
		}
	}

	internal class LayoutModel : Model, ILayoutModel, IModel
	{
		internal LayoutModelRegionList regionList;

		public ILayoutModelRegionList Regions => regionList;

		/// <summary>
		/// A layout model has no threshold: both reading and writing throw NotSupportedException.
		/// </summary>
		public override double Threshold
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override ModelType Type => ModelType.Layout;

		internal LayoutModel(ModelList parent, string name)
			: base(parent, name)
		{
			regionList = new LayoutModelRegionList(this);
		}
	}

	internal class ModelList : IModelList, INameList<IModel>, IEnumerable<IModel>, IEnumerable, INotifyCollectionChanged, ICachedXmlDocument
	{
		/// <summary>
		/// Model objects already built by the indexer; entries are added on first lookup and
		/// dropped only in Remove.
		/// </summary>
		protected List<IModel> list = new List<IModel>();

		/// <summary>
		/// Counts ids in the cached XML, not the objects in list, which may hold fewer.
		/// </summary>
		public int Count => Names.Count;

		internal ILibraryAccess LibraryAccess { get; }

		internal IBlueTool Tool { get; }

		public virtual ReadOnlyCollection<string> Names
		{
			get
			{
				List<string> list = new List<string>();
				XmlElement xmlElement;
				// Names come from the id attribute of each models/model element, in document
				// order.
				foreach (XmlElement item in CachedXml.SelectNodes("models/model").Cast<XmlElement>())
				{
					xmlElement = item;
					list.Add(xmlElement.GetAttribute("id"));
				}
				return new ReadOnlyCollection<string>(list);
			}
		}

		public SingleValueCache<XmlDocument> Cache
		{
			get;
			internal set;
		}
		public XmlDocument CachedXml => Cache.GetValue();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		internal ModelList(IBlueTool tool, ILibraryAccess libraryAccess)
		{
			Tool = tool;
			LibraryAccess = libraryAccess;
			// The loader asks the library for the tool's model list and parses it; UseCaching is
			// passed as the cache's second argument.
			Cache = new SingleValueCache<XmlDocument>(delegate
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(LibraryAccess.BlueListModels(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name));
				return xmlDocument;
			}, LibraryAccess.UseCaching);
		}

		public virtual IModel Add(string name, ModelType type)
		{
			LibraryAccess.BlueCreateModel(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name, name, (uint)type);
			// Invalidating before the lookup on the return line lets the indexer find the new
			// model's element; a stale document would lack it and the indexer would throw.
			Invalidate();
			RaiseCollectionChanged();
			(Tool as BeldeVia.Training.BlueTool)?.ParametersBase?.SignalChanged("models");
			return this[name];
		}

		public IModel Add(string name, Stream data)
		{
			LibraryAccess.BlueImportModel(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name, name, data);
			Invalidate();
			RaiseCollectionChanged();
			(Tool as BeldeVia.Training.BlueTool)?.ParametersBase?.SignalChanged("models");
			return this[name];
		}

		public virtual void Remove(string name)
		{
			LibraryAccess.BlueRemoveModel(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name, name);
			// Dropping the instance keeps the indexer from handing back a removed model's object,
			// for example when a new model later reuses the name with another type.
			list.RemoveAll((IModel model) => model.Name == name);
			Invalidate();
			RaiseCollectionChanged();
			(Tool as BeldeVia.Training.BlueTool)?.ParametersBase?.SignalChanged("models");
		}

		public void Invalidate()
		{
			Cache.Invalidate();
		}

		public IEnumerator<IModel> GetEnumerator()
		{
			// Names is read once, so the enumeration walks that snapshot of ids.
			ReadOnlyCollection<string> names = this.Names;
			foreach (string item in names)
			{
				yield return this[item];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal void RaiseCollectionChanged()
		{
			if (this.CollectionChanged != null)
			{
				// Always reports Reset rather than the specific item added or removed.
				this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public IModel this[string name]
		{
			get
			{
				// An existing instance is reused first, so repeated lookups of one name return the
				// same object.
				IModel model = list.Where((IModel m) => m.Name == name).FirstOrDefault();
				if (model == null)
				{
					XmlElement xmlElement = CachedXml.SelectNodes("models/model").Cast<XmlElement>().FirstOrDefault((XmlElement e) => e.GetAttribute("id") == name);
					if (xmlElement == null)
					{
						// A name with no matching id fails with InvalidArgumentException carrying
						// the formatted resource message.
						throw new InvalidArgumentException(string.Format(Resources.FailedToFindModel0, name));
					}
					// The type attribute picks the class; for example, type "regex" builds a
					// RegexModel. Any value other than node, regex, string or layout throws
					// ArgumentException.
					switch (xmlElement.GetAttribute("type"))
					{
						case "node":
							model = new NodeModel(this, name);
							break;
						case "regex":
							model = new RegexModel(this, name);
							break;
						case "string":
							model = new StringModel(this, name);
							break;
						case "layout":
							model = new LayoutModel(this, name);
							break;
						default:
							throw new ArgumentException("The model type " + xmlElement.GetAttribute("type") + " is unknown");
					}
					list.Add(model);
				}
				return model;
			}
		}
	}

	internal abstract class Parameters : IParameters, INotifyPropertyChanged
	{
		internal ILibraryAccess LibraryAccess
		{
			get;
			private set;
		}

		protected abstract string BasePath
		{
			get;
		}

		public abstract XmlDocument List
		{
			get;
		}

		/// <summary>
		/// Keys are relative: the full path is BasePath followed by name, so a BasePath ending in
		/// "roi/" plus "scale" addresses ".../roi/scale".
		/// </summary>
		public virtual string this[string name]
		{
			get
			{
				return LibraryAccess.GetParameter(BasePath + name);
			}
			set
			{
				LibraryAccess.SetParameter(BasePath + name, value);
			}
		}

		public event ParameterChangedHandler Changed;

		public event ParameterChangedHandler ChangedAsync;

		public event PropertyChangedEventHandler PropertyChanged;

		protected Parameters(ILibraryAccess libraryAccess)
		{
			LibraryAccess = libraryAccess;
		}
	}
}
