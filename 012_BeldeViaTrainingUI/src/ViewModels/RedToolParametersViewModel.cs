/*
 * Binds the red tool's parameters, training mode and tool mode to the training UI. It snapshots
 * every property of Parameters marked with ParameterType, apart from names containing
 * LowPrecision, into a cache, reports Dirty when live values differ from it, and writes cached
 * values back on refresh. The constructor subscribes to the workspace parameters' PropertyChanged
 * event and Cleanup removes that handler, so Cleanup must run for each instance to release it.
 * Changing to a high-detail tool mode clears the database views and switches the tool type inside
 * one deferred change scope.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using static BeldeVia.Training.UI.ToolParameters;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.Training.UI.Annotations;
using WindowService = BeldeVia.UI.WindowService;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedToolParametersViewModel : ToolParametersViewModel
    {
        /// <summary>
        /// Three selectable modes, one per red tool type, each paired with a localized label.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; } =
	        new ObservableCollection<ToolTypeNameValueModel>()
        {
	        new ToolTypeNameValueModel(BeldeVia.ToolType.RedLegacy, Resources.ToolParameterGreenRedMode_Focused),
	        new ToolTypeNameValueModel(BeldeVia.ToolType.RedStandard, Resources.ToolParameterGreenRedMode_High_Detail),
	        new ToolTypeNameValueModel(BeldeVia.ToolType.RedHighDetailQuick, Resources.ToolParameterGreenRedMode_Quick_High_Detail)
        };

        public RedToolParametersViewModel(IRedTool tool) : base(tool)
        {
            // The initial mode is set through the backing field, so none of the setter's license
            // check, view clearing or tool type switch runs during construction.
            _SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.RedLegacy);
            // This handler stays attached for the lifetime of the view model; Cleanup detaches it.
            Tool.Stream.Workspace.Parameters.PropertyChanged += WorkspaceParameterChangedHandler;
        }

        /// <summary>
        /// No snapshot or no parameters gives Synced; otherwise the first reflected property whose
        /// live value differs from the cache returns Dirty.
        /// </summary>
        public override RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
                return RefreshStatus.Synced;

            var properties = Parameters.GetType().GetProperties().ToList();
            foreach (var parameter in properties)
            {
                // Contains is a substring test, so every property whose name includes LowPrecision
                // is skipped, not only one with that exact name.
                if (parameter.Name.Contains("LowPrecision")) continue;

                var att = parameter.GetCustomAttribute(typeof(ParameterType));
                if (att != null)
                {
                    paramCaches.TryGetValue(parameter.Name, out var value);
                    if (parameter.Name == "Rotation")
                    {
                        //Compare Rotation if there is any different setting
                        var viewParam = value as List<Interval>;
                        var paramField = (parameter.GetValue(Parameters) as List<Interval>);
                        // Matching first intervals move on to the next property; any difference in
                        // the first interval makes the tool Dirty.
                        if (viewParam[0].IsSame(paramField[0]))
                            continue;
                        return RefreshStatus.Dirty;
                    }

                    if (parameter.GetValue(Parameters).ToString() != value.ToString())
                    {
                        return RefreshStatus.Dirty;
                    }
                }
            }

            return RefreshStatus.Synced;
        }

        /// <summary>
        /// This function will be called async when change in the database happened.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
        }

        /// <summary>
        /// No overlap entries are added here; only the reflected properties are stored, keyed by
        /// name, and Add throws on an existing key, so the dictionary is expected to start empty.
        /// </summary>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache)
        {
            if (Parameters == null)
                return;

            var properties = Parameters.GetType().GetProperties().ToList();
            properties.ForEach(element =>
            {
                if (element.Name.Contains("LowPrecision")) return;
                
                var att = element.GetCustomAttribute(typeof(ParameterType));
                if (att == null)
                    return;
                paramCache.Add(element.Name, element.GetValue(Parameters));
            });
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Mirrors the constructor's subscription; otherwise the workspace would keep this
            // instance reachable through the handler.
            Tool.Stream.Workspace.Parameters.PropertyChanged -= WorkspaceParameterChangedHandler;
        }

        private void WorkspaceParameterChangedHandler(object o, PropertyChangedEventArgs e)
        {
            // Only a DeploymentTarget change refreshes the capacity list binding; other workspace
            // property changes are ignored.
            if (e.PropertyName == "DeploymentTarget")
                RaisePropertyChanged(nameof(AvailableNetworkCapacities));
        }

        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            // A busy tool is not restored: a message box is shown and the cache is left unused.
            if (tool.Status.IsBusy)
            {
                MessageBox.Show(Resources.ToolParameter_RestoreParametersProcessPopup, Resources.ToolParameter_RestoreParameters, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (paramCaches.Count == 0)
                return;

            // Each cached value is written back where it differs, with the same skip and
            // comparison rules as OnToolModified.
            var properties = Parameters.GetType().GetProperties().ToList();
            properties.ForEach(element =>
            {
                if (element.Name.Contains("LowPrecision")) return;

                var att = element.GetCustomAttribute(typeof(ParameterType));
                if (att == null)
                    return;
                paramCaches.TryGetValue(element.Name, out var value);
                if (element.Name == "Rotation")
                {
                    //Compare Rotation if there is any different setting
                    var viewParam = value as List<Interval>;
                    var paramField = (element.GetValue(Parameters) as List<Interval>);
                    // When first intervals differ, the whole cached Rotation list is assigned.
                    if (!viewParam[0].IsSame(paramField[0]))
                        element.SetValue(Parameters, viewParam);
                }
                else if (element.GetValue(Parameters).ToString() != value.ToString())
                {
                    element.SetValue(Parameters, value);
                }
            });
        }

        #region Properties

        public new IRedTool Tool => base.Tool as IRedTool;

        public IRedToolParameters Parameters => (IRedToolParameters)Tool.Parameters;


        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get => base.SelectedToolParameterMode;
            set
            {
                // With a focused-only license only RedLegacy may be chosen; any other mode shows a
                // message and leaves the selection as it is.
                if (IsRedGreenFocusedOnly && value.Value != BeldeVia.ToolType.RedLegacy)
                {
                    var r = WindowService.ShowMessageBox("Not supported tool with this license", "",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // Choosing the current mode again does nothing.
                if (value == SelectedToolParameterMode)
                    return;

                // Only the two high-detail modes are applied; any other value reaches no
                // assignment and the selection stays unchanged.
                if (value?.Value == BeldeVia.ToolType.RedStandard || value?.Value == BeldeVia.ToolType.RedHighDetailQuick)
                {
                    if (!CheckToolStatusBeforeRaiseProperty("SelectedToolParameterMode"))
                        return;

                    // Views are cleared, the mode and library tool type are switched, and auto
                    // threshold is enabled within one DeferChangedSignal scope, which ends when
                    // the using block disposes it.
                    using (Tool.Database.DeferChangedSignal())
                    {
                        Tool.Database.ClearViews();
                        base.SelectedToolParameterMode = value;
                        ToolType = value?.Value.ToLibraryName();
                        ((IRedHighDetailParameters)Tool.ParametersBase)
                            .AutoThresholdOn = true; //Turn on auto threshold when switch to high detail
                    }
                }
            }
        }

        public override string TrainingMode
        {
            // The mode is the part of NetworkModel before its first slash, e.g. supervised/x gives
            // supervised; the model name must contain a slash, and a null Parameters or
            // NetworkModel gives null.
            get => Parameters?.NetworkModel?.Substring(0, Parameters.NetworkModel.IndexOf('/'));
            set
            {
                if (!CheckToolStatusBeforeRaiseProperty("TrainingMode"))
                    return;

                // When the mode may change it is applied and a ToolParametersChangeMessage is
                // broadcast through the default messenger; otherwise an error message box is shown
                // and nothing changes.
                if (CanChangeMode)
                {
                    SetTrainingMode(value);
                    Messenger.Default.Send(new ToolParametersChangeMessage(true));
                }
                else
                {
	                WindowService.ShowMessageBox(Resources.ToolParameter_NetworkModelNeedUpdate,
		                Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Maps stored training mode keys to localized labels; a new dictionary is built on each
        /// access.
        /// </summary>
        protected new static Dictionary<string, string> _TrainingModesTranslator => new Dictionary<string, string>
        {
            {"unsupervised", Resources.NetworkModelUnsupervised},
            {"supervised", Resources.NetworkModelSupervised}
        };

        protected override IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;

        public new IDictionary<string, string> AvailableTrainingModes
        {
            get
            {
                // When the mode is locked, both modes are still listed, keyed by localized label
                // with the stored key as value, the reverse of the translator above; otherwise the
                // base list is used.
                if (!CanChangeMode)
                {
                    IDictionary<string, string> trainingModes =
                        new Dictionary<string, string>
                        {
                            {Resources.NetworkModelUnsupervised, "unsupervised"},
                            {Resources.NetworkModelSupervised, "supervised"}
                        };
                    return trainingModes;
                }

                return base.AvailableTrainingModes;
            }
        }

        /// <summary>
        /// Lists every RedCapacity member; the binding is refreshed when the workspace
        /// DeploymentTarget changes.
        /// </summary>
        public IEnumerable<RedCapacity> AvailableNetworkCapacities =>
            Enum.GetValues(typeof(RedCapacity)).Cast<RedCapacity>();

        public int TrainingPasses
        {
            get => Parameters.TrainingPasses;
            // Passes through Clamp with bounds 1 and 3; SamplingIterations below uses bounds 1 and
            // 10.
            set => Parameters.TrainingPasses = Clamp(value, 1, 3);
        }

        public int SamplingIterations
        {
            get => Parameters.SamplingIterations;
            set => Parameters.SamplingIterations = Clamp(value, 1, 10);
        }

        public new Size FeatureSize
        {
            get => Parameters.FeatureSize;
            set
            {
                if (!CheckToolStatusBeforeRaiseProperty(
                    "FeatureSize"))
                    return;
                var w = value.Width;
                var h = value.Height;
                // Each dimension is clamped to 2..10000 separately before a new Size is stored.
                Parameters.FeatureSize = new Size(Clamp(w, 2, 10000), Clamp(h, 2, 10000));
            }
        }

        public bool Centered
        {
            get => Parameters.Centered;
            set
            {
                // Centered, Capacity and AutoThresholdMode are written only when the tool status
                // check allows it.
                if (CheckToolStatusBeforeRaiseProperty(
                    "Centered"))
                    Parameters.Centered = value;
            }
        }

        public RedCapacity Capacity
        {
            get => Parameters.Capacity;
            set
            {
                if (CheckToolStatusBeforeRaiseProperty(
                    "Capacity"))
                    Parameters.Capacity = value;
            }
        }

        [ParameterType(1d, "", "")]
        public AutoThresholdMode AutoThresholdMode
        {
            get => Parameters.AutoThresholdMode;
            set
            {
                if (CheckToolStatusBeforeRaiseProperty(
                    "AutoThresholdMode"))
                    Parameters.AutoThresholdMode = value;
            }
        }

        /// <summary>
        /// Maps fixed English labels to auto threshold modes; the backing property builds a new
        /// dictionary on every read, so each read returns a separate instance.
        /// </summary>
        public IDictionary<string, AutoThresholdMode> AutoThresholdModesTranslator =>
            _AutoThresholdModesTranslator;

        private Dictionary<string, AutoThresholdMode> _AutoThresholdModesTranslator =>
            new Dictionary<string, AutoThresholdMode>()
            {
                { "Views", AutoThresholdMode.Views },
                { "Untrained Views", AutoThresholdMode.UntrainedViews },
                { "Regions",  AutoThresholdMode.Regions},
                { "Untrained Regions",  AutoThresholdMode.UntrainedRegions}
            };

        #endregion
    }
}
