using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using BeldeVia.Data;
using BeldeVia.Local;

namespace BeldeVia.Training
{
	/// <summary>
	/// Parameters of one tool. Reads resolve a relative path inside the XML parameter list, and
	/// writes go through the library under the tool's absolute path.
	/// </summary>
	internal class ToolParametersStandard : Parameters, IToolParametersStandard
	{
		/// <summary>
		/// the tool
		/// </summary>
		protected Tool tool;

		internal ToolParametersStandard(Tool tool)
			: base(tool.LibraryAccess, new SingleValueCache<XmlDocument>(() => ToolParameters.LoadTree(tool, null), tool.LibraryAccess.UseCaching))
		{
			this.tool = tool;
		}

		/// <summary>
		/// base path of these parameters
		/// </summary>
		protected override string BasePath
		{
			get
			{
				// Workspace "w", stream "s" and tool "t" give "workspaces/w/streams/s/tools/t/".
				// The trailing slash lets relative names such as "training_parameters/patch_size"
				// be appended directly.
				return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/";
			}
		}

		internal override void Invalidate()
		{
			// Base invalidation runs first, then the workspace is marked as unsaved.
			base.Invalidate();

			// notify the workspace that it is no longer saved
			tool.Stream.Workspace.SignalModified();
		}

		/// <summary>
		/// read/write parameter value
		/// </summary>
		/// <param name="name">parameter name (path)</param>
		/// <returns>value</returns>
		public override string this[string name]
		{
			get
			{
				// The short name "update_available" is an alias for its full training_parameters
				// path.
				if (name == "update_available")
					name = "training_parameters/update_available";

				var e = List.DocumentElement;
				// Any read marks the tool as loaded in its cached status.
				tool.Status.IsLoaded = true;

				// Each path segment selects the first child element whose name attribute matches.
				// A missing segment turns e into null and ends in the exception below. Every child
				// node on the path must be an XmlElement for the cast to succeed.
				foreach (var i in name.Split('/'))
					e = e?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e1 => e1.GetAttribute("name") == i);
				// The text itself sits in a child element named "value", not in the named element.
				e = e?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e1 => e1.LocalName == "value");
				if (e == null)
					throw new InvalidArgumentException("Unknown parameter name: " + name);

				return e?.InnerText;
			}

			set
			{
				// Writes use the absolute path (BasePath + name), while reads resolve only the
				// relative name inside List.
				LibraryAccess.SetParameter(BasePath + name, value);
				SignalChanged(name);

				// notify listeners that the parameter list has changed
				RaisePropertyChanged(nameof(List));
			}
		}

		/// <summary>
		/// Mode
		/// </summary>
		public string Mode
		{
			get
			{
				return this["training_parameters/training_mode"];
			}
			set
			{
				// Order matters: store, notify, save, then block until processing, including
				// implicit post-processing, has finished.
				this["training_parameters/training_mode"] = value;
				RaisePropertyChanged(nameof(Mode));
				RaisePropertyChanged(nameof(TensorRTMode));
				tool.Database.Update();
				// wait for (also implicit) postprocessing in order to avoid trouble with mode change
				tool.Wait(ToolTask.Processing);
			}
		}

		/// <summary>
		/// Training epochs
		/// </summary>
		[ParameterType(1d, "", "[1,100000]")]
		public int CountEpochs
		{
			get
			{
				// The count is stored as plain integer text, for example "50", within [1,100000].
				return int.Parse(this["training_parameters/count_epochs"]);
			}
			set
			{
				this["training_parameters/count_epochs"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged(nameof(CountEpochs));
			}
		}

		/// <summary>
		/// Check if learning has stopped.
		/// </summary>
		[ParameterType(1d, "", "[0,100]")]
		public int Patience
		{
			get
			{
				return int.Parse(this["training_parameters/patience"]);
			}
			set
			{
				this["training_parameters/patience"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged(nameof(Patience));
			}
		}

		/// <summary>
		/// validaion set ratio
		/// </summary>
		[ParameterType(1d, "%", "[1,50]")]
		public int ValidationSetRatio
		{
			get
			{
				// This is a whole percentage within [1,50], so "20" means 20 %.
				return int.Parse(this["training_parameters/validation_set_ratio"]);
			}
			set
			{
				this["training_parameters/validation_set_ratio"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged(nameof(ValidationSetRatio));
			}
		}

		/// <summary>
		/// Loss function weights, i.e. stronger penalties for missing class x
		/// </summary>
		[ParameterType(1d, "", "")]
		public IReadOnlyDictionary<string, double> ClassWeights
		{
			get
			{
				return Converter.ToReadOnlyDictionaryStringDouble(this["training_parameters/class_weights"]);
			}
			set
			{
				// Only the List change from the indexer is raised here, not a ClassWeights change.
				// The same holds for AcceleratedTraining.
				this["training_parameters/class_weights"] = Converter.ToJson(value);
			}
		}

		/// <summary>
		/// Algorithm to smartly select samples for training
		/// </summary>
		[ParameterType(1d, "", "")]
		public string SampleSelection
		{
			get
			{
				return this["training_parameters/sample_selection"];
			}
			set
			{
				this["training_parameters/sample_selection"] = value;
				RaisePropertyChanged(nameof(SampleSelection));
			}
		}

		/// <summary>
		/// Accelerate Training (Barrel shifter), avoids small gradient problems
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool AcceleratedTraining
		{
			get
			{
				return this["training_parameters/accelerated_training"] == "true";
			}
			set
			{
				this["training_parameters/accelerated_training"] = value ? "true" : "false";
			}
		}

		/// <summary>
		/// Use horizontal flip as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseHFlip
		{
			get
			{
				return this["training_parameters/use_h_flip"] == "true";
			}
			set
			{
				this["training_parameters/use_h_flip"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseHFlip));
			}
		}

		/// <summary>
		/// Use vertical flip as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseVFlip
		{
			get
			{
				return this["training_parameters/use_v_flip"] == "true";
			}
			set
			{
				this["training_parameters/use_v_flip"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseVFlip));
			}
		}

		/// <summary>
		/// Use rotation by 90 degree as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseRotation90
		{
			get
			{
				return this["training_parameters/use_rotation_90"] == "true";
			}
			set
			{
				this["training_parameters/use_rotation_90"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseRotation90));
			}
		}

		/// <summary>
		/// Use arbitrary rotation as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseRotation
		{
			get
			{
				return this["training_parameters/use_rotation"] == "true";
			}
			set
			{
				this["training_parameters/use_rotation"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseRotation));
			}
		}

		/// <summary>
		/// Use zoom in as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseZoomIn
		{
			get
			{
				return this["training_parameters/use_zoom_in"] == "true";
			}
			set
			{
				this["training_parameters/use_zoom_in"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseZoomIn));
			}
		}

		/// <summary>
		/// Use colorwise as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseColorwise
		{
			get
			{
				return this["training_parameters/use_colorwise"] == "true";
			}
			set
			{
				this["training_parameters/use_colorwise"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseColorwise));
			}
		}

		/// <summary>
		/// Use gradation as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseGradation
		{
			get
			{
				return this["training_parameters/use_gradation"] == "true";
			}
			set
			{
				this["training_parameters/use_gradation"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseGradation));
			}
		}

		/// <summary>
		/// Use distortion as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseDistortion
		{
			get
			{
				return this["training_parameters/use_distortion"] == "true";
			}
			set
			{
				this["training_parameters/use_distortion"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseDistortion));
			}
		}

		/// <summary>
		/// Use contrast as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseContrast
		{
			get
			{
				return this["training_parameters/use_contrast"] == "true";
			}
			set
			{
				this["training_parameters/use_contrast"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseContrast));
			}
		}

		/// <summary>
		/// Use luminance as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseLuminance
		{
			get
			{
				// This property maps to the key use_brightness, not a key named after luminance.
				return this["training_parameters/use_brightness"] == "true";
			}
			set
			{
				this["training_parameters/use_brightness"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseLuminance));
			}
		}

		/// <summary>
		/// Use sharpening as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseSharpen
		{
			get
			{
				return this["training_parameters/use_sharpen"] == "true";
			}
			set
			{
				this["training_parameters/use_sharpen"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseSharpen));
			}
		}

		/// <summary>
		/// Use blur as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseBlur
		{
			get
			{
				return this["training_parameters/use_blur"] == "true";
			}
			set
			{
				this["training_parameters/use_blur"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseBlur));
			}
		}

		/// <summary>
		/// Use noise as a training augmentation
		/// </summary>
		[ParameterType(1d, "", "[0,1]")]
		public bool UseNoise
		{
			get
			{
				return this["training_parameters/use_noise"] == "true";
			}
			set
			{
				this["training_parameters/use_noise"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(UseNoise));
			}
		}

		/// <summary>
		/// The members below answer IToolParametersHighDetail, which the Green and Red standard parameters also are.
		/// </summary>
		public string NetworkModel
		{
			get { return this["training_parameters/network_capacity"]; }
			// The tool is reset before the new model is written.
			set { tool.Reset(); this["training_parameters/network_capacity"] = value; }
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<string> AvailableNetworkModels => Array.AsReadOnly(this["training_parameters/available_network_models"].Split(','));

		[ParameterType(1d, "", "[0,100000]")]
		public int MinimumEpochs
		{
			get { return int.Parse(this["training_parameters/minimum_epochs"]); }
			set { this["training_parameters/minimum_epochs"] = value.ToString(CultureInfo.InvariantCulture); RaisePropertyChanged(nameof(MinimumEpochs)); }
		}

		public bool Incremental
		{
			get { return this["training_parameters/incremental"] == "true"; }
			set { this["training_parameters/incremental"] = value ? "true" : "false"; RaisePropertyChanged(nameof(Incremental)); }
		}

		public string PreTrainedModelName
		{
			get { return this["training_parameters/pretrained_model_name"]; }
			set { this["training_parameters/pretrained_model_name"] = value; RaisePropertyChanged(nameof(PreTrainedModelName)); }
		}

		[ParameterType(1d, "", "[0,1]")]
		public bool ProcessWithTrt
		{
			get { return this["runtime_parameters/process_with_trt"] == "true"; }
			set { this["runtime_parameters/process_with_trt"] = value ? "true" : "false"; RaisePropertyChanged(nameof(ProcessWithTrt)); }
		}

		public TensorRTMode TensorRTMode
		{
			// Parsing ignores case, and the setter stores the lowercase enum name.
			get { return (TensorRTMode)Enum.Parse(typeof(TensorRTMode), this["runtime_parameters/trt_mode"], true); }
			set { this["runtime_parameters/trt_mode"] = value.ToString().ToLower(); }
		}

		/// <summary>
		/// These three flags live only in memory and are never written to the parameter list.
		/// </summary>
		public bool UpdateAsync { get; set; } = true;

		public bool UpdateCurrentView { get; set; } = false;

		public bool ResumeTrain { get; set; } = false;
	}
}
