/*
 * Presents the training parameters of a Red high-detail tool to the UI, with most property setters
 * writing straight through to Parameters and then raising change notification. Parameters is the
 * tool's ParametersBase viewed as IRedHighDetailParameters. A parameter cache keyed by property
 * name keeps tool and UI in step. OnParameterCacheUpdated fills it from every public property
 * marked with the ParameterType attribute, OnToolModified compares against it to report Dirty or
 * Synced, and OnPropertyRefreshed writes differing cached values back. Mode changes switch the
 * tool type inside a deferred database-signal scope, and IDataErrorInfo reports when CountEpochs
 * falls below MinimumEpochs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Reflection;
using BeldeVia.UI;
using static BeldeVia.Training.UI.ToolParameters;

namespace BeldeVia.Training.UI.ViewModels
{
    using Properties = BeldeVia.UI.Properties;

    public class ToolParametersHighDetailRedViewModel : ToolParametersHighDetailViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// The selectable modes; the constructor picks the RedStandard entry as the initial
        /// selection.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; } = new ObservableCollection<ToolTypeNameValueModel> {
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedLegacy, Properties.Resources.ToolParameterGreenRedMode_Focused),
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedStandard, Properties.Resources.ToolParameterGreenRedMode_High_Detail),
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedHighDetailQuick, Properties.Resources.ToolParameterGreenRedMode_Quick_High_Detail),
        };

        public ToolParametersHighDetailRedViewModel(ITool tool) : base(tool)
        {
            _SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.RedStandard);
            // Wrapped in Lazy so the command is built on first use, pairing ExecuteUpdate with
            // CanExecuteUpdate.
            _Update = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteUpdate, CanExecuteUpdate));
        }

        /// <summary>
        /// The as-cast gives null when the tool's parameters are not IRedHighDetailParameters;
        /// OnToolModified and OnPropertyRefreshed return early in that case.
        /// </summary>
        public IRedHighDetailParameters Parameters => Tool.ParametersBase as IRedHighDetailParameters;

        public override RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            // An empty cache means no snapshot has been taken, so there is nothing to differ from
            // and the result is Synced.
            if (paramCaches.Count == 0 || Parameters == null) { return RefreshStatus.Synced; }

            // Properties are read from the runtime type and filtered by the same ParameterType
            // attribute that OnParameterCacheUpdated uses, so each compared name matches a cache
            // key.
            List<PropertyInfo> propertyInfos = Parameters.GetType().GetProperties().ToList();
            foreach (var propinfo in propertyInfos)
            {
                var attribute = propinfo.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null) { continue; }

                paramCaches.TryGetValue(propinfo.Name, out object cachevalue);
                if (propinfo.Name == "Rotation")
                {
                    var cacheInterval = cachevalue as List<Interval>;
                    var pcInterval = propinfo.GetValue(Parameters) as List<Interval>;
                    // Only the first Interval of each list is compared through IsSame; a mismatch
                    // returns Dirty at once without checking the remaining properties.
                    if (cacheInterval[0].IsSame(pcInterval[0])) { continue; }
                    return RefreshStatus.Dirty;
                }

                // Class weights are compared entry by entry, sorted by key, since the dictionary's
                // text form does not reflect its content.
                if (propinfo.Name == "ClassWeights")
                {
                    var cacheWeights = cachevalue as ReadOnlyDictionary<string, double>;
                    // KeyValuePair equality checks both key and value, so {"a":1,"b":2} and
                    // {"b":2,"a":1} count as equal, while a changed weight or an added class makes
                    // it Dirty.
                    if (cacheWeights.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key))) { continue; }
                    return RefreshStatus.Dirty;
                }

                // Every other parameter is compared through its string form, e.g. a bool stored as
                // True against a current False gives Dirty; reaching the end of the loop means
                // every attributed property matched.
                if (propinfo.GetValue(Parameters).ToString() != cachevalue.ToString())
                {
                    return RefreshStatus.Dirty;
                }
            }
            return RefreshStatus.Synced;
        }

        /// <summary>
        /// Overrides the base handler with an empty body, so database changes trigger no action
        /// here.
        /// </summary>
        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
        }

        /// <summary>
        /// Snapshots the current value of each ParameterType-marked property under its name;
        /// Dictionary.Add throws ArgumentException if the cache already holds one of these names,
        /// so the cache must start without them.
        /// </summary>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache)
        {
            List<PropertyInfo> propertyInfos = Parameters.GetType().GetProperties().ToList();
            propertyInfos.ForEach(element =>
            {
                Attribute attri = element.GetCustomAttribute(typeof(ParameterType));
                if (attri == null)
                    return;

                paramCache.Add(element.Name, element.GetValue(Parameters));
            });
        }

        /// <summary>
        /// Mirrors OnToolModified, using the same three comparison cases, but where a value differs
        /// it restores the cached value instead of reporting.
        /// </summary>
        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null) { return ; }

            List<PropertyInfo> propertyInfos = Parameters.GetType().GetProperties().ToList();

            propertyInfos.ForEach(element =>
            {
                Attribute attri = element.GetCustomAttribute(typeof(ParameterType));
                if (attri == null)
                    return;

                paramCaches.TryGetValue(element.Name, out object cachevalue);
                if (element.Name == "Rotation")
                {
                    var cacheInterval = cachevalue as List<Interval>;
                    var pcInterval = element.GetValue(Parameters) as List<Interval>;
                    if (!cacheInterval[0].IsSame(pcInterval[0]))
                    {
                        // The whole cached list is written back, although only its first interval
                        // was compared.
                        element.SetValue(Parameters, cacheInterval);
                    }
                }
                else if (element.Name == "ClassWeights")
                {
                    var cacheValue = cachevalue as ReadOnlyDictionary<string, double>;
                    var cacheSorted = cacheValue.OrderBy(kvp => kvp.Key);
                    var parameterSorted = Parameters.ClassWeights.OrderBy(kvp => kvp.Key);
                    if(!cacheSorted.SequenceEqual(parameterSorted))
                    {
                        // Assigned through the interface property rather than by reflection.
                        Parameters.ClassWeights = cacheValue;
                    }
                }
                else if (element.GetValue(Parameters).ToString() != cachevalue.ToString())
                {
                    // Reflection assigns the cached object as is, so its runtime type has to fit
                    // the property's type.
                    element.SetValue(Parameters, cachevalue);
                }
            });
        }

        /// <summary>
        /// Only RedLegacy and RedHighDetailQuick are acted on; any other value, including
        /// RedStandard and null, leaves the selection unchanged.
        /// </summary>
        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get { return base.SelectedToolParameterMode; }
            set
            {
                switch (value?.Value)
                {
                    case BeldeVia.ToolType.RedLegacy:
                        // A failed status check aborts before views are cleared or the mode
                        // changes.
                        if (!CheckToolStatusBeforeRaiseProperty(nameof(SelectedToolParameterMode)))
                            return;

                        // Clearing marking views, storing the mode, setting ToolType and turning
                        // on AutoThresholdOn all happen before the scope from DeferChangedSignal
                        // is disposed.
                        using (Tool.Database.DeferChangedSignal())
                        {
                            Tool.Database.ClearViews("all", ClearViewMode.Marking);
                            base.SelectedToolParameterMode = value;
                            ToolType = BeldeVia.ToolType.RedLegacy.ToLibraryName();
                            ((IRedToolParameters)((IRedTool)Tool).Parameters).AutoThresholdOn = true;
                        }
                        break;
                    case BeldeVia.ToolType.RedHighDetailQuick:
                        if (!CheckToolStatusBeforeRaiseProperty(nameof(SelectedToolParameterMode)))
                            return;

                        using (Tool.Database.DeferChangedSignal())
                        {
                            Tool.Database.ClearViews("all", ClearViewMode.Marking);
                            base.SelectedToolParameterMode = value;
                            ToolType = BeldeVia.ToolType.RedHighDetailQuick.ToLibraryName();
                            ((IRedHighDetailParameters)(Tool as IRedTool).ParametersBase).AutoThresholdOn = true;
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        public IDictionary<string, string> TrainingModesTranslator => _TrainingModesTranslator;
        /// <summary>
        /// Builds a fresh dictionary on every access, mapping training-mode identifiers to
        /// localized display strings.
        /// </summary>
        public static Dictionary<string, string> _TrainingModesTranslator
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {"unsupervised", Properties.Resources.NetworkModelUnsupervised},
                    {"supervised", Properties.Resources.NetworkModelSupervised},
                    {"convolutional", Properties.Resources.ToolParameterGreenRedMode_High_Detail},
                };
            }
        }

        /// <summary>
        /// Setting "contextual" in any letter case is ignored unless IsPreviewChannel is true; an
        /// accepted value also recomputes AvailablePatchSizes and selects its first key as
        /// PatchSize, or null when no sizes apply.
        /// </summary>
        public string NetworkType
        {
            get { return Parameters.NetworkType; }
            set
            {
                if (!IsPreviewChannel && value.ToUpper() == "CONTEXTUAL")
                    return;

                if (CheckToolStatusBeforeRaiseProperty(nameof(NetworkType)))
                {
                    Parameters.NetworkType = value;
                    this.AvailablePatchSizes = this.GetAvailablePatchSizes();
                    this.PatchSize = this.AvailablePatchSizes?.FirstOrDefault().Key;
                }
            }
        }

        /// <summary>
        /// Patch sizes offered for the sensitive network type; keys and values are the same
        /// strings.
        /// </summary>
        public IDictionary<string, string> SensitivePatchSizes = new Dictionary<string, string>()
{
    { "128x128", "128x128" },
    { "256x256", "256x256" }
};

        public IDictionary<string, string> ContextualPatchSizes = new Dictionary<string, string>()
{
    { "256x256", "256x256" },
    { "512x512", "512x512" }
};
        /// <summary>
        /// Matches the current NetworkType case-insensitively, so "Sensitive" and "sensitive" give
        /// the same list; any other type, including null, yields null.
        /// </summary>
        private IDictionary<string, string> GetAvailablePatchSizes()
        {
            var networkType = this.Parameters.NetworkType;

            if (string.Equals(networkType, "sensitive", StringComparison.OrdinalIgnoreCase))
            {
                return SensitivePatchSizes;
            }
            else if (string.Equals(networkType, "contextual", StringComparison.OrdinalIgnoreCase))
            {
                return ContextualPatchSizes;
            }

            return null;
        }


        public string PatchSize
        {
            get { return this.Parameters.PatchSize; }
            set { this.Parameters.PatchSize = value; }
        }

        /// <summary>
        /// Maps localized display names to internal type identifiers, the reverse direction of
        /// TrainingModesTranslator.
        /// </summary>
        public IDictionary<string, string> NetworkTypes
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {Properties.Resources.NetworkTypeSensitive, "sensitive"},
                    {Properties.Resources.NetworkTypeContextual, "contextual"},
                };
            }
        }


        private IDictionary<string, string> _AvailablePatchSizes;
        public IDictionary<string, string> AvailablePatchSizes
        {
            // Falls back to computing the list from the current NetworkType while no list has been
            // stored.
            get { return this._AvailablePatchSizes ?? this.GetAvailablePatchSizes(); }
            set
            {
                this._AvailablePatchSizes = value;
                RaisePropertyChanged(nameof(this.AvailablePatchSizes));
            }
        }

        /// <summary>
        /// After the base update, NetworkModel and AvailableNetworkModels are re-announced so
        /// bindings read them again.
        /// </summary>
        protected override void ExecuteUpdate()
        {
            base.ExecuteUpdate();

            RaisePropertyChanged(nameof(NetworkModel));
            RaisePropertyChanged(nameof(AvailableNetworkModels));
        }

        /// <summary>
        /// No object-level error is reported; validation works per property through the indexer.
        /// </summary>
        public string Error => null;

        private bool _IsValid()
        {
            return CountEpochs >= MinimumEpochs;
        }

        /// <summary>
        /// Returns a message only for "MinimumEpochs" and only while CountEpochs is below
        /// MinimumEpochs; every other column gets null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string s = null;
                if (columnName == "MinimumEpochs" && !_IsValid())
                    s = "Error MinimumEpochs";

                return s;
            }
        }

        public int CountEpochs
        {
            get { return Parameters.CountEpochs; }
            // The value goes through Clamp with bounds 1 and 100000 before being stored.
            set
            {
                Parameters.CountEpochs = Clamp(value, 1, 100000);
                // Lowering the count drags MinimumEpochs with it: with MinimumEpochs 50, setting
                // 30 stores 30 and reassigns MinimumEpochs to 30, so _IsValid stays true.
                if (CountEpochs < MinimumEpochs)
                    MinimumEpochs = CountEpochs;
                RaisePropertyChanged(nameof(CountEpochs));
            }
        }

        public int MinimumEpochs
        {
            get { return Parameters.MinimumEpochs; }
            set
            {
                // The upper bound is the current CountEpochs, so the minimum is tied to the count.
                Parameters.MinimumEpochs = Clamp(value, 0, CountEpochs);
                RaisePropertyChanged(nameof(MinimumEpochs));
            }
        }

        public int Patience
        {
            get { return Parameters.Patience; }
            set
            {
                Parameters.Patience = Clamp(value, 0, 100000);
                RaisePropertyChanged(nameof(Patience));
            }
        }

        public int ValidationSetRatio
        {
            get { return Parameters.ValidationSetRatio; }
            set
            {
                // Bounds 1 and 50 are passed to Clamp.
                Parameters.ValidationSetRatio = Clamp(value, 1, 50);
                RaisePropertyChanged(nameof(ValidationSetRatio));
            }
        }

        public int Stride
        {
            get { return Parameters.Stride; }
            set
            {
                // Bounds 10 and 100 are passed to Clamp.
                Parameters.Stride = Clamp(value, 10, 100);
                RaisePropertyChanged(nameof(Stride));
            }
        }

        public bool Incremental
        {
            get { return Parameters.Incremental; }
            // Both directions may ask for confirmation. Turning on while the tool is ready resets
            // the tool after OK. Turning off while a pre-trained model name is set unsets
            // incremental training and clears the name after OK. Cancel in either case returns
            // without changing Parameters or raising a notification.
            set
            {
                if (value && Tool.Status.IsReady)
                {
                    if (View.ShowMessageBox(Properties.Resources.ToolParameters_IncrementalOn, "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        Tool.Reset();
                    }
                    else
                        return;
                }

                if (!value && !string.IsNullOrEmpty(PreTrainedModelName))
                {
                    if (View.ShowMessageBox(Properties.Resources.ToolParameters_IncrementalOff, "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        Tool.UnsetIncrementalTrain();
                        PreTrainedModelName = "";
                    }
                    else
                        return;
                }

                Parameters.Incremental = value;
                RaisePropertyChanged(nameof(Incremental));
            }
        }

        public string PreTrainedModelName
        {
            get { return Parameters.PreTrainedModelName; }
            set
            {
                Parameters.PreTrainedModelName = value;
                RaisePropertyChanged(nameof(PreTrainedModelName));
            }
        }

        /// <summary>
        /// This and the following boolean options write straight through to Parameters with no
        /// bounds or status check, then notify.
        /// </summary>
        public bool UseHFlip
        {
            get { return Parameters.UseHFlip; }
            set
            {
                Parameters.UseHFlip = value;
                RaisePropertyChanged(nameof(UseHFlip));
            }
        }

        public bool UseVFlip
        {
            get { return Parameters.UseVFlip; }
            set
            {
                Parameters.UseVFlip = value;
                RaisePropertyChanged(nameof(UseVFlip));
            }
        }

        public bool UseRotation90
        {
            get { return Parameters.UseRotation90; }
            set
            {
                Parameters.UseRotation90 = value;
                RaisePropertyChanged(nameof(UseRotation90));
            }
        }

        public bool UseRotation
        {
            get { return Parameters.UseRotation; }
            set
            {
                Parameters.UseRotation = value;
                RaisePropertyChanged(nameof(UseRotation));
            }
        }

        public bool UseZoomIn
        {
            get { return Parameters.UseZoomIn; }
            set
            {
                Parameters.UseZoomIn = value;
                RaisePropertyChanged(nameof(UseZoomIn));
            }
        }

        public bool UseColorwise
        {
            get { return Parameters.UseColorwise; }
            set
            {
                Parameters.UseColorwise = value;
                RaisePropertyChanged(nameof(UseColorwise));
            }
        }

        public bool UseGradation
        {
            get { return Parameters.UseGradation; }
            set
            {
                Parameters.UseGradation = value;
                RaisePropertyChanged(nameof(UseGradation));
            }
        }

        public bool UseDistortion
        {
            get { return Parameters.UseDistortion; }
            set
            {
                Parameters.UseDistortion = value;
                RaisePropertyChanged(nameof(UseDistortion));
            }
        }

        public bool UseContrast
        {
            get { return Parameters.UseContrast; }
            set
            {
                Parameters.UseContrast = value;
                RaisePropertyChanged(nameof(UseContrast));
            }
        }

        public bool UseLuminance
        {
            get { return Parameters.UseLuminance; }
            set
            {
                Parameters.UseLuminance = value;
                RaisePropertyChanged(nameof(UseLuminance));
            }
        }

        public bool UseSharpen
        {
            get { return Parameters.UseSharpen; }
            set
            {
                Parameters.UseSharpen = value;
                RaisePropertyChanged(nameof(UseSharpen));
            }
        }

        public bool UseBlur
        {
            get { return Parameters.UseBlur; }
            set
            {
                Parameters.UseBlur = value;
                RaisePropertyChanged(nameof(UseBlur));
            }
        }

        public bool UseNoise
        {
            get { return Parameters.UseNoise; }
            set
            {
                Parameters.UseNoise = value;
                RaisePropertyChanged(nameof(UseNoise));
            }
        }

        public bool OptimizedBatchSizeOn
        {
            get { return Parameters.OptimizedBatchSizeOn; }
            set
            {
                Parameters.OptimizedBatchSizeOn = value;
                RaisePropertyChanged(nameof(OptimizedBatchSizeOn));
            }
        }

        public bool RegionSmoothing
        {
            get { return Parameters.RegionSmoothing; }
            set
            {
                Parameters.RegionSmoothing = value;
                RaisePropertyChanged(nameof(RegionSmoothing));
            }
        }

        public int MaxDownSamplingSize
        {
            get { return Parameters.MaxDownSamplingSize; }
            set
            {
                // Bounds 1 and 100000 are passed to Clamp.
                Parameters.MaxDownSamplingSize = Clamp(value, 1, 100000);
                RaisePropertyChanged(nameof(this.MaxDownSamplingSize));
            }
        }

        public BeldeVia.AutoThresholdMode AutoThresholdMode
        {
            get { return Parameters.AutoThresholdMode; }
            set
            {
                Parameters.AutoThresholdMode = value;
                RaisePropertyChanged(nameof(this.AutoThresholdMode));
            }
        }

        public bool ProcessWithTrt
        {
            get { return Parameters.ProcessWithTrt; }
            set
            {
                Parameters.ProcessWithTrt = value;
                RaisePropertyChanged(nameof(ProcessWithTrt));
            }
        }

        public IDictionary<string, AutoThresholdMode> AutoThresholdModesTranslator => _AutoThresholdModesTranslator;

        /// <summary>
        /// Builds a new dictionary on each access, mapping four display labels onto three
        /// AutoThresholdMode values.
        /// </summary>
        private Dictionary<string, AutoThresholdMode> _AutoThresholdModesTranslator
        {
            get
            {
                return new Dictionary<string, AutoThresholdMode>
                {
                    {"Views", AutoThresholdMode.Views},
                    {"Untrained Views", AutoThresholdMode.Views},
                    {"Regions", AutoThresholdMode.Regions},
                    {"Untrained Regions", AutoThresholdMode.UntrainedRegions}
                };
            }
        }

    }
}
