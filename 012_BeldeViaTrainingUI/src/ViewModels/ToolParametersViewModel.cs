/*
 * Base view model that exposes a tool's IToolParameters to the UI and keeps user input within
 * bounds before it reaches the parameters. When a training mode is active, network model names are
 * stored as "mode/model". NetworkModel, AvailableNetworkModels, AvailableTrainingModes and
 * SetTrainingMode split and rebuild that form so the UI shows modes and models separately. Changes
 * that affect the trained state pass through CheckToolStatusBeforeRaiseProperty or a confirmation
 * dialog first. The Update command is built lazily and refreshes the network bindings after the
 * tool updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BeldeVia.UI;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolParametersViewModel : ToolParametersViewModelBase
    {
        private readonly Lazy<IRelayCommand> _update;

        protected ToolParametersViewModel(ITool tool) : base(tool)
        {
            // Built on first read of Update and enabled only while an update is available and the
            // tool is not busy. Only a Cancel answer aborts. After Tool.Update, the model,
            // training mode and CanChangeMode bindings are announced so bound controls re-read
            // them.
            _update = new Lazy<IRelayCommand>(() => new RelayCommand(() => {
                if (View.ShowMessageBox(Resources.ToolCommands_UpdateConfirm,
                                        Resources.ToolCommands_UpdateParameters, 
                                        MessageBoxButton.OKCancel, 
                                        MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    return;
                }
                
                Tool.Update();
                RaisePropertyChanged("NetworkModel");
                RaisePropertyChanged("AvailableNetworkModels");
                RaisePropertyChanged("AvailableTrainingModes");
                RaisePropertyChanged("CanChangeMode");
            },
            () => Tool.UpdateAvailable && !Tool.Status.IsBusy));
        }

        #region InternalProperties

        /// <summary>
        /// Gets the available border types.
        /// </summary>
        public IEnumerable<BorderType> AvailableBorderTypes
        {
            get
            {
                // A set of Black, Replicate and the current BorderType, so a current value outside
                // those two is still listed and a duplicate collapses. With Black current, there
                // are two entries.
                return new HashSet<BorderType>{ BorderType.Black, BorderType.Replicate, Parameters.BorderType };
            }
        }

        /// <summary>
        /// Gets the specific tool parameters
        /// </summary>
        public IToolParameters Parameters
        {
            // Null when the tool's parameters do not implement IToolParameters.
            get { return Tool.ParametersBase as IToolParameters; }
        }

        public int ColorChannels
        {
            get
            {
                return Parameters.ColorChannels;
            }

            set
            {
                // A failed status check leaves the value unchanged. PC deployment accepts 1 to 4
                // channels, and any other target goes through ClampCIE with the allowed set 1 and
                // 3.
                if (!CheckToolStatusBeforeRaiseProperty(nameof(ColorChannels))) return;

                bool rgb = Tool.Stream.Workspace.Parameters.DeploymentTarget == DeploymentTarget.PC;
                Parameters.ColorChannels = rgb ? Clamp(value, 1, 4) : ClampCIE(value, new List<int> { 1, 3 });
            }
        }

        public string ChannelFormat
        {
            get
            {
                return Parameters.ChannelFormat;
            }

            set
            {
                // An unchanged value returns before the status check, so re-selecting the current
                // format triggers nothing.
                if (Parameters.ChannelFormat == value) return;
                if (CheckToolStatusBeforeRaiseProperty(nameof(ChannelFormat)))
                {
                    Parameters.ChannelFormat = value;
                }
            }
        }

        public int CountEpochs
        {
            get
            {
                return Parameters.CountEpochs;
            }

            set
            {
                // Clamped to 1..1000.
                Parameters.CountEpochs = Clamp(value, 1, 1000);
            }
        }

        /// <summary>
        /// Scale, AspectRatio, Shear, Luminance and Contrast all share the 0.0..3.0 clamp.
        /// </summary>
        public double Scale
        {
            get
            {
                return Parameters.Scale;
            }

            set
            {
                Parameters.Scale = Clamp(value, 0.0, 3.0);
            }
        }

        public double AspectRatio
        {
            get
            {
                return Parameters.AspectRatio;
            }

            set
            {
                Parameters.AspectRatio = Clamp(value, 0.0, 3.0);
            }
        }

        public double Shear
        {
            get
            {
                return Parameters.Shear;
            }

            set
            {
                Parameters.Shear = Clamp(value, 0.0, 3.0);
            }
        }

        public double Luminance
        {
            get
            {
                return Parameters.Luminance;
            }

            set
            {
                Parameters.Luminance = Clamp(value, 0.0, 3.0);
            }
        }

        public double Contrast
        {
            get
            {
                return Parameters.Contrast;
            }

            set
            {
                Parameters.Contrast = Clamp(value, 0.0, 3.0);
            }
        }

        public bool GenerateLowPrecisionModel
        {
            get
            {
                return Parameters.GenerateLowPrecisionModel;
            }

            set
            {
                // The flag is stored before the prompt, so Cancel keeps it set without converting.
                // The prompt appears only when switching on with a ready tool whose model is not
                // yet low precision, and OK marks the current model as low precision.
                Parameters.GenerateLowPrecisionModel = value;

                if (!GenerateLowPrecisionModel || !Tool.Status.IsReady || Parameters.LowPrecision)
                {
                    return;
                }

                MessageBoxResult confirm = View.ShowMessageBox(Resources.ToolCommands_ConvertCurrentModelToLowPrecisionConfirm,
                                                                Resources.ToolCommands_ConvertCurrentModelToLowPrecision, 
                                                                MessageBoxButton.OKCancel, 
                                                                MessageBoxImage.Question);
                if (confirm == MessageBoxResult.OK)
                {
                    Parameters.LowPrecision = true;
                }
            }
        }

        public string NetworkModel
        {
            get
            {
                // With a training mode, the stored value is "mode/model" and the text after the
                // first slash is returned, so "supervised/small" gives "small". With mode "", the
                // stored value is returned whole.
                return TrainingMode == "" ? Parameters.NetworkModel : Parameters.NetworkModel.Substring(Parameters.NetworkModel.IndexOf('/') + 1);
            }

            set
            {
                if (CheckToolStatusBeforeRaiseProperty("NetworkModel"))
                {
                    // Rebuilds the stored form by prefixing the current training mode, reversing
                    // what the getter strips.
                    Parameters.NetworkModel = (TrainingMode == "" ? value : (TrainingMode + "/" + value));
                }
            }
        }

        public int NetworkModelIndex
        {
            get
            {
                string networkModelValue = NetworkModel;
                var networkModels = AvailableNetworkModels;

                // Counts the entries before the first match to find the current model's position
                // in AvailableNetworkModels, or returns 0 when the model is not listed.
                return networkModels.Values.Contains(networkModelValue) 
                    ? networkModels.TakeWhile(v => v.Value != networkModelValue).Count() 
                    : 0;
            }

            set
            {
                // -1 is ignored, and other indexes outside the list fall back to the first entry:
                // with three models, 5 selects index 0. The assignment goes through NetworkModel
                // and its status check.
                if (value == -1) return;

                var networkModels = AvailableNetworkModels;
                NetworkModel = networkModels.ElementAt(networkModels.Count > value && value >= 0 ? value : 0).Value;
            }
        }

        public IDictionary<string, string> AvailableNetworkModels
        {
            get
            {
                // Keeps the names belonging to the current mode (unprefixed ones when the mode is
                // ""), strips the prefix, removes duplicates and keys each by its translated
                // label. With mode supervised, [supervised/small, supervised/large,
                // unsupervised/small] becomes {Small label: small, Large label: large}.
                // ToDictionary throws if two names map to one label.
                return Parameters.AvailableNetworkModels
                    .Where(key => (TrainingMode == "") ? !key.Contains('/') : key.StartsWith(TrainingMode + "/"))
                    .Select(key => TrainingMode == "" ? key : key.Substring(key.IndexOf('/') + 1))
                    .Distinct()
                    .ToDictionary(key => NetworkModelTranslator.ContainsKey(key) ? NetworkModelTranslator[key] : key);
            }
        }

        /// <summary>
        /// Names missing from this map are used as their own label.
        /// </summary>
        protected static Dictionary<string, string> NetworkModelTranslator = new Dictionary<string, string>
        {
            { "small", Resources.NetworkModelSmall },
            { "medium", Resources.NetworkModelMedium },
            { "large", Resources.NetworkModelLarge }
        };
        #endregion

        #region TrainingMode

        /// <summary>
        /// Sets the training mode.
        /// </summary>
        /// <param name="value">training mode</param>
        protected void SetTrainingMode(string value)
        {
            // Tries to keep the current model under the new mode; NetworkModel here still strips
            // using the old mode. Switching from supervised/small to unsupervised tries
            // unsupervised/small and, if it is missing, takes the first unsupervised/ entry. First
            // throws if the mode has no entry at all.
            string network = string.IsNullOrEmpty(value) ? NetworkModel : value + "/" + NetworkModel;
            if (Parameters.AvailableNetworkModels.Contains(network))
            {
                Parameters.NetworkModel = network;
            }
            else
            {
                Parameters.NetworkModel = Parameters.AvailableNetworkModels
                    .First(key => (string.IsNullOrEmpty(value)) ? !key.Contains('/') : key.StartsWith(value + "/"));
            }

            // All three names depend on the stored network model, so each is announced.
            RaisePropertyChanged("NetworkModel");
            RaisePropertyChanged("AvailableNetworkModels");
            RaisePropertyChanged("NetworkModelIndex");
        }

        /// <summary>
        /// Gets or sets the training mode.
        /// </summary>
        /// <value>
        /// The training mode.
        /// </value>
        public virtual string TrainingMode
        {
            get
            {
                return Parameters.TrainingMode;
            }

            set
            {
                if (!CheckToolStatusBeforeRaiseProperty(nameof(TrainingMode)))
                {
                    return;
                }

                SetTrainingMode(value);
            }
        }

        public bool CanChangeMode
        {
            // True when more than one distinct prefix exists, counting "" for unprefixed names.
            get { return AvailableTrainingModes.Count > 1; }
        }

        /// <summary>
        /// Gets the mapping model name to description.
        /// Should always specify the values explicitly, the serialized values are matter for serialization
        /// </summary>
        protected virtual IDictionary<string, string> TrainingModesTranslator { get; }

        public virtual IDictionary<string, string> AvailableTrainingModes
        {
            get
            {
                // Collects the prefix before the first slash, or "" for unprefixed names, and keys
                // each distinct one by its label from TrainingModesTranslator, which derived
                // classes provide.
                return Parameters.AvailableNetworkModels
                    .Select(key => key.Contains('/') ? key.Substring(0, key.IndexOf('/')) : string.Empty)
                    .Distinct()
                    .ToDictionary(key => TrainingModesTranslator.ContainsKey(key) ? TrainingModesTranslator[key] : key);
            }
        }
        #endregion

        #region Incremental

        public bool Incremental
        {
            get
            {
                return Parameters.Incremental;
            }

            set
            {
                // Confirmation applies only to Blue and GreenLegacy tools, and other types store
                // the value directly. For those two types, Cancel on either prompt returns before
                // storing.
                if (Tool.Type == BeldeVia.ToolType.Blue || Tool.Type == BeldeVia.ToolType.GreenLegacy)
                {
                    if (value && Tool.Status.IsReady)
                    {
                        MessageBoxResult confirm = View.ShowMessageBox(Resources.ToolParameters_IncrementalOn, "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                        if (confirm == MessageBoxResult.OK)
                        {
                            Tool.Reset();
                        }
                        else
                        {
                            return;
                        }
                    }

                    if (!value && !string.IsNullOrEmpty(PreTrainedModelName))
                    {
                        MessageBoxResult confirm = View.ShowMessageBox(Resources.ToolParameters_IncrementalOff, "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                        if (confirm == MessageBoxResult.OK)
                        {
                            Tool.UnsetIncrementalTrain();
                            PreTrainedModelName = "";
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                Parameters.Incremental = value;
            }
        }

        public string PreTrainedModelName
        {
            get
            {
                return Parameters.PreTrainedModelName;
            }

            set
            {
                Parameters.PreTrainedModelName = value;
            }
        }

        #endregion

        public double SamplingDensity
        {
            get
            {
                return Parameters.SamplingDensity;
            }

            set
            {
                // Clamped to 0.2..10.0.
                Parameters.SamplingDensity = Clamp(value, 0.2, 10.0);
            }
        }

        /// <summary>
        /// Gets the update command.
        /// </summary>
        public override IRelayCommand Update
        {
            get
            {
                // The lazy command is created on first read and reused afterwards.
                return _update.Value;
            }
        }
        
        public MaskingMode MaskingMode
        {
            get { return Parameters.MaskingMode; }
            set
            {
                // A failed status check returns without storing the value.
                if (!CheckToolStatusBeforeRaiseProperty(nameof(MaskingMode))) return;
                Parameters.MaskingMode = value;
            }
        }
    }
}
