/*
 * Serves as the base for high-detail tool parameters. It keeps a local XML copy of the tool's
 * parameter tree and answers reads by walking that tree along a slash-separated path. Writes are
 * sent to the library under a path built from the workspace, stream and tool names. The
 * constructor fetches the tree and trims it to the tool's own element, so every path given to the
 * indexer is relative to that tool. Subclasses add typed properties on top of the indexer, and
 * most setters here store the text and raise a notification named after the property.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia;
using BeldeVia.Data;

namespace BeldeVia.Training
{
    internal class ToolParametersHighDetail : Parameters, IToolParametersHighDetail
    {
        /// <summary>
        /// The tool whose names build BasePath and whose status and database the subclasses act on;
        /// it is set once in the constructor.
        /// </summary>
        protected Tool tool;

        public override string this[string name]
        {
            get
            {
                // "update_available" is accepted as a short form of
                // "training_parameters/update_available".
                if (name == "update_available")
                {
                    name = "training_parameters/update_available";
                }

                XmlElement node = this.List.DocumentElement;
                // Every read also sets the tool's cached loaded status to true.
                tool.Status.IsLoaded = true;
                // Each segment selects the first child element whose name attribute matches it,
                // and the value sits in a child element named value. For
                // "training_parameters/count_epochs" the walk goes tool, then
                // name="training_parameters", then name="count_epochs", then value, and returns
                // that element's text. Once a step finds nothing, node stays null through the
                // remaining segments.
                foreach (var s in name.Split(new char[] { '/' }))
                {
                    node = node != null ? node.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == s) : null;
                }
                node = node != null ? node.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value") : null;

                // An unknown path, or one whose last element has no value child, throws
                // InvalidArgumentException naming the path.
                if (node == null)
                {
                    throw new InvalidArgumentException("Unknown parameter name: " + name);
                }
                return node.InnerText;
            }
            set
            {
                // BasePath ends in a slash. For workspace W, stream S and tool T, the name
                // "training_parameters/patience" is therefore sent as
                // "workspaces/W/streams/S/tools/T/training_parameters/patience". The change is
                // then signalled for that name and a "List" notification is raised.
                LibraryAccess.SetParameter(BasePath + name, value);
                this.SignalChanged(name);
                RaisePropertyChanged("List");
            }
        }

        protected override string BasePath
        {
            get
            {
                return String.Format(@"workspaces/{0}/streams/{1}/tools/{2}/",
                                     tool.Stream.Workspace.UniqueName,
                                     tool.Stream.Name,
                                     tool.Name);
            }
        }

        internal override void Invalidate()
        {
            // Besides the base invalidation, the owning workspace is flagged as modified.
            base.Invalidate();
            tool.Stream.Workspace.SignalModified();
        }

        internal ToolParametersHighDetail(Tool tool)
            : base(tool.LibraryAccess, new SingleValueCache<XmlDocument>(() => ToolParameters.LoadTree(tool, null), tool.LibraryAccess.UseCaching))
        {
            this.tool = tool;
            this.List = new XmlDocument();

            // The listing for the tool's path is loaded first. The document is then replaced by
            // the OuterXml of the matching tool element, found by name through the
            // parameters/group/workspace/stream/tool nesting, with the workspace name passed
            // through Extension.XPathLiteral. If no element matches, SelectSingleNode returns null
            // and the second load throws.
            this.List.LoadXml(tool.LibraryAccess.ListParameters(string.Format(@"workspaces/{0}/streams/{1}/tools/{2}", tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name), -1));
            this.List.LoadXml(List.SelectSingleNode(string.Format("/parameters/group[@name='workspaces']/workspace[@name={0}]/group[@name='streams']/stream[@name='{1}']/group[@name='tools']/tool[@name='{2}']", Extension.XPathLiteral(tool.Stream.Workspace.UniqueName), tool.Stream.Name, tool.Name)).OuterXml);
            // A "Parameters" change is re-raised with an empty property name, which by the
            // INotifyPropertyChanged convention tells bindings that every property may have
            // changed.
            PropertyChanged += (o, e) =>
                                   {
                                       if (e.PropertyName == "Parameters")
                                       {
                                           this.RaisePropertyChanged(string.Empty); //update instance controller panel
                                       }
                                   };
        }

        #region IToolParametersHighDetail members

        public String NetworkModel
        {
            get { return this["training_parameters/network_capacity"]; }
            // Stored under the network_capacity key. The tool is reset before the new model is
            // written, and this setter raises no notification of its own.
            set
            {
                tool.Reset();
                this["training_parameters/network_capacity"] = value;
            }
        }

        public ReadOnlyCollection<String> AvailableNetworkModels
        {
            get
            {
                // The comma-separated list is split without trimming, so "a, b" yields "a" and "
                // b", and an empty value yields one empty entry.
                string targetModels = this["training_parameters/available_network_models"];
                return Array.AsReadOnly(targetModels.Split(new char[] { ',' }));
            }
        }

        [ParameterType(1, "", "[1,100000]")]
        public Int32 CountEpochs
        {
            get
            {
                // Integer settings are written with the invariant culture. int.Parse throws on
                // non-numeric or out-of-range text.
                return int.Parse(this["training_parameters/count_epochs"]);
            }
            set
            {
                this["training_parameters/count_epochs"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("CountEpochs");
            }
        }

        [ParameterType(1, "", "[0,100000]")]
        public Int32 MinimumEpochs
        {
            get
            {
                return int.Parse(this["training_parameters/minimum_epochs"]);
            }
            set
            {
                this["training_parameters/minimum_epochs"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("MinimumEpochs");
            }
        }

        [ParameterType(1, "", "[0,100000]")]
        public Int32 Patience
        {
            get
            {
                return int.Parse(this["training_parameters/patience"]);
            }
            set
            {
                this["training_parameters/patience"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("Patience");
            }
        }

        [ParameterType(1, "%", "[1,50]")]
        public Int32 ValidationSetRatio
        {
            get
            {
                return int.Parse(this["training_parameters/validation_set_ratio"]);
            }
            set
            {
                this["training_parameters/validation_set_ratio"] = value.ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged("ValidationSetRatio");
            }
        }

        [ParameterType(1, "", "")]
        public IReadOnlyDictionary<string, double> ClassWeights
        {
            get
            {
                // Stored as JSON; this setter raises no property notification.
                return this["training_parameters/class_weights"].ToReadOnlyDictionaryStringDouble();
            }
            set
            {
                this["training_parameters/class_weights"] = value.ToJson();
            }
        }

        public Boolean Incremental
        {
            // As with every flag here, only the exact text "true" reads as set, and the setter
            // writes lowercase "true" or "false".
            get { return this["training_parameters/incremental"] == "true"; }
            set
            {
                this["training_parameters/incremental"] = value ? "true" : "false";
                RaisePropertyChanged("Incremental");
            }
        }

        public string PreTrainedModelName
        {
            get { return this["training_parameters/pretrained_model_name"]; }
            set
            {
                this["training_parameters/pretrained_model_name"] = value;
                RaisePropertyChanged("PreTrainedModelName");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseHFlip
        {
            get { return this["training_parameters/use_h_flip"] == "true"; }
            set
            {
                this["training_parameters/use_h_flip"] = value ? "true" : "false";
                RaisePropertyChanged("UseHFlip");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseVFlip
        {
            get { return this["training_parameters/use_v_flip"] == "true"; }
            set
            {
                this["training_parameters/use_v_flip"] = value ? "true" : "false";
                RaisePropertyChanged("UseVFlip");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseRotation90
        {
            get { return this["training_parameters/use_rotation_90"] == "true"; }
            set
            {
                this["training_parameters/use_rotation_90"] = value ? "true" : "false";
                RaisePropertyChanged("UseRotation90");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseRotation
        {
            get { return this["training_parameters/use_rotation"] == "true"; }
            set
            {
                this["training_parameters/use_rotation"] = value ? "true" : "false";
                RaisePropertyChanged("UseRotation");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseZoomIn
        {
            get { return this["training_parameters/use_zoom_in"] == "true"; }
            set
            {
                this["training_parameters/use_zoom_in"] = value ? "true" : "false";
                RaisePropertyChanged("UseZoomIn");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseColorwise
        {
            get { return this["training_parameters/use_colorwise"] == "true"; }
            set
            {
                this["training_parameters/use_colorwise"] = value ? "true" : "false";
                RaisePropertyChanged("UseColorwise");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseGradation
        {
            get { return this["training_parameters/use_gradation"] == "true"; }
            set
            {
                this["training_parameters/use_gradation"] = value ? "true" : "false";
                RaisePropertyChanged("UseGradation");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseDistortion
        {
            get { return this["training_parameters/use_distortion"] == "true"; }
            set
            {
                this["training_parameters/use_distortion"] = value ? "true" : "false";
                RaisePropertyChanged("UseDistortion");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseContrast
        {
            get { return this["training_parameters/use_contrast"] == "true"; }
            set
            {
                this["training_parameters/use_contrast"] = value ? "true" : "false";
                RaisePropertyChanged("UseContrast");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseLuminance
        {
            // This flag is stored under the use_brightness key.
            get { return this["training_parameters/use_brightness"] == "true"; }
            set
            {
                this["training_parameters/use_brightness"] = value ? "true" : "false";
                RaisePropertyChanged("UseLuminance");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseSharpen
        {
            get { return this["training_parameters/use_sharpen"] == "true"; }
            set
            {
                this["training_parameters/use_sharpen"] = value ? "true" : "false";
                RaisePropertyChanged("UseSharpen");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseBlur
        {
            get { return this["training_parameters/use_blur"] == "true"; }
            set
            {
                this["training_parameters/use_blur"] = value ? "true" : "false";
                RaisePropertyChanged("UseBlur");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean UseNoise
        {
            get { return this["training_parameters/use_noise"] == "true"; }
            set
            {
                this["training_parameters/use_noise"] = value ? "true" : "false";
                RaisePropertyChanged("UseNoise");
            }
        }

        [ParameterType(1, "", "[0,1]")]
        public Boolean ProcessWithTrt
        {
            // Kept under runtime_parameters rather than training_parameters.
            get { return this["runtime_parameters/process_with_trt"] == "true"; }
            set
            {
                this["runtime_parameters/process_with_trt"] = value ? "true" : "false";
                RaisePropertyChanged("ProcessWithTrt");
            }
        }

        /// <summary>
        /// These two are plain flags held in this object, not in the parameter tree. The red tool's
        /// network setters pass them to UpdateLabels.
        /// </summary>
        public Boolean UpdateAsync { get; set; }

        public Boolean UpdateCurrentView { get; set; }

        #endregion
    }
}
