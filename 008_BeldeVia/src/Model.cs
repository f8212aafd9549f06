/*
 * Presents a model and its search space as properties that hold no values of their own: every
 * setting lives as a string in the owning tool's parameter table, under a path built from the
 * model's current name such as models/{name}/threshold. Getters parse the stored text on each
 * read, mostly with the invariant culture, and setters write the text back and then raise
 * PropertyChanged so that bound views refresh. Renaming goes through the parent's library access
 * using the old name before the local name changes. After that the blue tool and the parent list
 * are signalled. ModelSearchSpace reaches the same table through its Model, so it follows the
 * model's current name.
 */
using System;
using System.Xml.Linq;
using System.IO;
using BeldeVia.Training;
using System.ComponentModel;
using System.Globalization;

namespace BeldeVia
{
	/// <summary>
	/// The parent ModelList supplies the library access and the tool; subclasses supply Type.
	/// </summary>
	internal abstract class Model : IModel, INotifyPropertyChanged
	{
		internal ModelList parent;
		internal string name;

		public abstract ModelType Type { get; }

		internal Model(ModelList parent, string name)
		{
			this.parent = parent;
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set
			{
				// Setting the same name skips the library call and all notifications.
				if (name != value)
				{
					// Rename the model in raw first
					parent.LibraryAccess.BlueRenameModel(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name, name, value);
					// The library call above still receives the old name, and the field changes
					// only after that call returns, so an exception there leaves the model under
					// its old name.
					name = value;
					(Tool as BlueTool)?.ParametersBase?.SignalChanged("models");
					(Tool as BlueTool)?.SignalModified();
					// The parent is invalidated before it raises its collection-changed event, and
					// the model's own Name change is raised last.
					parent.Invalidate();
					parent.RaiseCollectionChanged();
					RaisePropertyChanged("Name");
				}
			}
		}

		public System.IO.Stream Export()
		{
			// Exports the model stored under its current name as a stream from the library.
			return parent.LibraryAccess.BlueExportModel(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name, name);
		}

		internal IBlueTool Tool { get { return parent.Tool; } }

		public virtual double Threshold
		{
			// The threshold is stored as invariant-culture text, e.g. "0.75", so reading it does
			// not depend on the machine's decimal separator.
			get { return double.Parse(Tool.Parameters["models/" + name + "/threshold"], CultureInfo.InvariantCulture); }
			set
			{
				Tool.Parameters["models/" + name + "/threshold"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Threshold");
			}
		}

		[Obsolete("Use Occurrences to reference the number of occurrences of a model.")]
		public int Occurences
		{
			get { return Occurrences; }
			set { Occurrences = value; }
		}

		public int Occurrences
		{
			// Parsed and formatted without an explicit culture, unlike Threshold.
			get { return int.Parse(Tool.Parameters["models/" + name + "/occurrences"]); }
			set
			{
				Tool.Parameters["models/" + name + "/occurrences"] = value.ToString();
				RaisePropertyChanged("Occurrences");
				// AllOccurrences is derived from this value, so its change is raised as well.
				RaisePropertyChanged("AllOccurrences");
			}
		}

		[Obsolete("Use AllOccurrences to get or set whether all occurrences of a model should be found.")]
		public bool AllOccurences
		{
			get { return AllOccurrences; }
			set { AllOccurrences = value; }
		}

		public bool AllOccurrences
		{
			// Any negative count means that all occurrences are searched for.
			get { return Occurrences < 0; }
			set
			{
				// True stores -1. False stores 1, which replaces any earlier count, e.g. 5 becomes
				// 1.
				Occurrences = value ? -1 : 1;
				RaisePropertyChanged("AllOccurrences");
			}
		}

		public bool IsEnabled
		{
			// bool.Parse ignores case when reading, and the setter always writes lowercase "true"
			// or "false".
			get { return bool.Parse(Tool.Parameters["models/" + name + "/enabled"]); }
			set { Tool.Parameters["models/" + name + "/enabled"] = value ? "true" : "false"; RaisePropertyChanged("IsEnabled"); }
		}

		public string ViewFilter
		{
			get { return Tool.Parameters["models/" + name + "/view_filter"]; }
			set { Tool.Parameters["models/" + name + "/view_filter"] = value; RaisePropertyChanged("ViewFilter"); }
		}

		#region propertychanged

		protected void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}

	/// <summary>
	/// Holds only the model; each interval and clamp flag lives under models/{name}/search_space/
	/// in the tool's parameters.
	/// </summary>
	internal class ModelSearchSpace : INodeModelSearchSpace, INotifyPropertyChanged
	{
		Model model;

		internal ModelSearchSpace(Model model)
		{
			this.model = model;
		}

		string Path
		{
			// Rebuilt from model.Name on each access, so it follows a rename. The trailing slash
			// lets keys be appended directly, e.g. models/m1/search_space/angle.
			get { return string.Format("models/{0}/search_space/", model.Name); }
		}

		public Interval Angle
		{
			// Intervals are read and written with the invariant culture, so the stored text reads
			// the same on every machine.
			get { return Interval.Parse(model.Tool.Parameters[Path + "angle"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "angle"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Angle");
			}
		}

		public bool ClampAngle
		{
			// Clamp flags compare exactly with "true", so any other text, including "True", reads
			// as false, unlike IsEnabled.
			get { return model.Tool.Parameters[Path + "clamp_angle"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_angle"] = value ? "true" : "false";
				RaisePropertyChanged("ClampAngle");
			}
		}

		public Interval Scale
		{
			get { return Interval.Parse(model.Tool.Parameters[Path + "scale"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "scale"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Scale");
			}
		}

		public bool ClampScale
		{
			get { return model.Tool.Parameters[Path + "clamp_scale"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_scale"] = value ? "true" : "false";
				RaisePropertyChanged("ClampScale");
			}
		}

		public Interval AspectRatio
		{
			get { return Interval.Parse(model.Tool.Parameters[Path + "aspect_ratio"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "aspect_ratio"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("AspectRatio");
			}
		}

		public bool ClampAspectRatio
		{
			get { return model.Tool.Parameters[Path + "clamp_aspect_ratio"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_aspect_ratio"] = value ? "true" : "false";
				RaisePropertyChanged("ClampAspectRatio");
			}
		}

		public Interval Shear
		{
			get { return Interval.Parse(model.Tool.Parameters[Path + "shear"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "shear"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Shear");
			}
		}

		public bool ClampShear
		{
			get { return model.Tool.Parameters[Path + "clamp_shear"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_shear"] = value ? "true" : "false";
				RaisePropertyChanged("ClampShear");
			}
		}

		public Interval X
		{
			get { return Interval.Parse(model.Tool.Parameters[Path + "x"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "x"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("X");
			}
		}

		public bool ClampX
		{
			get { return model.Tool.Parameters[Path + "clamp_x"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_x"] = value ? "true" : "false";
				RaisePropertyChanged("ClampX");
			}
		}

		public Interval Y
		{
			get { return Interval.Parse(model.Tool.Parameters[Path + "y"], CultureInfo.InvariantCulture); }
			set
			{
				model.Tool.Parameters[Path + "y"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Y");
			}
		}

		public bool ClampY
		{
			get { return model.Tool.Parameters[Path + "clamp_y"] == "true"; }
			set
			{
				model.Tool.Parameters[Path + "clamp_y"] = value ? "true" : "false";
				RaisePropertyChanged("ClampY");
			}
		}

		#region propertychanged

		protected void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
