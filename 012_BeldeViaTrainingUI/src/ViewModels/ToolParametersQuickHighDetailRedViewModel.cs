/*
 * Binds the parameters of a red quick high-detail tool to the UI. It reads and writes an
 * IRedHighDetailParameters object taken from the tool. Properties carrying the ParameterType
 * attribute are found by reflection and matched against a cache keyed by property name:
 * OnParameterCacheUpdated fills that cache, OnToolModified reports Synced or Dirty against it, and
 * OnPropertyRefreshed copies its values back. Switching the parameter mode clears the database
 * views and changes the tool type. Training setters clamp their input and raise property changes,
 * and the chosen network type decides which patch sizes are offered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Implements IDataErrorInfo so bound controls can show the MinimumEpochs check from the
    /// indexer near the end of the class.
    /// </summary>
    public class ToolParametersQuickHighDetailRedViewModel : ToolParametersHighDetailViewModel, IDataErrorInfo
    {
        public ToolParametersQuickHighDetailRedViewModel(ITool tool)
            : base(tool)
        {
            // Assigns the field rather than the property, so the mode-switching setter below does
            // not run during construction. The list is already filled here because auto-property
            // initializers run before the base constructor. FirstOrDefault yields null if the
            // quick mode is absent from the list.
            _SelectedToolParameterMode = ToolParameterModes.FirstOrDefault(a => a.Value == BeldeVia.ToolType.RedHighDetailQuick);

            // Replaces the inherited lazy command with one built on first use from this class's
            // ExecuteUpdate override and CanExecuteUpdate.
            _Update = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteUpdate, CanExecuteUpdate));
        }

        /// <summary>
        /// Three modes are offered, but only RedLegacy and RedStandard have a case in the
        /// SelectedToolParameterMode setter, so choosing the quick entry changes nothing.
        /// </summary>
        public override ObservableCollection<ToolTypeNameValueModel> ToolParameterModes { get; protected set; } = new ObservableCollection<ToolTypeNameValueModel>
        {
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedLegacy, Resources.ToolParameterGreenRedMode_Focused),
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedStandard, Resources.ToolParameterGreenRedMode_High_Detail),
            new ToolTypeNameValueModel(BeldeVia.ToolType.RedHighDetailQuick, Resources.ToolParameterGreenRedMode_Quick_High_Detail),
        };

        /// <summary>
        /// Gets the specific tool parameters
        /// </summary>
        public IRedHighDetailParameters Parameters
        {
            // The as cast yields null when the tool's parameters are not IRedHighDetailParameters;
            // OnToolModified and OnPropertyRefreshed test for that before reflecting over it.
            get { return Tool.ParametersBase as IRedHighDetailParameters; }
        }

        /// <summary>
        /// Considers only properties carrying the ParameterType attribute and returns Dirty at the
        /// first one whose current value differs from the cached value under its name. Synced means
        /// that every such property matched or that there was nothing to compare.
        /// </summary>
        public override ToolParameters.RefreshStatus OnToolModified(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            if (paramCaches.Count == 0 || Parameters == null)
            {
                return ToolParameters.RefreshStatus.Synced;
            }

            // GetProperties runs on the runtime type, so properties the concrete class adds beyond
            // the interface are checked too.
            var properties = Parameters.GetType().GetProperties().ToList();

            foreach (var property in properties)
            {
                var attribute = property.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null)
                {
                    continue;
                }

                object value = null;
                paramCaches.TryGetValue(property.Name, out value);

                if (property.Name == "Rotation")
                {
                    var temp1 = value as List<Interval>;
                    var temp2 = property.GetValue(Parameters) as List<Interval>;
                    // Only the first interval is compared: a cached [a, b] against a current [a,
                    // c] counts as unchanged, and the loop moves on.
                    if (temp1[0].IsSame(temp2[0]))
                        continue;

                    return ToolParameters.RefreshStatus.Dirty;
                }

                // Class weights are a dictionary, so ToString would not compare their contents.
                if (property.Name == "ClassWeights")
                {
                    var cachedWeights = value as ReadOnlyDictionary<string, double>;
                    // Sorting both sides by key makes the comparison ignore insertion order: {x:1,
                    // y:2} and {y:2, x:1} match, while a differing weight or an extra key returns
                    // Dirty.
                    if (cachedWeights.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                        continue;

                    return ToolParameters.RefreshStatus.Dirty;
                }

                // Every other property is compared by its ToString text, so distinct objects with
                // the same text count as equal.
                if (property.GetValue(Parameters).ToString() != value.ToString())
                {
                    return ToolParameters.RefreshStatus.Dirty;
                }
            }

            return ToolParameters.RefreshStatus.Synced;
        }

        protected override void OnDatabaseChangedAsync(ICollection<ViewKey> viewKeys)
        {
        }

        /// <summary>
        /// Fills the cache that OnToolModified and OnPropertyRefreshed later read, with one entry
        /// per ParameterType-attributed property holding its current value. Dictionary.Add throws
        /// on a key that is already present, so the cache must not hold these names beforehand.
        /// </summary>
        public override void OnParameterCacheUpdated(ITool tool, Dictionary<object, object> paramCache)
        {
            var properties = Parameters.GetType().GetProperties().ToList();

            properties.ForEach(element =>
            {
                var attribute = element.GetCustomAttribute(typeof(ParameterType));
                if (attribute == null)
                {
                    return;
                }

                paramCache.Add(element.Name, element.GetValue(Parameters));
            });
        }

        public override void OnPropertyRefreshed(ITool tool, IReadOnlyDictionary<object, object> paramCaches)
        {
            // Same guard as OnToolModified: with an empty cache or no parameters there is nothing
            // to restore.
            if (paramCaches.Count == 0 || Parameters == null)
            {
                return;
            }

            var properties = Parameters.GetType().GetProperties().ToList();

            // Writes cached values back into Parameters for each attributed property that differs,
            // using the same comparisons as OnToolModified so the two agree on what counts as
            // changed.
            properties.ForEach(element =>
                {
                    var attribute = element.GetCustomAttribute(typeof(ParameterType));
                    if (attribute == null)
                    {
                        return;
                    }

                    object value = null;
                    paramCaches.TryGetValue(element.Name, out value);

                    if (element.Name == "Rotation")
                    {
                        var paramCacheRotation = value as List<Interval>;
                        var parametersRotation = element.GetValue(Parameters) as List<Interval>;
                        // When the first interval differs, the whole cached list replaces the
                        // current one, not just its first element.
                        if (!paramCacheRotation[0].IsSame(parametersRotation[0]))
                            element.SetValue(Parameters, paramCacheRotation);
                    }
                    else if (element.Name == "ClassWeights")
                    {
                        var paramCacheWeights = value as ReadOnlyDictionary<string, double>;
                        if (!paramCacheWeights.OrderBy(kvp => kvp.Key).SequenceEqual(Parameters.ClassWeights.OrderBy(kvp => kvp.Key)))
                            Parameters.ClassWeights = paramCacheWeights;
                    }
                    else if (element.GetValue(Parameters).ToString() != value.ToString())
                    {
                        // Reflection SetValue stores the cached object itself, which must be
                        // assignable to the property's type.
                        element.SetValue(Parameters, value);
                    }
                }
            );
        }

        public override ToolTypeNameValueModel SelectedToolParameterMode
        {
            get { return base.SelectedToolParameterMode; }
            set
            {
                // Null is ignored, and any value other than the two listed cases, including the
                // quick mode itself, falls through the switch and leaves the selection unchanged.
                switch (value?.Value)
                {
                case null:
                    return;
                case BeldeVia.ToolType.RedLegacy:
                    // The status check can veto the change, and returning here leaves the mode,
                    // the views and the tool type untouched.
                    if (!CheckToolStatusBeforeRaiseProperty("SelectedToolParameterMode"))
                        return;

                    // Clearing views, storing the mode, switching ToolType and turning on auto
                    // thresholding all run inside the scope returned by DeferChangedSignal, which
                    // is disposed once they finish.
                    using (Tool.Database.DeferChangedSignal())
                    {
                        Tool.Database.ClearViews(mode: ClearViewMode.Both);

                        base.SelectedToolParameterMode       = value;
                        ToolType                             = BeldeVia.ToolType.RedLegacy.ToLibraryName();
                        (Tool as IRedTool).Parameters.AutoThresholdOn = true;
                    }
                    break;
                case BeldeVia.ToolType.RedStandard:
                    if (!CheckToolStatusBeforeRaiseProperty(nameof(SelectedToolParameterMode)))
                        return;

                    using (Tool.Database.DeferChangedSignal())
                    {
                        Tool.Database.ClearViews(mode: ClearViewMode.Both);

                        // This case reaches the parameters through ParametersBase cast to
                        // IRedHighDetailParameters, whereas the RedLegacy case uses
                        // IRedTool.Parameters.
                        base.SelectedToolParameterMode = value;
                        ToolType = BeldeVia.ToolType.RedStandard.ToLibraryName();
                        ((IRedHighDetailParameters)(Tool as IRedTool).ParametersBase).AutoThresholdOn = true;
                    }
                    break;
                }
            }
        }

        #region ModelTranslator

        /// <summary>
        /// Each read returns a fresh dictionary mapping raw training mode names to localized
        /// labels; "convolutional" reuses the high-detail mode label.
        /// </summary>
        public IDictionary<string, string> TrainingModesTranslator
        {
            get
            {
                return _TrainingModesTranslator;
            }
        }

        public static Dictionary<string, string> _TrainingModesTranslator
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {"unsupervised", Resources.NetworkModelUnsupervised},
                    {"supervised", Resources.NetworkModelSupervised},
                    {"convolutional", Resources.ToolParameterGreenRedMode_High_Detail},
                };
            }
        }

        #endregion

        #region AdditionalParams

        public string NetworkType
        {
            get
            {
                // The getter corrects a patch size that is not among the available sizes for the
                // current network, which writes to Parameters just by reading the property. A size
                // that is missing from the list moves to its first entry.
                if (!string.IsNullOrEmpty(PatchSize) && 
                    AvailablePatchSizes != null &&
                    AvailablePatchSizes.Count == 2 && 
                    !AvailablePatchSizes.ContainsKey(PatchSize))
                {
                    PatchSize = AvailablePatchSizes.First().Key;
                }
                return Parameters.NetworkType;
            } 
            set
            {
                // Contextual networks are accepted only for a preview channel, and the check
                // ignores case. A rejected value returns without touching Parameters or raising
                // anything.
                if (!IsPreviewChannel && value.ToUpper() == "CONTEXTUAL")
                    return;

                if (!CheckToolStatusBeforeRaiseProperty("NetworkType")) return;

                // The network type is stored first because GetAvailablePatchSizes reads it from
                // Parameters; then the list is cached and the patch size reset to its first entry.
                // Setting contextual offers 256x256 and 512x512 and selects 256x256, while an
                // unknown type yields a null list and a null patch size.
                Parameters.NetworkType = value;
                AvailablePatchSizes = GetAvailablePatchSizes();

                PatchSize = AvailablePatchSizes?.FirstOrDefault().Key;
            }
        }

        public string PatchSize
        {
            get
            {
                return Parameters.PatchSize;
            } 
            set
            {
                Parameters.PatchSize = value;
            }
        }
        
        /// <summary>
        /// Maps each localized display label to the stored network type value, building a new
        /// instance on every read.
        /// </summary>
        public IDictionary<string, string> NetworkTypes
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { Resources.NetworkTypeSensitive, "sensitive" },
                    { Resources.NetworkTypeContextual, "contextual" },
                };
            }
        }

        /// <summary>
        /// Each key equals its value, so a PatchSize string can be tested with ContainsKey
        /// directly.
        /// </summary>
        public IDictionary<String, string> SensitivePatchSizes = new Dictionary<string, string>()
        {
            {"128x128", "128x128" },
            {"256x256", "256x256" },
        };

        public IDictionary<String, string> ContextualPatchSizes = new Dictionary<string, string>()
        {
            {"256x256", "256x256" },
            {"512x512", "512x512" },
        };

        private IDictionary<String, string> _AvailablePatchSizes = null;

        private IDictionary<String, string> GetAvailablePatchSizes()
        {
            // Matching ignores case, and "quick" shares the sensitive sizes. Any other or null
            // type yields null, meaning no sizes are offered.
            var netType = Parameters.NetworkType;
            if (string.Equals(netType, "sensitive", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(netType, "quick", StringComparison.OrdinalIgnoreCase))
            {
                return SensitivePatchSizes;
            }

            if (string.Equals(netType, "contextual", StringComparison.OrdinalIgnoreCase))
            {
                return ContextualPatchSizes;
            }

            return null;
        }

        public IDictionary<String, string> AvailablePatchSizes
        {
            get
            {
                // A list stored by the setter takes precedence; until one is stored, the list is
                // derived from the current NetworkType on every read.
                if (_AvailablePatchSizes != null)
                    return _AvailablePatchSizes;
                return GetAvailablePatchSizes();
            }
            set
            {
                _AvailablePatchSizes = value;
                RaisePropertyChanged(nameof(AvailablePatchSizes));
            }
        }

        protected override void ExecuteUpdate()
        {
            // After the base update, the network model and its list are announced by name so
            // bindings re-read them.
            base.ExecuteUpdate();

            RaisePropertyChanged("NetworkModel");
            RaisePropertyChanged("AvailableNetworkModels");
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Null means no error for the object as a whole; per-property errors come only from the
        /// indexer.
        /// </summary>
        public string Error { get { return null; } }

        /// <summary>
        /// Gets the error for the specified properties.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        public string this[string columnName]
        {
            get
            {
                string error = null;

                // Only MinimumEpochs is validated, and every other name yields null. With
                // CountEpochs 10 and MinimumEpochs 12 it returns the error text.
                switch (columnName)
                {
                    case "MinimumEpochs":
                        if (!_IsValid()) { error = "Error MinimumEpochs"; }
                        break;
                }

                return error;
            }
        }
        private bool _IsValid()
        {
            // The CountEpochs and MinimumEpochs setters keep this true, so it fails only when
            // values reach Parameters another way, such as the reflection writes in
            // OnPropertyRefreshed.
            return CountEpochs >= MinimumEpochs;
        }

        #endregion

        #region Epochs

        public int CountEpochs
        {
            get
            {
                return Parameters.CountEpochs;
            }

            set
            {
                // The value is clamped to 1..100000, then MinimumEpochs is pulled down to stay at
                // or below it. With a count of 50 and a minimum of 40, setting 30 makes the
                // minimum 30; setting 0 stores 1.
                Parameters.CountEpochs = Clamp(value, 1, 100000);

                if (CountEpochs < MinimumEpochs)
                {
                    MinimumEpochs = CountEpochs;
                }

                RaisePropertyChanged(nameof(CountEpochs));
            }
        }

        public int MinimumEpochs
        {
            get
            {
                return Parameters.MinimumEpochs;
            }

            set
            {
                // The upper bound is the current CountEpochs, so raising both means raising
                // CountEpochs first. With a count of 100, asking for 150 stores 100.
                Parameters.MinimumEpochs = Clamp(value, 0, CountEpochs);
                RaisePropertyChanged(nameof(MinimumEpochs));
            }
        }

        public int Patience
        {
            get
            {
                return Parameters.Patience;
            }

            set
            {
                // Clamped to 0..100000, so zero is allowed here, unlike for CountEpochs.
                Parameters.Patience = Clamp(value, 0, 100000);
                RaisePropertyChanged(nameof(Patience));
            }
        }

        public int ValidationSetRatio
        {
            get
            {
                return Parameters.ValidationSetRatio;
            }

            set
            {
                // Clamped to 1..50.
                Parameters.ValidationSetRatio = Clamp(value, 1, 50);
                RaisePropertyChanged(nameof(ValidationSetRatio));
            }
        }

        public int Stride
        {
            get
            {
                return Parameters.Stride;
            }

            set
            {
                // Clamped to 10..100, so 5 is stored as 10.
                Parameters.Stride = Clamp(value, 10, 100);
                RaisePropertyChanged(nameof(Stride));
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
                // Enabling incremental training on a ready tool asks first. OK resets the tool,
                // while Cancel returns without storing the value or raising a change.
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

                // Disabling it while a pre-trained model is named asks first. OK unsets
                // incremental training and clears the name, which raises its own change. At most
                // one of the two prompts appears, since one needs true and the other false.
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

                Parameters.Incremental = value;
                RaisePropertyChanged(nameof(Incremental));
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
                RaisePropertyChanged(nameof(PreTrainedModelName));
            }
        }

        #endregion

        #region RegionParameters

        public bool RegionSmoothing
        {
            get
            {
                return Parameters.RegionSmoothing;
            }

            set
            {
                Parameters.RegionSmoothing = value;
                RaisePropertyChanged(nameof(RegionSmoothing));
            }
        }

        #endregion

        #region ATParameters

        public AutoThresholdMode AutoThresholdMode
        {
            get
            {
                return Parameters.AutoThresholdMode;
            }

            set
            {
                Parameters.AutoThresholdMode = value;
                RaisePropertyChanged(nameof(AutoThresholdMode));
            }
        }

        public IDictionary<string, AutoThresholdMode> AutoThresholdModesTranslator
        {
            get
            {
                return _AutoThresholdModesTranslator;
            }
        }

        /// <summary>
        /// Should always specify the values explicitly, the serialized values are matter for serialization
        /// </summary>
        private Dictionary<string, AutoThresholdMode> _AutoThresholdModesTranslator
        {
            get
            {
                // Keys are display labels, each paired with its enum member explicitly, and a new
                // dictionary is built on every read.
                return new Dictionary<string, AutoThresholdMode>()
                {
                    { "Views", AutoThresholdMode.Views },
                    { "Untrained Views", AutoThresholdMode.UntrainedViews },
                    { "Regions", AutoThresholdMode.Regions },
                    { "Untrained Regions", AutoThresholdMode.UntrainedRegions },
                };
            }
        }

        #endregion
    }
}
