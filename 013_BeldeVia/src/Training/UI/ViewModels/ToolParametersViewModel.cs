/*
 * Base view model that binds a training tool's parameters to a parameters view. It forwards the
 * parameters' own change notifications under the same property names and refreshes the trained-set
 * count when the database changes. It also re-evaluates its two commands when a busy-status
 * message for this tool arrives, and Cleanup detaches the parameter and database handlers. Setters
 * clamp values to fixed ranges or allowed sets before storing them. Network model names combine an
 * optional training mode prefix with a model name, as in "mode/model", and the mode and model
 * properties split and join that string; derived classes supply display names for the modes.
 */
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ToolParametersViewModel : ViewModelBase, IToolParametersViewModel
    {
        /// <summary>
        /// Shared display names for model names once the mode prefix is removed; names not listed
        /// are shown as they are.
        /// </summary>
        protected static Dictionary<string, string> NetworkModelTranslator = new Dictionary<string, string>
        {
            {"small", Properties.Resources.NetworkModelSmall },
            {"medium", Properties.Resources.NetworkModelMedium },
            {"large", Properties.Resources.NetworkModelLarge },
        };

        protected ToolParametersViewModel(ITool tool)
            : base(false)
        {
            Tool = tool;

            // Forwarding these events is what refreshes most properties below, whose setters raise
            // nothing themselves.
            Tool.Parameters.PropertyChanged += ParameterChangedHandler;
            Tool.Database.ChangedAsync += DatabaseChangedHandler;

            // View must be set before this command runs, since the confirmation goes through it.
            this.Update = new RelayCommand(() =>
            {
                if (View.ShowMessageBox(Training.UI.Properties.Resources.ToolCommands_UpdateConfirm,
                    Training.UI.Properties.Resources.ToolCommands_UpdateParameters,
                    System.Windows.MessageBoxButton.OKCancel,
                    System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Cancel)
                {
                    return;
                }

                // After the update the derived model and mode lists are recomputed, so their names
                // are raised explicitly; the parameters' own events would not cover them.
                Tool.Parameters.Update();
                RaisePropertyChanged(nameof(NetworkModel));
                RaisePropertyChanged(nameof(AvailableNetworkModels));
                RaisePropertyChanged(nameof(AvailableTrainingModes));
                RaisePropertyChanged(nameof(CanChangeMode));
            },
            () =>
            {
                // Enabled only when the parameters report an available update and the tool is not
                // busy.
                return Parameters.UpdateAvailable && !Tool.Status.IsBusy;
            });

            this.SelectTrainSet = new RelayCommand(() =>
            {
                SelectTrainingSetViewModel.CreateDialog(Tool.Database).ShowDialog();
            },
            () =>
            {
                return !Tool.Status.IsBusy;
            });

            // Using the tool as token limits this to busy messages sent for this tool, so both
            // commands re-query their enabled state.
            Messenger.Default.Register<ToolBusyStatusChangedMessage>(this, Tool, m =>
            {
                this.Update.RaiseCanExecuteChanged();
                this.SelectTrainSet.RaiseCanExecuteChanged();
            });
        }

        #region Cleanup
        public override void Cleanup()
        {
            base.Cleanup();
            // Detaches from the tool's events; otherwise the tool keeps referencing and notifying
            // this view model.
            Tool.Parameters.PropertyChanged -= ParameterChangedHandler;
            Tool.Database.ChangedAsync -= DatabaseChangedHandler;
        }

        public IToolParametersView View { get; set; }
        #endregion

        private void ParameterChangedHandler(object o, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are passed through unchanged, which refreshes only view-model
            // properties named like the parameter properties.
            RaisePropertyChanged(e.PropertyName);
        }

        private void DatabaseChangedHandler(ICollection<ViewKey> vks)
        {
            // The changed keys are ignored; any change re-reads the trained count.
            RaisePropertyChanged(nameof(TrainingSetCount));
        }

        public ITool Tool { get; }

        #region License internal data

        /// <summary>
        /// True only for a demo license.
        /// </summary>
        public bool IsInternal => Tool.Stream.Workspace.Control.License.Type == LicenseType.Demo;

        public bool IsPreviewChannel => Tool.Stream.Workspace.Control.License.PreviewChannel;

        #endregion

        public IToolParameters Parameters => Tool.Parameters;

        /// <summary>
        /// Returns the nearest bound when value falls outside min..max, e.g. Clamp(5, 1, 3) is 3
        /// and Clamp(0, 1, 3) is 1.
        /// </summary>
        protected static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(max) > 0)
            {
                return max;
            }
            if (value.CompareTo(min) < 0)
            {
                return min;
            }
            return value;
        }

        /// <summary>
        /// Returns value if it is in the list, the list maximum if value is at or above it, and the
        /// minimum otherwise, so a gap value snaps down: with {1, 3}, 2 gives 1, 4 gives 3 and 0
        /// gives 1. The list must not be empty.
        /// </summary>
        protected static T ClampCIE<T>(T value, List<T> list) where T : IComparable<T>
        {
            if (list.Contains(value))
            {
                return value;
            }
            if (value.CompareTo(list.Max()) >= 0)
            {
                return list.Max();
            }
            return list.Min();
        }

        #region General UI viewmodel parameters

        /// <summary>
        /// Includes the current border type so the selection is always listed; the set holds it
        /// only once if it is already Zero or Repeat.
        /// </summary>
        public IEnumerable<BorderType> AvailableBorderTypes =>
            new HashSet<BorderType> { BorderType.Zero, BorderType.Repeat, Tool.Parameters.BorderType };

#pragma warning disable RE0009 // Member name is too similar
        public int ColorChannels
        {
            get => Parameters.ColorChannels;
            set
            {
                // Classic targets take 1..4 channels; other targets allow only the listed counts,
                // with 2 permitted just for red tools in matching mode.
                if (Tool.Stream.Workspace.Parameters.DeploymentTarget == DeploymentTarget.Classic)
                {
                    Parameters.ColorChannels = Clamp(value, 1, 4);
                }
                else
                {
                    if ((Tool is IRedTool) && (Tool as IRedTool).Parameters.Mode == RedMode.Matching)
                    {
                        Parameters.ColorChannels = ClampCIE(value, new List<int> { 1, 2, 3 });
                    }
                    else
                    {
                        Parameters.ColorChannels = ClampCIE(value, new List<int> { 1, 3 });
                    }
                }
            }
        }
        public int CountEpochs
        {
            get => Parameters.CountEpochs;
            set => Parameters.CountEpochs = Clamp(value, 1, 1000);
        }
        public double Scale { get => Parameters.Scale; set => Parameters.Scale = Clamp(value, 0, 3); }
        public double AspectRatio { get => Parameters.AspectRatio; set => Parameters.AspectRatio = Clamp(value, 0, 3); }
        public double Shear { get => Parameters.Shear; set => Parameters.Shear = Clamp(value, 0, 3); }
        public double Luminance { get => Parameters.Luminance; set => Parameters.Luminance = Clamp(value, 0, 3); }
        public double Contrast { get => Parameters.Contrast; set => Parameters.Contrast = Clamp(value, 0, 3); }

        public bool GenerateLowPrecisionModel
        {
            get => Parameters.GenerateLowPrecisionModel;
            set
            {
                Parameters.GenerateLowPrecisionModel = value;
                // Reads back the stored flag, then offers to convert the ready model now if it is
                // not yet low precision; choosing OK sets LowPrecision.
                if (GenerateLowPrecisionModel && Tool.Status.IsReady && Tool.Parameters.LowPrecision == false)
                {
                    if (View.ShowMessageBox(Training.UI.Properties.Resources.ToolCommands_ConvertCurrentModelToLowPrecisionConfirm,
                        Training.UI.Properties.Resources.ToolCommands_ConvertCurrentModelToLowPrecision,
                        System.Windows.MessageBoxButton.OKCancel,
                        System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
                    {
                        Parameters.LowPrecision = true;
                    }
                }
            }
        }
        public string NetworkModel
        {
            // Strips the mode prefix, e.g. "supervised/small" with mode "supervised" gives
            // "small"; with an empty mode the full name is used, and the setter joins the parts
            // back the same way.
            get => TrainingMode == "" ? Parameters.NetworkModel : Parameters.NetworkModel.Substring(Parameters.NetworkModel.IndexOf('/') + 1);
            set => Parameters.NetworkModel = TrainingMode == "" ? value : TrainingMode + "/" + value;
        }

        /// <summary>
        /// Keeps only keys of the current mode (slash-free keys for the empty mode), strips the
        /// prefix, removes duplicates and keys each name by its display text. For keys {"a/small",
        /// "a/large", "b/small"} and mode "a", the result maps the small and large display names to
        /// "small" and "large".
        /// </summary>
        public IDictionary<string, string> AvailableNetworkModels =>
            Parameters.AvailableNetworkModels.Where(key => TrainingMode == ""
                ? !key.Contains('/')
                : key.StartsWith(TrainingMode + "/")).Select(key => TrainingMode == ""
                    ? key
                    : key.Substring(key.IndexOf('/') + 1)).Distinct().ToDictionary(key => NetworkModelTranslator.TryGetValue(key, out string result) ? result : key);


        // There is no guaranteed that the two sets of network models are equal, there may be conflicts!
        public virtual string TrainingMode
        {
            get => Parameters.TrainingMode;
            set
            {
                // NetworkModel is read here under the old mode, before anything is stored, so it
                // still yields the bare model name to carry across.
                string currentNetworkModel = value == "" ? NetworkModel : (value + "/" + NetworkModel); // one of e.g. regular/small or small
                if (Parameters.AvailableNetworkModels.Contains(currentNetworkModel))
                {
                    Parameters.NetworkModel = currentNetworkModel;
                }
                else
                {
                    // Falls back to the first model of the new mode, e.g. switching "a/large" to
                    // mode "b" when only "b/small" exists selects "b/small"; First throws if the
                    // mode has no models.
                    Parameters.NetworkModel = Parameters.AvailableNetworkModels.First(key => value == ""
                        ? !key.Contains('/')
                        : key.StartsWith(value + "/"));
                }

                // NetworkModel and the models available for the mode are raised here, because the
                // mode itself is stored through NetworkModel.
                RaisePropertyChanged(nameof(NetworkModel));
                RaisePropertyChanged(nameof(AvailableNetworkModels));
            }
        }

        // triggers behavior change in code behind
        public bool CanChangeMode => AvailableTrainingModes.Count > 1;

        protected virtual IDictionary<string, string> TrainingModesTranslator { get; }
        /// <summary>
        /// Each key is reduced to its prefix, or to the empty string when it has no slash; display
        /// names from TrainingModesTranslator then map to those keys, falling back to the key
        /// itself.
        /// </summary>
        public virtual IDictionary<string, string> AvailableTrainingModes =>
            Parameters.AvailableNetworkModels.Select(key => key.Contains('/') ? key.Substring(0, key.IndexOf('/')) : string.Empty).Distinct().ToDictionary(key =>
            TrainingModesTranslator.TryGetValue(key, out string result) ? result : key);

        public bool Incremental
        {
            // Stored as text; any value other than "true" reads as false.
            get => Parameters["training/incremental"] == "true";
            set
            {
                Parameters["training/incremental"] = value ? "true" : "false";
                RaisePropertyChanged(nameof(Incremental));
            }
        }
        public IRelayCommand Update { get; protected set; }
        public IRelayCommand SelectTrainSet { get; protected set; }

        #endregion

        /// <summary>
        /// Kept within 0.2..10.
        /// </summary>
        public double SamplingDensity { get => Parameters.SamplingDensity; set => Parameters.SamplingDensity = Clamp(value, 0.2, 10); }
        /// <summary>
        /// Parses the trained count attribute of the database summary XML; DatabaseChangedHandler
        /// keeps this value current.
        /// </summary>
        public int TrainingSetCount =>
            int.Parse(Tool.Database.Summary("")
                .SelectSingleNode("/database_summary/counts/@trained").Value);
#pragma warning restore RE0009 // Member name is too similar
    }
}
